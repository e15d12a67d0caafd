/*
 * Shapes the revenue overview dashboard: one container holding separate lists for revenue by type,
 * yearly growth, budget performance, agency revenue, LGA revenues and MDA-LGA stations, plus a
 * separate financial summary type.
 */
using MIS.Application.LGARegion;

namespace MIS.Application.Collections;
public class RevenueOverviewDashV2Dto
{ 
    /// <summary>
    /// Each list starts empty on a new instance, so it is never null unless a caller sets it.
    /// </summary>
    public List<RevenueByTypeDashV2Dto> RevenueByType { get; set; } = new();
    public List<GrowthTrendDashV2Dto> GrowthTrend { get; set; } = new();
    public List<PerformanceBudgetDashV2Dto> PerformanceBudget { get; set; } = new();
    public List<RevenueAgencyDashV2Dto> RevenueAgency { get; set; } = new();
    public List<LgaRevenueDto> LgaRevenues { get; set; } = new();
    public List<MdaLgaStationDto> MdaLgaStations { get; set; } = new();
}

public class RevenueByTypeDashV2Dto
{
    public string Type { get; set; }
    public decimal Amount { get; set; }
    public decimal PercentageGrowth { get; set; }
}

public class GrowthTrendDashV2Dto
{
    /// <summary>
    /// Year is a string label, not a number.
    /// </summary>
    public string Year { get; set; }
    public decimal Revenue { get; set; }
}

public class PerformanceBudgetDashV2Dto
{
    public string Category { get; set; }
    public decimal Amount { get; set; }
}

public class RevenueAgencyDashV2Dto
{
    public string Agency { get; set; }
    public decimal Amount { get; set; }
    public decimal PercentageGrowth { get; set; }
}

public class FinancialSummaryDashV2Dto
{
    public decimal TotalCollected { get; set; }
    /// <summary>
    /// Growth here is text, unlike the decimal PercentageGrowth fields above.
    /// </summary>
    public string YearOnYearGrowth { get; set; }
}
