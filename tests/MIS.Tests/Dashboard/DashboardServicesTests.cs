using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Collections;
using MIS.Application.PayerRegistration;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Tests.Support;

namespace MIS.Tests.Dashboard;

/// <summary>
/// The dashboard services that no route calls yet, resolved from the app's container, against stubs/db/seed
/// (collections and budgets of 60-budgets.sql, payer registrations of 40-taxcert.sql).
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class DashboardServicesTests(ApiFactory api)
{
    /// <summary>
    /// Each test opens its own scope, so scoped services such as the database context are never
    /// shared between tests.
    /// </summary>
    private T Get<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public void Collection_growth_compares_the_latest_year_with_the_year_before()
    {
        using var scope = api.Services.CreateScope();
        var collections = Get<ICollectionService>(scope);
        DateTime from = new(2024, 1, 1), to = new(2025, 12, 31);

        // BIR: 2,360,000 in 2024, 2,970,000 in 2025; of that Pay As You Earn 1,960,000 and 2,710,000.
        var summary = collections.GetFinancialSummary(["BIR"], [], from, to);
        // 2,360,000 + 2,970,000 = 5,330,000: the total covers both years of the range, not only
        // the latest.
        Assert.Equal(5_330_000m, summary.TotalCollected);
        // (2,970,000 − 2,360,000) / 2,360,000 = 0.25847, given as a signed percentage with two
        // decimals.
        Assert.Equal("+25.85%", summary.YearOnYearGrowth);
        var paye = collections.GetRevenueByType(["BIR"], [], from, to).Single(x => x.Type == "Pay As You Earn");
        // (2,710,000 − 1,960,000) / 1,960,000 = 38.265%; the type growth comes back as a plain
        // number, so it is rounded here.
        Assert.Equal(38.27m, Math.Round(paye.PercentageGrowth, 2));
    }

    [Fact]
    public async Task Registration_trend_counts_the_last_month_whole()
    {
        using var scope = api.Services.CreateScope();

        // N-1000004 registered on 2025-08-30.
        var trend = await Get<IPayerService>(scope).PayerRegistrationTrend(new DateTime(2025, 7, 31), new DateTime(2025, 8, 30), []);
        // The end day itself counts, and July is listed with zero rather than left out.
        Assert.Equal(new Dictionary<string, int> { ["2025-07"] = 0, ["2025-08"] = 1 }, trend!.MonthlyRegistrationTrend);
    }

    [Fact]
    public async Task Revenue_details_by_revenue_carry_the_budgeted_amounts()
    {
        using var scope = api.Services.CreateScope();

        var rows = await Get<IRevenueBudgetService>(scope).GetRevenueDetailsByRevenueAsync(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), ["BIR"], []);
        var paye = rows.Single(x => x.RevenueCode == "REV-PAYE");
        Assert.Equal(2_710_000m, paye.ActualRevenue);
        // The actual is the same 2025 PAYE figure as in the collection test above.
        Assert.Equal(14_400_000m, paye.BudgetedAmount);
    }
}
