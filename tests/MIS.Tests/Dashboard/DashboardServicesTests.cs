/*
 * Checks the dashboard services by resolving them from a fresh DI scope of the shared ApiFactory
 * host and calling them directly against the seeded database. Each test creates its own scope, so
 * scoped services such as ApplicationDbContext are new for every test. Two tests change shared
 * data: one changes a collection's agency code, the other empties the assessment cache table. Both
 * restore the data in a finally block. Where a cache key holds the same collections, that key is
 * removed both after the change and after the restore, because every class of ApiCollection shares
 * one host and one database.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Assessments;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Collections;
using MIS.Application.InternalRevenue;
using MIS.Application.PayerRegistration;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Contexts;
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
    /// Resolves T from the given scope; GetRequiredService throws rather than returning null when T
    /// is not registered.
    /// </summary>
    private T Get<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public void Collection_growth_compares_the_latest_year_with_the_year_before()
    {
        using var scope = api.Services.CreateScope();
        var collections = Get<ICollectionService>(scope);
        // The range covers two whole years, so growth can compare 2025 against 2024.
        DateTime from = new(2024, 1, 1), to = new(2025, 12, 31);

        // BIR: 2,360,000 in 2024, 2,970,000 in 2025; of that Pay As You Earn 1,960,000 and 2,710,000.
        var summary = collections.GetFinancialSummary(["BIR"], [], from, to);
        // 5,330,000 is 2,360,000 for 2024 plus 2,970,000 for 2025.
        Assert.Equal(5_330_000m, summary.TotalCollected);
        // Growth is (2,970,000 − 2,360,000) / 2,360,000 = 25.847…%, expected as a signed string
        // rounded to two places.
        Assert.Equal("+25.85%", summary.YearOnYearGrowth);
        var paye = collections.GetRevenueByType(["BIR"], [], from, to).Single(x => x.Type == "Pay As You Earn");
        // PAYE growth is a plain decimal percentage: (2,710,000 − 1,960,000) / 1,960,000 =
        // 38.265…, rounded here to 38.27.
        Assert.Equal(38.27m, Math.Round(paye.PercentageGrowth, 2));
    }

    [Fact]
    public async Task Registration_trend_counts_the_last_month_whole()
    {
        using var scope = api.Services.CreateScope();

        // N-1000004 registered on 2025-08-30.
        var trend = await Get<IPayerService>(scope).PayerRegistrationTrend(new DateTime(2025, 7, 31), new DateTime(2025, 8, 30), []);
        // The range starts on the last day of July and ends on 30 August. July still gets a key
        // with 0, and the registration made on the end day itself counts, so the end date is
        // inclusive.
        Assert.Equal(new Dictionary<string, int> { ["2025-07"] = 0, ["2025-08"] = 1 }, trend!.MonthlyRegistrationTrend);
    }

    [Fact]
    public async Task Revenue_details_by_revenue_carry_the_budgeted_amounts()
    {
        using var scope = api.Services.CreateScope();

        var rows = await Get<IRevenueBudgetService>(scope).GetRevenueDetailsByRevenueAsync(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), ["BIR"], []);
        var paye = rows.Single(x => x.RevenueCode == "REV-PAYE");
        Assert.Equal(2_710_000m, paye.ActualRevenue);
        // The budgeted amount comes alongside the actual on the same revenue row.
        Assert.Equal(14_400_000m, paye.BudgetedAmount);
    }

    [Fact]
    public async Task Budget_details_by_agency_give_each_agency_its_own_budget()
    {
        using var scope = api.Services.CreateScope();

        var rows = await Get<IRevenueBudgetService>(scope).GetBudgetDetailsByAgencyAsync(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), ["BIR", "MOH"]);
        // The strings are sorted, so the result does not depend on the order in which the service
        // returns agencies. Each agency shows its own projection, not a total of the two.
        Assert.Equal(["BIR 2025: 14400000 / 2970000", "MOH 2025: 3000000 / 325000"],
            rows.AsEnumerable().Select(x => $"{x.AgencyCode} {x.FiscalYear}: {x.ProjectedRevenue:0} / {x.ActualRevenue:0}").Order());
    }

    [Fact]
    public async Task Budget_details_of_a_fiscal_year_take_a_collection_of_an_agency_not_on_record()
    {
        using var scope = api.Services.CreateScope();
        var application = Get<ApplicationDbContext>(scope);
        var cache = Get<ICacheService>(scope);
        // PAY-5016 (MOE, 2025) under a code that Collection.CollectionAgency lacks.
        await application.Database.ExecuteSqlAsync($"UPDATE CollectionReportCache SET AgencyCode = {"MOW"} WHERE PaymentId = {5016}");
        // Drops the cached collections so that the service reads the changed row, not a copy
        // cached before the update.
        await cache.RemoveAsync("_Collections_");
        try
        {
            var rows = await Get<IRevenueBudgetService>(scope).GetBudgetDetailsByAgencyAsync(2025, []);
            var bir = rows.AsEnumerable().Single(x => x.AgencyCode == "BIR");
            // BIR keeps its name and its 2,970,000 actual even with the unnamed agency in the
            // data.
            Assert.Equal(("BOARD OF INTERNAL REVENUE", 2_970_000m), (bir.AgencyName, bir.ActualRevenue));
        }
        finally
        {
            // Puts the payment back under MOE, and the next line drops the cache again so later
            // tests see the seed as it was.
            await application.Database.ExecuteSqlAsync($"UPDATE CollectionReportCache SET AgencyCode = {"MOE"} WHERE PaymentId = {5016}");
            await cache.RemoveAsync("_Collections_");
        }
    }

    [Fact]
    public async Task Internal_revenue_assessment_trends_sum_the_amounts_raised()
    {
        using var scope = api.Services.CreateScope();
        var service = Get<IInternalRevenueService>(scope);
        DateTime from = new(2024, 7, 1), to = new(2024, 7, 31);

        // DA-2024-002: 180,000 raised in July 2024, 100,000 of it paid.
        Assert.Equal(180_000m, Assert.Single(await service.GetAssessmentTrendsAsync(from, to, ["BIR"], [])).Amount);
        // Both trends report the 180,000 raised in July 2024, not the 100,000 paid.
        Assert.Equal(180_000m, Assert.Single((await service.GetAssessmentCollectionTrendsAsync(from, to, ["BIR"], [])).Assessments).Amount);
    }

    [Fact]
    public async Task Assessments_read_live_carry_their_ids()
    {
        using var scope = api.Services.CreateScope();
        var application = Get<ApplicationDbContext>(scope);
        // Keeps an untracked copy of the cache rows so they can be added back. ExecuteDeleteAsync
        // deletes in the database without going through the context.
        var cached = await application.Set<AssessmentCache>().AsNoTracking().ToListAsync();
        // With Cache.AssessmentCache empty the assessments come from the live table.
        await application.Set<AssessmentCache>().ExecuteDeleteAsync();
        // Inserts one live assessment. ExecuteSqlAsync sends the interpolated values as
        // parameters.
        await application.Database.ExecuteSqlAsync($"INSERT INTO Assessment (AssessmentID, AssessmentRefNo, MerchantCode, AgentUtin, RevenueCode, AgencyCode, TotalAmount, AmountPaid) VALUES ({9}, {"DA-2025-009"}, {"MIS"}, {"N-1000002"}, {"401-1"}, {"BIR"}, {90000m}, {0m})");
        try
        {
            var rows = await Get<IAssessmentService>(scope).AssessmentsAsync(new TaxPayerArchiveFilter(), new AssessmentFilter());
            // With empty filters the single row expected is the inserted one, and its AssessmentID
            // must come through.
            Assert.Equal(9, Assert.Single(rows).AssessmentID);
        }
        finally
        {
            await application.Database.ExecuteSqlAsync($"DELETE FROM Assessment WHERE AssessmentID = {9}");
            // Adding the saved rows back and saving restores the cache table for the tests that
            // follow.
            application.Set<AssessmentCache>().AddRange(cached);
            await application.SaveChangesAsync();
        }
    }
}
