using System.Net;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Domain.CacheDBStrategy.TaxCertificate;
using MIS.Infrastructure.Contexts;
using MIS.Tests.Support;
using Quartz;

namespace MIS.Tests.Background;

/// <summary>
/// The Quartz jobs of 004_MISInfrastructure/src/ExternalApiData, each triggered through the app's own scheduler
/// (the scheduled triggers don't fire during the tests: ApiFactory sets a long interval).
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class BackgroundJobsTests(ApiFactory api)
{
    /// <summary>
    /// Triggers the job as the scheduler does and waits (bounded) for it to finish; answers the exception it ended with.
    /// </summary>
    private async Task<JobExecutionException?> RunAsync(string jobName)
    {
        // Quartz logs through one process-wide logger factory, the one of the host that started a scheduler last: another
        // test's host may have set its own and disposed it since.
        Quartz.Logging.LogContext.SetCurrentLogProvider(api.Services.GetRequiredService<ILoggerFactory>());
        var scheduler = await api.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
        var jobKey = new JobKey(jobName);
        var listener = new CompletionListener(jobName + Guid.NewGuid());
        scheduler.ListenerManager.AddJobListener(listener, Quartz.Impl.Matchers.KeyMatcher<JobKey>.KeyEquals(jobKey));
        try
        {
            await scheduler.TriggerJob(jobKey);
            return await listener.Done.Task.WaitAsync(TimeSpan.FromMinutes(1));
        }
        finally
        {
            scheduler.ListenerManager.RemoveJobListener(listener.Name);
        }
    }

    private async Task<int> CountAsync<TContext, TEntity>() where TContext : DbContext where TEntity : class
    {
        using var scope = api.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<TContext>().Set<TEntity>().CountAsync();
    }

    private async Task<JsonElement> GetAsync(string route)
    {
        using var client = await api.CreateClientAsync();
        var response = await client.GetAsync("api/v1/tax-certificates/" + route);
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == HttpStatusCode.OK, $"{route}: {(int)response.StatusCode} {body}");
        return JsonDocument.Parse(body).RootElement;
    }

    [Fact]
    public async Task SetupTaxOfficeMonthlyBudgetJob_writes_the_monthly_office_budgets()
    {
        // The second run replaces the rows of the first.
        Assert.Null(await RunAsync("SetupTaxOfficeMonthlyBudgetJob"));
        Assert.Null(await RunAsync("SetupTaxOfficeMonthlyBudgetJob"));

        using var scope = api.Services.CreateScope();
        var rows = await scope.ServiceProvider.GetRequiredService<DratetraBudgetDbContext>()
            .Set<RevenueBudgetTaxOfficeMonthly>()
            .Where(x => x.AgencyCode == "BIR" && x.RevenueCode == "REV-PAYE" && x.FiscalYear == "2025")
            .ToListAsync();
        // 12 seeded months x offices 1-3, each office a third of the month.
        Assert.Equal(36, rows.Count);
        Assert.Equal(["1", "2", "3"], rows.Select(x => x.RevenueOfficeCode).Distinct().Order());
        Assert.All(rows, x => Assert.Equal(0.3333m, x.BudgetDistributionRatio));
        Assert.Equal(14_400_000m * 0.3333m * 3, rows.Sum(x => x.ProjectedRevenue), 0);
    }

    [Fact]
    public async Task CacheAllDataJob_fills_the_certificate_and_assessment_caches()
    {
        Assert.Equal(0, await CountAsync<ApplicationDbContext, TaxCertificateCache>());
        try
        {
            // Development's CacheExecutionFlag 84: collection reports, assessments, certificates.
            // Assessments 5 and 6 (after the seeded AssessmentCache 1-4) each reach the cache once, in the run after
            // they are added, with the office and LGA of the payer's archived registration.
            await AddAssessmentAsync(5, "N-1000002");
            // A payment balance in the millions keeps its kobo on the way into the collection cache.
            using (var scope = api.Services.CreateScope())
            {
                await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.ExecuteSqlAsync(
                    $"INSERT INTO CollectionReport (PaymentId, MerchantCode, PaymentDate, Amount, PaymentRefNumber, RevenueCode, AgencyCode, PaymentBalance, IsReversed, IsPushedToPayersLedger, IsReconciliationDownloadable, IsDownloadedToPDMS, SentToRoadTaxesTbl) VALUES ({9001}, {"MIS"}, {new DateTime(2023, 1, 15)}, {20_000_000m}, {"PAY-9001"}, {"REV-PAYE"}, {"BIR"}, {12_345_678.91m}, {false}, {false}, {false}, {false}, {false})");
            }
            Assert.Null(await RunAsync("CacheAllDataJob"));
            Assert.Equal(["5:Yaba:Lagos Mainland"], await NewAssessmentCacheAsync());
            using (var scope = api.Services.CreateScope())
            {
                Assert.Equal(12_345_678.91m, await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Set<CollectionReportCache>()
                    .Where(x => x.PaymentRefNumber == "PAY-9001").Select(x => x.PaymentBalance).SingleAsync());
            }
            await AddAssessmentAsync(6, "N-1000004");
            Assert.Null(await RunAsync("CacheAllDataJob"));
            Assert.Equal(["5:Yaba:Lagos Mainland", "6:Surulere:Surulere"], await NewAssessmentCacheAsync());

            Assert.Equal(10, await CountAsync<ApplicationDbContext, TaxCertificateCache>());
            Assert.Equal(4, (await GetAsync("summary?StartDate=2025-01-01&EndDate=2025-12-31")).GetProperty("value").GetProperty("totalCertificatesIssued").GetInt32());
            var rows = (await GetAsync("by-date-range?StartDate=2025-01-01&EndDate=2026-12-01")).GetProperty("data");
            // The cache rows carry the payers' offices (from the registration archive), which the live rows lack: same total.
            Assert.Equal(["Ikeja:4", "Yaba:3", "Surulere:3"],
                rows.EnumerateArray().Select(r => $"{r.GetProperty("officeName").GetString()}:{r.GetProperty("count").GetInt32()}"));
        }
        finally
        {
            // The other tests read the seed: Cache.TaxCertificateCache is empty there, AssessmentCache holds 1-4.
            using var scope = api.Services.CreateScope();
            var application = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            await application.Set<TaxCertificateCache>().ExecuteDeleteAsync();
            await application.Database.ExecuteSqlAsync($"DELETE FROM AssessmentCache WHERE AssessmentID > {4}");
            await application.Database.ExecuteSqlAsync($"DELETE FROM Assessment WHERE AssessmentID > {4}");
            await application.Database.ExecuteSqlAsync($"DELETE FROM CollectionReportCache WHERE PaymentRefNumber = {"PAY-9001"}");
            await application.Database.ExecuteSqlAsync($"DELETE FROM CollectionReport WHERE PaymentId = {9001}");
        }
    }

    private async Task AddAssessmentAsync(long id, string agentUtin)
    {
        using var scope = api.Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<AssessmentDbContext>().Database.ExecuteSqlAsync(
            $"INSERT INTO Assessment (AssessmentID, AssessmentRefNo, MerchantCode, AgentUtin, RevenueCode, AgencyCode, TotalAmount, AmountPaid) VALUES ({id}, {"DA-2025-00" + id}, {"MIS"}, {agentUtin}, {"401-1"}, {"BIR"}, {90000m}, {0m})");
    }

    private async Task<string[]> NewAssessmentCacheAsync()
    {
        using var scope = api.Services.CreateScope();
        var rows = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Set<AssessmentCache>().ToListAsync();
        return rows.Where(x => x.Id.Value > 4).OrderBy(x => x.Id.Value).Select(x => $"{x.Id.Value}:{x.RevenueOfficeName}:{x.LgaName}").ToArray();
    }

    private sealed class CompletionListener(string name) : IJobListener
    {
        public TaskCompletionSource<JobExecutionException?> Done { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public string Name => name;

        public Task JobToBeExecuted(IJobExecutionContext context, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public Task JobExecutionVetoed(IJobExecutionContext context, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public Task JobWasExecuted(IJobExecutionContext context, JobExecutionException? jobException, CancellationToken cancellationToken = default)
        {
            Done.TrySetResult(jobException);
            return Task.CompletedTask;
        }
    }
}
