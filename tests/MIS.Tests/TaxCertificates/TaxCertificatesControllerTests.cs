/*
 * Checks the tax-certificate report endpoints against the seeded certificates, using Super Admin
 * clients through GetAsync, along with two repository calls made directly from the host's service
 * provider. GetAsync asserts the expected status and returns the parsed root even for refusals,
 * and Strings and Ints flatten JSON arrays so whole arrays can be compared. Expected counts depend
 * on the fixed periods in the seed; Year2026 does not run to the last day of the year. One test
 * fills the certificate cache and clears it again in a finally block, so every other test reads
 * with the cache empty.
 */
using System.Net;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Domain.CacheDBStrategy.TaxCertificate;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Infrastructure.Contexts;
using MIS.Tests.Support;

namespace MIS.Tests.TaxCertificates;

/// <summary>
/// api/v1/tax-certificates over stubs/db/seed/40-taxcert.sql (live path: Cache.TaxCertificateCache is empty).
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class TaxCertificatesControllerTests(ApiFactory api)
{
    /// <summary>
    /// Query strings for the period filters; BothYears spans the two single-year periods together.
    /// </summary>
    private const string Year2025 = "StartDate=2025-01-01&EndDate=2025-12-31";
    private const string Year2026 = "StartDate=2026-01-01&EndDate=2026-12-01";
    private const string BothYears = "StartDate=2025-01-01&EndDate=2026-12-01";

    /// <summary>
    /// Each call logs in with a new Super Admin client. The failure message includes the route, the
    /// numeric status and the body, so a wrong answer shows what the server returned. The body is
    /// parsed whatever the status, which lets refusal tests inspect the error.
    /// </summary>
    private async Task<JsonElement> GetAsync(string route, HttpStatusCode expected = HttpStatusCode.OK)
    {
        using var client = await api.CreateClientAsync();
        var response = await client.GetAsync("api/v1/tax-certificates/" + route);
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(expected == response.StatusCode, $"{route}: {(int)response.StatusCode} {body}");
        return JsonDocument.Parse(body).RootElement;
    }

    /// <summary>
    /// With no property name, each element must itself be a string; with one, that property is read
    /// from each element. A JSON null passes through the ! as a null entry.
    /// </summary>
    private static string[] Strings(JsonElement array, string? property = null) => Strings(array.EnumerateArray(), property);

    private static string[] Strings(IEnumerable<JsonElement> array, string? property = null) =>
        array.Select(e => (property is null ? e : e.GetProperty(property)).GetString()!).ToArray();

    /// <summary>
    /// Every element must be a JSON number that fits an int, or GetInt32 throws.
    /// </summary>
    private static int[] Ints(JsonElement array) => array.EnumerateArray().Select(e => e.GetInt32()).ToArray();

    [Fact]
    public async Task Summary_counts_the_certificates_of_the_period()
    {
        // The seed has four certificates in this period, all of them TCC, so both totals are 4. A
        // year with no certificates returns 0 rather than an error.
        var summary = (await GetAsync("summary?" + Year2025)).GetProperty("value");
        Assert.Equal(4, summary.GetProperty("totalCertificatesIssued").GetInt32());
        Assert.Equal(4, summary.GetProperty("totalTCCIssued").GetInt32());

        var empty = (await GetAsync("summary?StartDate=2024-01-01&EndDate=2024-12-31")).GetProperty("value");
        Assert.Equal(0, empty.GetProperty("totalCertificatesIssued").GetInt32());
    }

    [Fact]
    public async Task Summary_refuses_a_start_date_after_the_end_date()
    {
        // The message is matched against the raw text, so the check holds wherever the message
        // sits in the error body.
        var failure = await GetAsync("summary?StartDate=2026-06-01&EndDate=2026-01-01", HttpStatusCode.BadRequest);
        Assert.Contains("FromDate must be earlier than or equal to ToDate.", failure.GetRawText());
    }

    [Fact]
    public async Task By_date_range_groups_by_certificate_type_and_office()
    {
        // Across both years all ten certificates fall into one type-and-office group, so the data
        // array holds exactly one row.
        var row = Assert.Single((await GetAsync("by-date-range?" + BothYears)).GetProperty("data").EnumerateArray());
        Assert.Equal("TCC", row.GetProperty("type").GetString());
        Assert.Equal(10, row.GetProperty("count").GetInt32());
    }

    [Fact]
    public async Task Trends_count_certificates_per_month()
    {
        // A start in mid-January keeps January and its certificate of the 12th.
        var trends = (await GetAsync("trends?StartDate=2026-01-05&EndDate=2026-06-30")).GetProperty("value");
        // One label per month from the start month to the end month, six in all. Months with no
        // certificate still appear, with 0 in data.
        Assert.Equal(6, trends.GetProperty("labels").GetArrayLength());
        Assert.Equal([1, 2, 0, 1, 0, 0], Ints(trends.GetProperty("data")));
    }

    [Fact]
    public async Task Categories_count_certificates_per_code()
    {
        // Only the code TCC occurs in this period, so there is one label carrying all four
        // certificates.
        var categories = (await GetAsync("categories?" + Year2025)).GetProperty("value");
        Assert.Equal(["TCC"], Strings(categories.GetProperty("labels")));
        Assert.Equal([4], Ints(categories.GetProperty("data")));
    }

    [Fact]
    public async Task Expiration_rates_count_expiring_and_valid_certificates()
    {
        // One expiry per seeded certificate. The expected counts are computed from these against
        // the current clock, so the test holds whenever it runs.
        var expiries = new[] { "2025-12-31", "2025-12-31", "2025-12-31", "2026-11-14", "2027-01-05", "2027-12-31",
            "2027-01-10", "2027-12-31", "2027-09-20", "2027-11-30" }.Select(DateTime.Parse).ToArray();
        var now = DateTime.Now;
        var rates = (await GetAsync("expiration-rates?" + BothYears)).GetProperty("value");

        Assert.Equal(["Expiring Soon", "Valid"], Strings(rates.GetProperty("labels")));
        // The first count is expiries after now and at most 30 days ahead; the second is expiries
        // from now on, so it includes the first. An expiry more than 30 days out counts only in
        // the second; one already past counts in neither.
        Assert.Equal(new[] { expiries.Count(e => e > now && e <= now.AddDays(30)), expiries.Count(e => e >= now) },
            Ints(rates.GetProperty("data")));
    }

    [Fact]
    public async Task Details_by_revenue_office_name_the_offices_certificates_to_the_users_of_their_agency()
    {
        // The live rows (empty cache) keep to the office as well.
        var live = (await GetAsync("details-by-revenue-office?id=2&" + BothYears)).GetProperty("data");
        // Office 2 has one certificate in the earlier year and two in the later one. Order makes
        // the check independent of row order.
        Assert.Equal(["TCC/2025/0002", "TCC/2026/0002", "TCC/2026/0003"], Strings(live, "tccNo").Order());

        // The office filter applies to the copy that the cache step keeps.
        using var scope = api.Services.CreateScope();
        // Fills the cache table through the repository, so the calls that follow take the cached
        // path.
        await scope.ServiceProvider.GetRequiredService<ITaxCertificateRepository>().SaveCertificatesAsync(CancellationToken.None);
        try
        {
            // With the single-year period, the office's certificate from the earlier year drops
            // out, leaving two.
            var rows = (await GetAsync("details-by-revenue-office?id=2&" + Year2026)).GetProperty("data");
            Assert.Equal(["TCC/2026/0002", "TCC/2026/0003"], Strings(rows, "tccNo").Order());
            Assert.All(rows.EnumerateArray(), r => Assert.Equal("Yaba", r.GetProperty("revenueOfficeName").GetString()));

            // user@mis.local is mapped to the board of internal revenue, whose code (BIRCode) the certificates carry.
            using var user = await api.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);
            // GetStringAsync throws on a non-success status, so this call also asserts that the
            // ordinary user is allowed in.
            var body = await user.GetStringAsync("api/v1/tax-certificates/details-by-revenue-office?id=2&" + Year2026);
            Assert.Equal(["TCC/2026/0002", "TCC/2026/0003"], Strings(JsonDocument.Parse(body).RootElement.GetProperty("data"), "tccNo").Order());
        }
        finally
        {
            // Runs even when an assertion fails, deleting every cache row so that later tests find
            // the cache empty again.
            await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Set<TaxCertificateCache>().ExecuteDeleteAsync();
        }
    }

    [Fact]
    public async Task Payer_archive_keeps_the_years_from_FromYear_on()
    {
        using var scope = api.Services.CreateScope();
        // Goes straight to the repository without HTTP; with FromYear set, three payers remain.
        var archives = await scope.ServiceProvider.GetRequiredService<ITaxpayerPayerRegArchiveRepository>().GetAll(new TaxPayerArchiveFilter { FromYear = 2025 });
        Assert.Equal(["C-2000002", "N-1000003", "N-1000004"], archives.Select(a => a.PayerTIN).Order());
    }

    [Fact]
    public async Task Payer_archive_answers_each_set_of_offices_with_its_own_payers()
    {
        using var scope = api.Services.CreateScope();
        var archives = scope.ServiceProvider.GetRequiredService<ITaxpayerPayerRegArchiveRepository>();
        // Both calls go to the same repository instance from one scope, and each set of offices
        // must return its own two payers rather than the answer to the earlier call.
        Assert.Equal(["C-2000002", "N-1000002"], (await archives.GetAll(new TaxPayerArchiveFilter { AgencyLocations = ["2"] })).Select(a => a.PayerTIN).Order());
        Assert.Equal(["C-2000001", "N-1000004"], (await archives.GetAll(new TaxPayerArchiveFilter { AgencyLocations = ["3"] })).Select(a => a.PayerTIN).Order());
    }

    [Fact]
    public async Task Details_by_id_returns_one_certificate()
    {
        // The certificate number contains slashes, which are sent URL-encoded as %2F.
        var certificate = (await GetAsync("details-by-id?id=TCC%2F2025%2F0003")).GetProperty("value");
        Assert.Equal("C-2000001", certificate.GetProperty("utin").GetString());
        Assert.Equal("Organisation", certificate.GetProperty("payerType").GetString());
        Assert.Equal(2025, certificate.GetProperty("taxYear").GetInt32());
    }

    [Fact]
    public async Task Tcc_history_lists_the_approved_assessments_by_year()
    {
        var history = (await GetAsync("tcc-assessment-history?tccNo=TCC%2F2026%2F0001")).GetProperty("value");
        // Compared without sorting, so the receipts must come back in exactly this sequence; the
        // second one carries a tax of 388000.
        Assert.Equal(["RCP-101", "RCP-102", "RCP-103"], Strings(history, "receiptNo"));
        Assert.Equal(388000m, history[1].GetProperty("tax").GetDecimal());
    }

    [Fact]
    public async Task Categories_by_payer_type_count_certificates_per_payer_type()
    {
        var categories = (await GetAsync("categories-payer-type?" + Year2026)).GetProperty("value");
        // Labels and data are zipped into a dictionary, so only the pairing of payer type and
        // count matters, not their order.
        var counts = Strings(categories.GetProperty("labels")).Zip(Ints(categories.GetProperty("data"))).ToDictionary();
        Assert.Equal(new Dictionary<string, int> { ["Individual"] = 4, ["Organisation"] = 2 }, counts);
    }

    [Fact]
    public async Task Details_by_payer_type_list_that_payer_types_certificates()
    {
        // Across both years, three of the certificates belong to organisations.
        var rows = (await GetAsync("details-by-payer-type?PayerType=Organisation&" + BothYears)).GetProperty("data");
        Assert.Equal(["TCC/2025/0003", "TCC/2026/0002", "TCC/2026/0004"], Strings(rows, "tccNo").Order());
    }
}
