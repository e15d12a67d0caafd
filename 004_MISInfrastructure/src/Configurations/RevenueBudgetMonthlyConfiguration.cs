/*
 * Maps RevenueBudgetMonthly onto Budget.Revenue_Budgets_Monthly, naming each column explicitly and
 * fixing string lengths and decimal precision. The money columns use decimal(15,2), so amounts up
 * to 9,999,999,999,999.99 fit with two decimal places. The ratio column uses decimal(5,4), which
 * holds at most 9.9999. ActualRevenue and MerchantCode are the only optional columns, and
 * RevenueVariance has no column at all.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Budgets.MonthlyBudget;

namespace MIS.Infrastructure.Configurations;

internal sealed class RevenueBudgetMonthlyConfiguration : IEntityTypeConfiguration<RevenueBudgetMonthly>
{
    public void Configure(EntityTypeBuilder<RevenueBudgetMonthly> builder)
    {
        // Table mapping
        builder.ToTable("Revenue_Budgets_Monthly", schema: "Budget");

        // Primary key (strongly-typed ID)
        builder.HasKey(e => e.Id);

        // ValueGeneratedOnAdd marks the key as produced by the database when a row is inserted,
        // and EF Core reads the generated value back after saving. The converter stores the
        // wrapped MonthlyBudgetId as its Value.
        builder.Property(e => e.Id)
            .HasConversion(
                id => id.Value,           // from MonthlyBudgetId → int (for DB)
                value => new MonthlyBudgetId(value)  // back into the class
            )
            .HasColumnName("Monthly_Budget_ID")
            .ValueGeneratedOnAdd();


        // Agency_Code -> Agency_Code
        builder.Property(e => e.AgencyCode)
            .HasColumnName("Agency_Code")
            .HasMaxLength(50)
            .IsRequired();

        // Fiscal_Year -> Fiscal_Year
        builder.Property(e => e.FiscalYear)
            .HasColumnName("Fiscal_Year")
            .HasMaxLength(10)
            .IsRequired();

        // RevenueCode -> RevenueCode
        builder.Property(e => e.RevenueCode)
            .HasColumnName("RevenueCode")
            .HasMaxLength(50)
            .IsRequired();

        // Month -> Month
        builder.Property(e => e.Month)
            .HasColumnName("Month")
            .HasMaxLength(20)
            .IsRequired();

        // Projected_Revenue -> Projected_Revenue
        builder.Property(e => e.ProjectedRevenue)
            .HasColumnName("Projected_Revenue")
            .HasColumnType("decimal(15,2)")
            .IsRequired();

        // Actual_Revenue -> Actual_Revenue
        builder.Property(e => e.ActualRevenue)
            .HasColumnName("Actual_Revenue")
            .HasColumnType("decimal(15,2)")
            .IsRequired(false);

        // RevenueVariance -> RevenueVariance - This is a computed property that will be calculated at runtime
        builder.Ignore(e => e.RevenueVariance);

        // Budget_Distribution_Ratio -> Budget_Distribution_Ratio
        builder.Property(e => e.BudgetDistributionRatio)
            .HasColumnName("Budget_Distribution_Ratio")
            .HasColumnType("decimal(5,4)")
            .IsRequired();

        // Date_Approved -> Date_Approved
        builder.Property(e => e.DateApproved)
            .HasColumnName("Date_Approved")
            .IsRequired();

        // MerchantCode is capped at 10 characters here, while the revenue office table allows 40
        // for a column of the same name.
        builder.Property(e => e.MerchantCode)
            .HasColumnName("MerchantCode")
            .HasMaxLength(10)
            .IsRequired(false);
    }
}
