namespace MIS.Application.RevenueAndBudget.DTOs;

/// <summary>
/// How much revenue came in for a period, how it was remitted, and what is still outstanding against the budget.
/// </summary>
public class RevenueRemittanceSummary
{
    public decimal RevenueGenerated { get; set; }
    public decimal Outstanding { get; set; }
    public decimal RevenueRemittedByCollectionAgent { get; set; }
    public decimal RevenueRemittedByIGR { get; set; }
    public decimal RevenueRemittanceRejected { get; set; }
    public decimal PendingRemittances { get; set; }
}

/// <summary>
/// Agencies and taxpayers that paid in a period, and the staff using the program.
/// </summary>
public class TotalAccessedTaxpayersDto
{
    public int Agencies { get; set; }
    public int Staffs { get; set; }
    public int Taxpayers { get; set; }
}
