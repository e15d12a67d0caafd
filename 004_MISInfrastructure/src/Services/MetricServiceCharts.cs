using MIS.Application.Dashboard.DTOs;
using MIS.Infrastructure.Helpers;

namespace MIS.Infrastructure.Services;

public partial class MetricService
{
    /// <summary>
    /// The average agency's revenue in each month of the year, from this year's per-agency monthly
    /// totals, to compare each agency against.
    /// </summary>
    private static List<CollectionEfficiencyAllAgencyTrend> AverageComparisonChartDataCalculation(List<MdaRevenueGeneratedDto> paymentsGroupedByMonth)
    {
        return paymentsGroupedByMonth
            .GroupBy(x => x.Month)
            .OrderBy(g => g.Key)
            .Select(g => new CollectionEfficiencyAllAgencyTrend
            {
                Name = g.Key.ToMonthName(),
                Amount = Math.Round(g.Average(x => x.TotalAmountPaid), 2)
            })
            .ToList();
    }
}
