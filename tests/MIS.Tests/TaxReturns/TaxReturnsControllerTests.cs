/*
 * Checks the api/v1/tax-returns routes end to end. Each test sends a GET through a client logged
 * in as a seeded user, parses the JSON body, and compares counts and sums with the seeded returns.
 * The helpers read both response shapes, the data array of a grid load result and the value of a
 * Result, and match property names regardless of case. One test replaces the cache table and the
 * in-memory cache key with a row of its own and restores them afterwards. Another calls the
 * withholding repository directly from a service scope.
 */
using System.Net;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.CacheDBStrategy.TaxReturns;
using MIS.Domain.TaxReturns;
using MIS.Domain.WithholdingReturn;
using MIS.Infrastructure.Contexts;
using MIS.Tests.Support;

namespace MIS.Tests.TaxReturns;

/// <summary>
/// api/v1/tax-returns as the seeded Super Admin, against stubs/db/seed/50-taxret.sql.
/// </summary>
[Collection(ApiCollection.Name)]
public class TaxReturnsControllerTests(ApiFactory factory)
{
    /// <summary>
    /// Query strings for the two seeded years, each covering a whole calendar year.
    /// </summary>
    private const string Y2024 = "startDate=2024-01-01&endDate=2024-12-31";
    private const string Y2025 = "startDate=2025-01-01&endDate=2025-12-31";

    private async Task<JsonElement> GetAsync(string route, HttpStatusCode expected = HttpStatusCode.OK)
    {
        // Each call logs in again through CreateClientAsync as the seeded Super Admin.
        using var client = await factory.CreateClientAsync();
        var response = await client.GetAsync($"api/v1/tax-returns/{route}");
        var body = await response.Content.ReadAsStringAsync();
        // The failure message carries the route, the status code and the body, so an unexpected
        // status shows the server's answer.
        Assert.True(expected == response.StatusCode, $"{route}: {(int)response.StatusCode} {body}");
        return JsonDocument.Parse(body).RootElement;
    }

    /// <summary>The rows of a grid load result or the value of a Result.</summary>
    private static JsonElement[] Rows(JsonElement root) =>
        (root.TryGetProperty("data", out var data) ? data : root.GetProperty("value")).EnumerateArray().ToArray();

