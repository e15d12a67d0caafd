namespace MIS.Application.RevenueAndBudget.DTOs;

public class RevenueTrendData
{
    /// <summary>
    /// Labels, BudgetedRevenue and ActualRevenue are read by index, so one label pairs with the
    /// amounts at that position.
    /// </summary>
    public string[] Labels { get; set; } = null!;
    public decimal[] BudgetedRevenue { get; set; } = null!; // Array of Budgeted Revenue
    public decimal[] ActualRevenue { get; set; } = null!; // Array of Actual Revenue
}
