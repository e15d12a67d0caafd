/*
 * Holds the totals of a revenue summary, along with two values derived from them.
 */
namespace MIS.Application.MDAAnalytics.DTOs;

public class RevenuePerformanceSummaryDto
{
    public int TotalTaxPayers { get; set; }
    public int AssessmentsCompleted { get; set; }
    public decimal TotalCollections { get; set; }
    public decimal TotalBudgets { get; set; }
    /// <summary>
    /// Collections of 80 against budgets of 100 give 80; zero budgets give 0 instead of dividing by
    /// zero.
    /// </summary>
    public decimal OverallPerformance => TotalBudgets != 0
        ? (TotalCollections / TotalBudgets) * 100
        : 0;

    public decimal TotalAssessment { get; set; }
    public decimal TotalCollected { get; set; }
    /// <summary>
    /// A positive result means collections fell short of budget, and a negative one means they
    /// exceeded it.
    /// </summary>
    public decimal Variance => TotalBudgets - TotalCollections;

}
