/*
 * Stores and queries monthly revenue budgets and builds per-month and per-agency revenue views.
 * These views take revenue names from the yearly RevenueBudget rows of the same context. Lookups
 * by id use Find, deletes of unknown ids are ignored, and list queries come back as IQueryable for
 * callers to filter further.
 */
using MIS.Domain.Budgets.MonthlyBudget;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace MIS.Infrastructure.Repositories
{
    /// <summary>
    /// Works on DratetraBudgetDbContext rather than ApplicationDbContext, so its changes need that
    /// context saved.
    /// </summary>
    internal class RevenueBudgetMonthlyRepository : IRevenueBudgetMonthlyRepository
    {
        private readonly DbSet<RevenueBudgetMonthly> _dbSet;
        private readonly DratetraBudgetDbContext _dbContext;
        private readonly IRevenueBudgetTaxOfficeMonthlyRepository _revTaxOfficeBudgetRepo;
        public RevenueBudgetMonthlyRepository(DratetraBudgetDbContext dbContext, IRevenueBudgetTaxOfficeMonthlyRepository revTaxOfficeBudgetRepo)
        {
            _dbContext = dbContext;
            _dbSet = _dbContext.Set<RevenueBudgetMonthly>();
            _revTaxOfficeBudgetRepo = revTaxOfficeBudgetRepo;
        }

        public async Task<RevenueBudgetMonthly> AddAsync(RevenueBudgetMonthly revenueBudgetMonthly)
        {
            await _dbSet.AddAsync(revenueBudgetMonthly);
            return revenueBudgetMonthly;
        }

        public async Task<RevenueBudgetMonthly> GetByIdAsync(MonthlyBudgetId id)
        {
            // Find returns an instance already tracked by the context before querying the
            // database.
            return await _dbSet.FindAsync(id);
        }

        public async Task<IEnumerable<RevenueBudgetMonthly>> GetAllAsync()
        {
            return await _dbSet.ToListAsync();
        }
        public async Task<IQueryable<RevenueBudgetMonthly>> GetAllQAsync()
        {
            // Returns the set itself as an unexecuted query.
            return _dbSet.AsQueryable();
        }

        public Task<bool> AnyAsync(Expression<Func<RevenueBudgetMonthly, bool>> predicate)
        {
            // The predicate is translated and evaluated by the database, returning true on the
            // first match.
            return _dbSet.AnyAsync(predicate);
        }
        public async Task UpdateAsync(RevenueBudgetMonthly revenueBudgetMonthly)
        {
            await Task.Run(() => _dbSet.Update(revenueBudgetMonthly));
        }

        public async Task DeleteAsync(MonthlyBudgetId id)
        {
            var revenueBudgetMonthly = await _dbSet.FindAsync(id);
            if (revenueBudgetMonthly != null)
            {
                _dbSet.Remove(revenueBudgetMonthly);
            }
        }

        /// <summary>
        /// The months of one revenue code's budget in a fiscal year; the revenue name comes from the
        /// yearly budget of the same agency, revenue code and year.
        /// </summary>
        public Task<IQueryable<MonthlyRevenueBudgetByRevenueDto>> GetFilterableMonthlyRevenueDetails(int fiscalYear, string revenueCode)
        {
            // Monthly rows keep FiscalYear as text while yearly rows keep it as int, so the year
            // is compared as a string here and as fiscalYear in the join.
            var year = fiscalYear.ToString();
            // The group join with DefaultIfEmpty acts as a left join. A month with no matching
            // yearly row is still returned, named by its revenue code, and a missing actual amount
            // reads as 0.
            var query = from m in _dbSet
                        where m.FiscalYear == year && m.RevenueCode == revenueCode
                        join b in _dbContext.Set<RevenueBudget>()
                            on new { m.AgencyCode, m.RevenueCode, FiscalYear = fiscalYear } equals new { b.AgencyCode, b.RevenueCode, b.FiscalYear } into yearly
                        from b in yearly.DefaultIfEmpty()
                        orderby m.Month
                        select new MonthlyRevenueBudgetByRevenueDto
                        {
                            RevenueCode = m.RevenueCode,
                            RevenueName = b != null ? b.RevenueName : m.RevenueCode,
                            Month = m.Month,
                            ProjectedRevenue = m.ProjectedRevenue,
                            ActualRevenue = m.ActualRevenue ?? 0
                        };
            // Nothing runs yet; the query executes when the caller enumerates it.
            return Task.FromResult(query);
        }

        /// <summary>
        /// One agency's monthly budgets of a fiscal year, summed per revenue code.
        /// </summary>
        public async Task<IQueryable<RevenueBudgetsDto>> GetFilterableMonthlyAgencyRevenueDetails(int fiscalYear, string agencyCode)
        {
            var year = fiscalYear.ToString();
            // Sums are computed in the database. For example, three months projecting 100, 200 and
            // 300 give Projected 600, with null actuals counted as 0.
            var totals = await _dbSet
                .Where(m => m.FiscalYear == year && m.AgencyCode == agencyCode)
                .GroupBy(m => m.RevenueCode)
                .Select(g => new { RevenueCode = g.Key, Projected = g.Sum(x => x.ProjectedRevenue), Actual = g.Sum(x => x.ActualRevenue ?? 0) })
                .ToListAsync();
            // Names are loaded in a second query and matched in memory. A code with no yearly row
            // keeps its code as its name, and where several rows share a code the first one found
            // wins.
            var names = await _dbContext.Set<RevenueBudget>()
                .Where(b => b.FiscalYear == fiscalYear && b.AgencyCode == agencyCode)
                .Select(b => new { b.RevenueCode, b.RevenueName })
                .ToListAsync();
            // The result wraps an in-memory list, so further filtering on it runs in memory, not
            // in the database.
            return totals.Select(t => new RevenueBudgetsDto
            {
                AgencyCode = agencyCode,
                RevenueCode = t.RevenueCode,
                RevenueName = names.FirstOrDefault(n => n.RevenueCode == t.RevenueCode)?.RevenueName ?? t.RevenueCode,
                ProjectedRevenue = t.Projected,
                ActualRevenue = t.Actual
            }).AsQueryable();
        }
    }
}
