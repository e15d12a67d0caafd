/*
 * Builds an unexecuted query over revenue budget rows, narrowed by the merchant code from app
 * settings and by each optional criterion in the budget filter. A null or blank criterion leaves
 * that filter open, and the caller gets the query back to compose or run later.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Helpers;
using Microsoft.Extensions.Options;

namespace MIS.Infrastructure.Repositories
{
    public class RevenueBudgetRepository(DratetraBudgetDbContext context, IOptions<AppSettings> appSettings) : IRevenueBudgetRepository
    {
        private readonly DbSet<RevenueBudget> _dbSet = context.Set<RevenueBudget>();

        public async Task<IQueryable<RevenueBudget>> GetFiltrableAllQAsync(BudgetFilter budgetFilter)
        {
            // A blank merchant code in settings turns off merchant scoping, so rows of every
            // merchant match.
            var merchantCode = appSettings.Value.MerchantCode;

            // The Where clauses combine with AND. For example, FromYear 2020 with ToYear 2022
            // keeps fiscal years 2020 to 2022 inclusive. A null or empty code array adds no
            // restriction.
            var query = _dbSet.AsQueryable()
                .Where(x=> string.IsNullOrWhiteSpace(merchantCode) || x.MerchantCode == merchantCode)
                .Where(x => string.IsNullOrWhiteSpace(budgetFilter.RevenueCode) || x.RevenueCode == budgetFilter.RevenueCode)

                .Where(
                    x => budgetFilter.AgencyCodes == null ||
                    budgetFilter.AgencyCodes.Length == 0 ||
                    budgetFilter.AgencyCodes.Contains(x.AgencyCode)
                )

                .Where(
                    x => budgetFilter.AgencyLocations == null ||
                    budgetFilter.AgencyLocations.Length == 0 ||
                    budgetFilter.AgencyLocations.Contains(x.RevenueCode)
                )

            .Where(x => budgetFilter.FiscalYear == null || x.FiscalYear == budgetFilter.FiscalYear.Value)
            .Where(x => budgetFilter.FromYear == null || x.FiscalYear >= budgetFilter.FromYear.Value)
            .Where(x => budgetFilter.ToYear == null || x.FiscalYear <= budgetFilter.ToYear.Value);


            // No database call happens here; rows load only when the caller enumerates the query.
            return await Task.FromResult(query);
        }

    

    }
}
