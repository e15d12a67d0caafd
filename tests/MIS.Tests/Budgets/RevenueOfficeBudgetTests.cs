using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.RevenueAndBudget;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Infrastructure.Contexts;
using MIS.Tests.Support;

namespace MIS.Tests.Budgets;

/// <summary>
/// The monthly office-budget job (SetupTaxOfficeMonthlyBudgetJob -> IRevenueAndBudgetService.SetupRevenueOfficeBudget)
/// over the seeded budgets, collections and offices of stubs/db/seed/60-budgets.sql.
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class RevenueOfficeBudgetTests(ApiFactory factory)
{
    [Fact]
    public async Task SetupRevenueOfficeBudget_writes_each_month_of_a_budget_for_every_office_once()
    {
        for (var run = 0; run < 2; run++)
        {
            using var scope = factory.Services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<IRevenueAndBudgetService>().SetupRevenueOfficeBudget();
        }

        using var check = factory.Services.CreateScope();
        var rows = await check.ServiceProvider.GetRequiredService<DratetraBudgetDbContext>()
            .Set<RevenueBudgetTaxOfficeMonthly>()
            .Where(x => x.AgencyCode == "BIR" && x.RevenueCode == "REV-PAYE" && x.FiscalYear == "2025")
            .ToListAsync();

        // 12 seeded months x offices 1-3, not doubled by the second run; each office a third of the month.
        Assert.Equal(36, rows.Count);
        Assert.Equal(["1", "2", "3"], rows.Select(x => x.RevenueOfficeCode).Distinct().Order());
        Assert.All(rows, x => Assert.Equal(0.3333m, x.BudgetDistributionRatio));
        Assert.Equal(14_400_000m * 0.3333m * 3, rows.Sum(x => x.ProjectedRevenue), 0);
    }
}
