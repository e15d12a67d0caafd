/*
 * Bundles what GetOtherAgenciesAnalyticsTabAsync returns. That method fills only the first four
 * lists: revenue by agency, the monthly trend, revenue by year and revenue versus budget. It
 * leaves every other section unset.
 */
using System.Collections.Generic;

namespace MIS.Application.Dashboard.DTOs
{
    public class OtherMDAsAnalyticsTabDto
    {
        public List<MdaRevenueGeneratedDto> MdaRevenueGenerated { get; set; }
        public List<RevenueTrendDto> RevenueTrend { get; set; }
        public List<RevenueByYearDto> RevenueByYear { get; set; }
        public List<RevenueVsBudgetAgenciesDto> RevenueVsBudgetAgencies { get; set; }
        /// <summary>
        /// From here on the lists start empty, so callers can enumerate them unassigned; the four
        /// lists above, and RevenueVsBudgetLQSummary, stay null unless set.
        /// </summary>
        public List<TrendAnalysis> TrendAnalysis { get; set; } = new();
        public List<RevenueGeneratedViewDTOs> AverageCollectionEfficiency { get; set; } = new();
        public List<CollectionEfficiencyAllAgencyTrend> CollectionEfficiencyAllAgencyTrends { get; set; } = new();
        public decimal RevenueGrowth { get; set; }
        public List<CollectionEfficiencyAllAgencyTrend> AverageComparisonChartData { get; set; } = new();
        public RevenueVsBudgetLQSummary RevenueVsBudgetLQSummary { get; set; }
        public List<AgenciesTotalRevenueHistoricalPerformance> AgenciesTotalRevenueHistoricalPerformance { get; set; } = new();
        public int TotalTransaction { get; set; }
        public List<ExpectedRevenueVsActualRevenue> ExpectedRevenueVsActualRevenue { get; set; } = new();
        public List<DistributionOfExpectedRevenueAcrossAgencies> DistributionOfExpectedRevenueAcrossAgencies { get; set; } = new();
        public List<TaxTypeDistributed> TaxTypeDistributed { get; set; } = new();
    }
}
