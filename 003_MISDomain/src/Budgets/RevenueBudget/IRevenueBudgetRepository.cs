using MIS.Domain.Budgets.TaxOffice.DTO;

namespace MIS.Domain.Budgets.RevenueBudget;

/// <summary>
/// Yearly revenue budgets (Budget.Revenue_Budgets).
/// </summary>
public interface IRevenueBudgetRepository
{
    Task<IQueryable<RevenueBudget>> GetFiltrableAllQAsync(BudgetFilter budgetFilter);
}
