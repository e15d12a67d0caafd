/*
 * Holds the plain get/set row shapes behind the other-agencies analytics views. TrendAnalysis
 * nests a RevenueHistory list of actual and expected figures, and RevenueVsBudgetLQSummary pairs
 * one average with its ChartData rows. Both lists start out empty, so an agency or summary with no
 * rows gives an empty list rather than null. Nothing here derives a figure: averages, performance,
 * contribution and colours are all set by whoever fills the rows.
 */
namespace MIS.Application.Dashboard.DTOs;

/// <summary>
/// Parts of the other agencies tab (OtherMDAsAnalyticsTabDto) and the rows its queries read.
/// </summary>
public class TrendAnalysis
{
    public string Name { get; set; }
    public string Code { get; set; }
    public List<RevenueCollectedPerYear> RevenueHistory { get; set; } = new();
}

public class RevenueCollectedPerYear
{
    public string Name { get; set; }
    public decimal ActualRevenue { get; set; }
    public decimal ExpectedRevenue { get; set; }
}

public class RevenueTypeAvailablePerMda
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public class CollectionEfficiencyAllAgencyTrend
{
    public string Name { get; set; }
    public decimal Amount { get; set; }
}

public class RevenueVsBudgetLQSummary
{
    public decimal AverageAmountRaisedThisQuarter { get; set; }
    public List<RevenueVsBudgetLQSummaryData> ChartData { get; set; } = new();
}

public class RevenueVsBudgetLQSummaryData
{
    public string Agency { get; set; }
    public decimal AmountRaisedThisQuarter { get; set; }
    public decimal AmountRaisedLastQuarter { get; set; }
    public string Quarter { get; set; }
}

public class AgenciesTotalRevenueHistoricalPerformance
{
    public string Name { get; set; }
    public decimal ActualRevenue { get; set; }
    public decimal ExpectedRevenue { get; set; }
    /// <summary>
    /// Color is carried as plain text with each row, and nothing here checks its format.
    /// </summary>
    public string Color { get; set; }
}

public class ExpectedRevenueVsActualRevenue
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal ExpectedRevenue { get; set; }
    public decimal ActualRevenue { get; set; }
    public string Color { get; set; }
}

public class DistributionOfExpectedRevenueAcrossAgencies
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal ExpectedRevenue { get; set; }
    public decimal ActualRevenue { get; set; }
    public decimal Performance { get; set; }
    public decimal Contribution { get; set; }
    public string Color { get; set; }
}

public class TaxTypeDistributed
{
    public string Name { get; set; }
    public string Code { get; set; }
    public int RevenuesAvailable { get; set; }
    public decimal ProjectedRevenue { get; set; }
}

/// <summary>
/// This class has the same members as TaxTypeDistributed, so moving data between the two is a
/// field-by-field copy.
/// </summary>
public class TaxTypeDistributedDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public int RevenuesAvailable { get; set; }
    public decimal ProjectedRevenue { get; set; }
}

public class RevenueGeneratedViewDTOs
{
    public string Code { get; set; }
    public string Name { get; set; }
    public decimal AmountPaid { get; set; }
}

public class MdaRevenueGroupedByYearDto
{
    public int TaxYear { get; set; }
    /// <summary>
    /// Despite its name, MonthName is an int, so it holds a month number rather than text.
    /// </summary>
    public int MonthName { get; set; }
    public decimal Amount { get; set; }
}
