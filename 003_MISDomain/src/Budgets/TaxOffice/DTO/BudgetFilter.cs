/*
 * Optional criteria for budget queries: a single fiscal year or a year range, a month, agency
 * locations, a revenue office, agency codes to include or exclude, and a revenue code.
 */
namespace MIS.Domain.Budgets.TaxOffice.DTO
{
    public class BudgetFilter
    {
        public int? FiscalYear { get; set; }
        public int? FromYear { get; set; }
        public int? ToYear { get; set; }
        public string? Month { get; set; }
        public string[] AgencyLocations { get; set; }
        public string? RevenueOfficeCode { get; set; }
        public string[]? AgencyCodes { get; set; }
        public string[]? NotAgencyCodes { get; set; }
        public string? RevenueCode { get; set; }
    }
}
