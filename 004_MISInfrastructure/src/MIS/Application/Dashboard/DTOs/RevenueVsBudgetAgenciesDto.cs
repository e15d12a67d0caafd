/*
 * Compares an agency's actual revenue with its budget; Performance is actual as a percentage of
 * budget.
 */
namespace MIS.Application.Dashboard.DTOs
{
    public class RevenueVsBudgetAgenciesDto
    {
        public required string Agency { get; set; }
        public decimal Revenue { get; set; }
        public decimal Budget { get; set; }
        public decimal Performance { get; set; }
    }
}
