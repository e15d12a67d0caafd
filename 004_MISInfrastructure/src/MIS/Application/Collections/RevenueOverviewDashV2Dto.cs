/*
 * Holds the four required sections of the second-version revenue overview: a summary plus
 * per-agency, per-stream and versus-goal lists.
 */
using System.Collections.Generic;

namespace MIS.Application.Collections
{
    public class RevenueOverviewDashV2Dto
    {
        public required SummaryRevenueOverviewDto SummaryRevenueOverview { get; set; }
        public required List<RevByAgencyDto> RevenueByAgency { get; set; }
        public required List<RevStreamDto> RevenueStreams { get; set; }
        public required List<RevGoalDto> RevenueVsGoal { get; set; }
    }
}
