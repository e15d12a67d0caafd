/*
 * Maps RevenueBudgetTaxOfficeMonthly onto Budget.Revenue_Budgets_Tax_Office_Monthly, repeating the
 * monthly budget mapping with an added optional Revenue_Office_Code column. The lengths, decimal
 * types and required flags match that mapping column for column. As a result, values moving
 * between the two tables keep the same limits.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Budgets.TaxOffice;

namespace MIS.Infrastructure.Configurations;

internal sealed class RevenueBudgetTaxOfficeMonthlyConfiguration : IEntityTypeConfiguration<RevenueBudgetTaxOfficeMonthly>
{
    public void Configure(EntityTypeBuilder<RevenueBudgetTaxOfficeMonthly> builder)
    {
        // Table mapping
        builder.ToTable("Revenue_Budgets_Tax_Office_Monthly", schema: "Budget");

        // Primary key (strongly-typed ID)
        builder.HasKey(e => e.Id);

        // Unlike the monthly budget key, no ValueGeneratedOnAdd is configured here. The wrapper is
        // stored as its Value in Monthly_Tax_Office_Budget_ID.
        builder.Property(e => e.Id)
            .HasConversion(
                id => id.Value,
                value => new MonthlyTaxOfficeBudgetId(value)
            )
            .HasColumnName("Monthly_Tax_Office_Budget_ID");

        builder.Property(e => e.AgencyCode)
            .HasColumnName("Agency_Code")
            .HasMaxLength(50)
            .IsRequired();

        builder.Property(e => e.RevenueOfficeCode)
            .HasColumnName("Revenue_Office_Code")
            .HasMaxLength(50)
            .IsRequired(false);

        builder.Property(e => e.FiscalYear)
            .HasColumnName("Fiscal_Year")
            .HasMaxLength(10)
            .IsRequired();

        builder.Property(e => e.RevenueCode)
            .HasColumnName("RevenueCode")
            .HasMaxLength(50)
            .IsRequired();

        builder.Property(e => e.Month)
            .HasColumnName("Month")
            .HasMaxLength(20)
            .IsRequired();

        builder.Property(e => e.ProjectedRevenue)
            .HasColumnName("Projected_Revenue")
            .HasColumnType("decimal(15,2)")
            .IsRequired();

        builder.Property(e => e.ActualRevenue)
            .HasColumnName("Actual_Revenue")
            .HasColumnType("decimal(15,2)")
            .IsRequired(false);

        // decimal(5,4) keeps four decimal places and one integer digit, so a ratio such as 0.0833
        // is stored exactly, while 12.5 would not fit.
        builder.Property(e => e.BudgetDistributionRatio)
            .HasColumnName("Budget_Distribution_Ratio")
            .HasColumnType("decimal(5,4)")
            .IsRequired();

        builder.Property(e => e.DateApproved)
            .HasColumnName("Date_Approved")
            .IsRequired();

        builder.Property(e => e.MerchantCode)
            .HasColumnName("MerchantCode")
            .HasMaxLength(10)
            .IsRequired(false);
    }
}
