/*
 * Reads and stages changes to tax office entities through one EF Core DbSet taken from the shared
 * context. Add, update and delete only change the context's tracking and none of these methods
 * saves, so changes reach the database only when the context is saved.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.PayerRegistration.TaxOffice;
using MIS.Infrastructure.Contexts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{

    internal class TaxOfficeRepository : Repository<TaxOffice, TaxOfficeId>, ITaxOfficeRepository
    {


        private readonly DbSet<TaxOffice> _dbSet;

        public TaxOfficeRepository(ApplicationDbContext dbContext) : base(dbContext)
        {
            _dbSet = DbContext.Set<TaxOffice>();
        }


        public async Task<TaxOffice> AddAsync(TaxOffice taxOffice)
        {
            await _dbSet.AddAsync(taxOffice);
            return taxOffice;
        }

        public async Task<TaxOffice> GetByIdAsync(TaxOfficeId id)
        {
            // FindAsync returns an already tracked entity without querying, otherwise it looks the
            // key up in the database, giving null when absent.
            return await _dbSet.FindAsync(id);
        }

        public async Task<IEnumerable<TaxOffice>> GetAllAsync()
        {
            return await _dbSet.ToListAsync();
        }

        public async Task<IQueryable<TaxOffice>> GetAllQAsync()
        {
            // The query is not run here; callers compose and execute it.
            return _dbSet.AsQueryable();
        }

        public Task<bool> AnyAsync(Expression<Func<TaxOffice, bool>> predicate)
        {
            return _dbSet.AnyAsync(predicate);
        }

        public async Task UpdateAsync(TaxOffice taxOffice)
        {
            await Task.Run(() => _dbSet.Update(taxOffice));
        }

        public async Task DeleteAsync(TaxOfficeId id)
        {
            var item = await _dbSet.FindAsync(id);
            // An unknown id is a no-op rather than an error.
            if (item is not null)
                _dbSet.Remove(item);
        }
    }
}
