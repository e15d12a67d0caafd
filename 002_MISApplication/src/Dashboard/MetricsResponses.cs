using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Application.Dashboard;

/// <summary>
/// One point of a dashboard trend: Date is "MMM yyyy" for monthly series, the year for yearly ones.
/// </summary>
public class TrendData
{
    public string Date { get; set; } = null!;
    public decimal Amount { get; set; }
}

public class CollectionTrendsResponse
{
    public List<TrendData> Trends { get; set; } = [];
}

public class AssessmentTrendsResponse
{
    public List<TrendData> Trends { get; set; } = [];
}

public class AssessmentsTrendsCompareResponse
{
    public List<TrendData> AssessmentsTrend { get; set; } = [];
    public List<TrendData> PaidAssessmentsTrend { get; set; } = [];
}

public class BudgetedRevenueResponse
{
    public List<MonthlyRevenue> BudgetedRevenue { get; set; } = [];
}

public class ActualRevenueResponse
{
    public List<MonthlyRevenue> ActualRevenue { get; set; } = [];
}

/// <summary>
/// Actual and budgeted revenue by month for the dashboard, as the revenue budget service returns them.
/// </summary>
public class ActualBudgetedRevenueResponse
{
    public List<MonthlyRevenue> BudgetedRevenue { get; set; } = [];
    public List<MonthlyRevenue> ActualRevenue { get; set; } = [];
}
