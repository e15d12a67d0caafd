using MIS.Domain.Budgets.TaxOffice.DTO;

namespace MIS.Domain.Budgets.TaxOffice;

/// <summary>
/// Monthly revenue budgets per revenue (tax) office (Budget.Revenue_Budgets_Tax_Office_Monthly).
/// </summary>
public interface IRevenueBudgetTaxOfficeMonthlyRepository
{
    Task<IQueryable<RevenueBudgetTaxOfficeMonthly>> GetFiltrableAllQAsync(BudgetFilter budgetFilter);

    /// <summary>
    /// Writes the office rows of one agency, revenue code and fiscal year from its monthly budgets.
    /// </summary>
    Task SetupRevenueOfficeBudget(string agencyCode, string revenueCode, string year);
}
