/*
 * Pairs month-by-month budgeted and actual revenue lists in one response.
 */
namespace MIS.Application.RevenueAndBudget.DTOs;

public class ActualBudgetedRevenueResponse
{
    public List<MonthlyRevenue> BudgetedRevenue { get; set; } = null!;
    public List<MonthlyRevenue> ActualRevenue { get; set; } = null!;
}
