/*
 * Each test resolves IMetricsRepository in its own DI scope of the shared host and checks the
 * trends against amounts from the seeded caches.
 */
using Microsoft.Extensions.DependencyInjection;
using MIS.Domain.Dashboard;
using MIS.Tests.Support;

namespace MIS.Tests.Dashboard;

/// <summary>
/// The dashboard trends of MetricsRepository (no route calls them) over the seeded collection and assessment caches.
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class MetricsRepositoryTests(ApiFactory api)
{
    [Fact]
    public async Task Collection_trends_without_an_end_date_run_to_the_current_year()
    {
        using var scope = api.Services.CreateScope();
        var trends = (await scope.ServiceProvider.GetRequiredService<IMetricsRepository>()
            .GetCollectionTrendsAsync(["BIR"], [], new DateTime(2025, 1, 1), null)).Trends;
        // One entry per month from January 2025 through December of the current year: a run in
        // 2026 expects 24.
        Assert.Equal(12 * (DateTime.Now.Year - 2024), trends.Count);
        Assert.Equal(700_000m, trends[0].Amount);
    }

    [Fact]
    public async Task Assessment_yearly_trends_keep_to_each_five_year_window()
    {
        using var scope = api.Services.CreateScope();
        var metrics = scope.ServiceProvider.GetRequiredService<IMetricsRepository>();
        var first = await metrics.GetAssessmentYearlyTrendsAsync([], [], 2024);
        Assert.Equal(["2024:430000"], first.AssessmentsTrend.Select(t => $"{t.Date}:{t.Amount:0}"));
        // Both cases fit a window of the given year and the four before it: 2024 spans 2020 to
        // 2024, and 2029 spans 2025 to 2029, so only the 2025 total shows.
        var later = await metrics.GetAssessmentYearlyTrendsAsync([], [], 2029);
        Assert.Equal(["2025:395000"], later.AssessmentsTrend.Select(t => $"{t.Date}:{t.Amount:0}"));
    }
}
