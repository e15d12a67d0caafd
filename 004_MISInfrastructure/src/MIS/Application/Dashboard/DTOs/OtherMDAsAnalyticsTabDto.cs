using System.Collections.Generic;

namespace MIS.Application.Dashboard.DTOs
{
    /// <summary>
    /// Payload for the other agencies tab, one list per chart.
    /// </summary>
    public class OtherMDAsAnalyticsTabDto
    {
        public required List<MdaRevenueGeneratedDto> MdaRevenueGenerated { get; set; }
        public required List<RevenueTrendDto> RevenueTrend { get; set; }
        public required List<RevenueByYearDto> RevenueByYear { get; set; }
        /// <summary>
        /// One entry per agency budget row, carrying actual, budget and percentage.
        /// </summary>
        public required List<RevenueVsBudgetAgenciesDto> RevenueVsBudgetAgencies { get; set; }
    }
}