    /// <summary>
    /// First throws when no property matches, so a missing field fails the test instead of being
    /// read as zero.
    /// </summary>
    private static JsonElement P(JsonElement e, string name) =>
        e.EnumerateObject().First(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Value;

    private static decimal Sum(IEnumerable<JsonElement> rows, string name) => rows.Sum(r => P(r, name).GetDecimal());

    [Fact]
    public async Task ByRevenueOffice_lists_that_office_returns_in_the_range()
    {
        var rows = Rows(await GetAsync($"by-revenue-office?revenueOfficeId=1&{Y2024}"));
        Assert.Equal(3, rows.Length);
        // The three 2024 returns of office 1 total 1,710,000.
        Assert.Equal(1_710_000m, Sum(rows, "totalTax"));
    }

    [Fact]
    public async Task ByRevenueOffice_without_an_office_fails_validation()
    {
        var root = await GetAsync($"by-revenue-office?{Y2024}", HttpStatusCode.BadRequest);
        // A missing office id is rejected with 400, and the validation message appears in the
        // body.
        Assert.Contains("RevenueOfficeId is required.", root.ToString());
    }

    [Fact]
    public async Task ByAgentUtin_lists_the_agent_returns_in_the_range()
    {
        var rows = Rows(await GetAsync($"by-agent-utin?agentUtin=AG-2001&{Y2025}"));
        Assert.Equal(3, rows.Length);
        Assert.Equal(1_320_000m, Sum(rows, "totalTax"));
    }

    [Fact]
    public async Task OfficeReturns_sums_each_office()
    {
        var rows = Rows(await GetAsync($"office-returns?{Y2024}"));
        // ToDictionary throws on a repeated office id, so each office must come back in exactly
        // one row. The three sums total 2,630,000, which equals the monthly 330,000 plus the
        // annual 2,300,000 for 2024.
        var byOffice = rows.ToDictionary(r => P(r, "taxOfficeId").GetInt32(), r => P(r, "taxOfficeReturnsAmount").GetDecimal());
        Assert.Equal(new Dictionary<int, decimal> { [1] = 1_710_000m, [2] = 50_000m, [3] = 870_000m }, byOffice);
    }

    [Fact]
    public async Task OfficeReturns_of_a_range_without_returns_is_empty()
    {
        // A year with no returns gives an empty list, not an error.
        Assert.Empty(Rows(await GetAsync("office-returns?startDate=2023-01-01&endDate=2023-12-31")));
    }

    [Fact]
    public async Task Categories_group_by_tax_type()
    {
        var rows = Rows(await GetAsync($"categories?{Y2024}"));
        var byType = rows.ToDictionary(r => P(r, "taxType").GetString()!, r => (P(r, "count").GetInt32(), P(r, "totalTax").GetDecimal()));
        // In 2024 there are four monthly PAYE returns totalling 330,000 and two annual ones
        // totalling 2,300,000.
        Assert.Equal((4, 330_000m), byType["MonthlyPAYE"]);
        Assert.Equal((2, 2_300_000m), byType["AnnualPAYE"]);
    }

    [Fact]
    public async Task Categories_of_returns_held_in_memory_keep_to_the_user_offices()
    {
        // With Cache.TaxReturnCache empty the returns come from the in-memory list, whose rows carry no office.
        using var scope = factory.Services.CreateScope();
        var application = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var cache = scope.ServiceProvider.GetRequiredService<ICacheService>();
        var cached = await application.Set<TaxReturnCache>().AsNoTracking().ToListAsync();
        // With the table empty, the service falls back to the list under _TaxReturns_Cache, which
        // this test sets to a single return that has no office.
        await application.Set<TaxReturnCache>().ExecuteDeleteAsync();
        await cache.SetAsync<IEnumerable<TaxReturnDto>>("_TaxReturns_Cache",
            [new TaxReturnDto { AgencyCode = "BIR", TaxType = "AnnualPAYE", CreatedOn = new DateTime(2023, 3, 10), TotalTax = 5_000m, IsDeleted = false }]);
        try
        {
            // user@mis.local sees offices 2 and 3 only.
            using var client = await factory.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);
            // The range takes in the single in-memory return, dated 10 March 2023.
            var response = await client.GetAsync("api/v1/tax-returns/categories?startDate=2023-03-01&endDate=2023-03-31");
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, body);
            // The result is expected to be empty because the row has no office, and a user limited
            // to offices 2 and 3 gets nothing from it.
            Assert.Empty(Rows(JsonDocument.Parse(body).RootElement));
        }
        finally
        {
            // Removes the test's cache entry, then adds back the saved table rows.
            await cache.RemoveAsync("_TaxReturns_Cache");
            application.Set<TaxReturnCache>().AddRange(cached);
            await application.SaveChangesAsync();
        }
    }

    [Fact]
    public async Task FilingRates_give_each_tax_year_its_share_of_the_range()
    {
        // From June 2024: three returns of 2024, six of 2025.
        var rows = Rows(await GetAsync("filing-rates?startDate=2024-06-01&endDate=2025-12-31"));
        var rates = rows.ToDictionary(r => P(r, "taxYear").GetInt32(), r => Math.Round(P(r, "filingRate").GetDecimal(), 2));
        // Each year's rate is its share of the nine returns: 3 / 9 = 0.333 rounds to 0.33, and 6 /
        // 9 = 0.667 rounds to 0.67.
        Assert.Equal(new Dictionary<int, decimal> { [2024] = 0.33m, [2025] = 0.67m }, rates);
    }

    [Fact]
    public async Task FilingRates_with_the_dates_reversed_fail_validation()
    {
        var root = await GetAsync("filing-rates?startDate=2025-01-01&endDate=2024-01-01", HttpStatusCode.BadRequest);
        // The query uses startDate and endDate, but the validation message names FromDate and
        // ToDate.
        Assert.Contains("FromDate must be earlier than or equal to ToDate.", root.ToString());
    }

    [Fact]
    public async Task Trends_total_each_month_in_month_order()
    {
        // The seed stores the December 2025 return before the November one.
        var value = P(await GetAsync($"trends?{Y2025}"), "value");
        // The values follow calendar order, not the seed's storage order, and the six add up to
        // 2,400,000.
        Assert.Equal([90_000m, 55_000m, 65_000m, 40_000m, 950_000m, 1_200_000m],
            P(value, "data").EnumerateArray().Select(d => d.GetDecimal()));
    }

    [Fact]
    public async Task MonthlyOfficeReturns_count_monthly_paye_agents_per_office()
    {
        var rows = Rows(await GetAsync($"office-returns/monthly?{Y2024}"));
        Assert.Equal(3, rows.Length);
        // The three monthly PAYE rows add up to the same 330,000 as the MonthlyPAYE category for
        // 2024.
        Assert.Equal(330_000m, Sum(rows, "taxOfficeReturnsAmount"));
    }

    [Fact]
    public async Task YearlyOfficeReturns_sum_annual_paye()
    {
        var rows = Rows(await GetAsync($"office-returns/yearly?{Y2025}"));
        // The 2025 annual PAYE total, which matches the PAYE figure of categories/combined.
        Assert.Equal(2_150_000m, Sum(rows, "taxOfficeReturnsAmount"));
    }

    [Fact]
    public async Task TaxAgentMonthlyReturns_sum_the_agent_of_the_office()
    {
        // Office 1 first, with the same dates and year: office 2 must not get its answer.
        var first = Assert.Single(Rows(await GetAsync($"tax-agent/monthly-returns?revenueOfficeId=1&taxYear=2025&{Y2025}")));
        // For 2025, office 1 has a single agent, AG-1002.
        Assert.Equal("AG-1002", P(first, "taxAgentUtin").GetString());
        var row = Assert.Single(Rows(await GetAsync($"tax-agent/monthly-returns?revenueOfficeId=2&taxYear=2025&{Y2025}")));
        Assert.Equal("AG-2001", P(row, "taxAgentUtin").GetString());
        // Office 2's agent, AG-2001, has two monthly returns totalling 120,000.
        Assert.Equal(120_000m, P(row, "totalTax").GetDecimal());
        Assert.Equal(2, P(row, "count").GetInt32());
    }

    [Fact]
    public async Task TaxAgentAnnualReturns_sum_the_agent_of_the_office()
    {
        var row = Assert.Single(Rows(await GetAsync($"tax-agent/annual-returns?revenueOfficeId=1&taxYear=2024&{Y2024}")));
        // Office 1's annual return for 2024 comes to 1,500,000.
        Assert.Equal(1_500_000m, P(row, "totalTax").GetDecimal());
        var other = Assert.Single(Rows(await GetAsync($"tax-agent/annual-returns?revenueOfficeId=3&taxYear=2024&{Y2024}")));
        // Office 3's annual return for 2024 comes to 800,000, kept apart from office 1's.
        Assert.Equal(800_000m, P(other, "totalTax").GetDecimal());
    }

    [Fact]
    public async Task EmployerMonthlyReturns_list_the_agent_lines_of_the_year()
    {
        var rows = Rows(await GetAsync($"employer/monthly-returns-by-agent?agentUtin=AG-1001&taxYear=2024&{Y2024}"));
        Assert.Equal(3, rows.Length);
        // AG-1001 has three monthly lines in 2024, deducting 101,000 in total.
        Assert.Equal(101_000m, Sum(rows, "taxDeducted"));
    }

    [Fact]
    public async Task EmployerAnnualReturns_list_the_agent_lines_of_the_year()
    {
        var rows = Rows(await GetAsync($"employer/annual-returns-by-agent?agentUtin=AG-1001&taxYear=2024&{Y2024}"));
        Assert.Equal(2, rows.Length);
        // AG-1001 has two annual lines in 2024, remitting 780,000 in total.
        Assert.Equal(780_000m, Sum(rows, "taxRemitted"));
    }

    [Fact]
    public async Task Summary_joins_annual_paye_withholding_and_direct_assessments()
    {
        var value = P(await GetAsync($"summary?{Y2024}"), "value");
        // For 2024, PAYE counts only the two annual returns, 2,300,000, which matches the
        // AnnualPAYE category.
        Assert.Equal((2, 2_300_000m), (P(value, "payeTaxReturnCount").GetInt32(), P(value, "payeTaxReturnAmount").GetDecimal()));
        Assert.Equal((2, 150_000m), (P(value, "whtReturnCount").GetInt32(), P(value, "whtReturnAmount").GetDecimal()));
        Assert.Equal((2, 430_000m), (P(value, "daReturnCount").GetInt32(), P(value, "daReturnAmount").GetDecimal()));

        // Before the December annual returns: no PAYE, the withholding and assessments stay.
        value = P(await GetAsync("summary?startDate=2024-01-01&endDate=2024-11-30"), "value");
        Assert.Equal((0, 0m), (P(value, "payeTaxReturnCount").GetInt32(), P(value, "payeTaxReturnAmount").GetDecimal()));
        Assert.Equal((2, 150_000m), (P(value, "whtReturnCount").GetInt32(), P(value, "whtReturnAmount").GetDecimal()));
        Assert.Equal((2, 430_000m), (P(value, "daReturnCount").GetInt32(), P(value, "daReturnAmount").GetDecimal()));
    }

    [Fact]
    public async Task WithholdingSummary_rates_compliance_as_the_average_share_withheld()
    {
        // Both 2024 returns withheld all that was expected.
        using var scope = factory.Services.CreateScope();
        var summary = await scope.ServiceProvider.GetRequiredService<IWithholdingReturnRepository>()
            .GetWhtSummaryAsync(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), [], []);
        // Full withholding yields 100, so the rate is a percentage. Empty lists are passed for
        // both filter arguments.
        Assert.Equal(100m, summary.ComplianceRate);
    }

    [Fact]
    public async Task CombinedCategories_give_the_three_return_kinds()
    {
        var rows = Rows(await GetAsync($"categories/combined?{Y2025}"));
        var byType = rows.ToDictionary(r => P(r, "taxType").GetString()!, r => P(r, "totalTax").GetDecimal());
        // In 2025 the PAYE figure, 2,150,000, is the annual total from office-returns/yearly. The
        // direct assessments total 320,000 against 430,000 in 2024.
        Assert.Equal(new Dictionary<string, decimal>
        {
            ["PAYE Returns"] = 2_150_000m, ["Withholding Returns"] = 150_000m, ["Direct Assessment Returns"] = 320_000m
        }, byType);
    }

    [Fact]
    public async Task CombinedTrends_fill_every_month_of_the_range()
    {
        var value = P(await GetAsync($"trends/combined?{Y2024}"), "value");
        // There are twelve entries, one for each month of 2024, including months with no returns.
        Assert.Equal(12, P(value, "payeTrend").GetArrayLength());
        // The PAYE trend adds up to the annual 2,300,000, the same amount the summary gives for
        // PAYE.
        Assert.Equal(2_300_000m, Sum(P(value, "payeTrend").EnumerateArray(), "amount"));
        Assert.Equal(150_000m, Sum(P(value, "withHoldingTrend").EnumerateArray(), "amount"));
        Assert.Equal(430_000m, Sum(P(value, "daTrend").EnumerateArray(), "amount"));
    }
}
