using MIS.Domain.Budgets.MonthlyBudget;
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
        /// <summary>
        /// Injected tax office budget repository; no method here uses it.
        /// </summary>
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
            // Find takes the id object; may return a tracked instance without querying.
            return await _dbSet.FindAsync(id);
        }

        public async Task<IEnumerable<RevenueBudgetMonthly>> GetAllAsync()
        {
            return await _dbSet.ToListAsync();
        }
        /// <summary>
        /// Returns a composable query so filtering and paging run on the database.
        /// </summary>
        public async Task<IQueryable<RevenueBudgetMonthly>> GetAllQAsync()
        {
            return _dbSet.AsQueryable();
        }

        /// <summary>
        /// Runs the predicate on the database; it must be translatable to SQL.
        /// </summary>
        public Task<bool> AnyAsync(Expression<Func<RevenueBudgetMonthly, bool>> predicate)
        {
            return _dbSet.AnyAsync(predicate);
        }
        public async Task UpdateAsync(RevenueBudgetMonthly revenueBudgetMonthly)
        {
            // Update only sets entity state; the Task.Run adds no database work.
            await Task.Run(() => _dbSet.Update(revenueBudgetMonthly));
        }

        public async Task DeleteAsync(MonthlyBudgetId id)
        {
            // Missing ids are ignored, so deleting twice does no harm.
            var revenueBudgetMonthly = await _dbSet.FindAsync(id);
            if (revenueBudgetMonthly != null)
            {
                _dbSet.Remove(revenueBudgetMonthly);
            }
        }
    }
}
