/*
 * Reads Telephone entities, keyed by TaxPayerReferenceNumber, from the EF Core context through a
 * DbSet cached in the constructor. Both queries are untracked, so the returned objects are
 * detached and edits to them are not saved by the context.
 */
using MIS.Domain.PayerRegistration.Telephone;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories
{
    internal class TelephoneRepository : Repository<Telephone, TaxPayerReferenceNumber>, ITelephoneRepository
    {
        private readonly DbSet<Telephone> _telephones;

        public TelephoneRepository(ApplicationDbContext dbContext) : base(dbContext)
        {
            _telephones = DbContext.Set<Telephone>();
        }

        public async Task<Telephone?> GetByIdAsync(TaxPayerReferenceNumber id, CancellationToken cancellationToken)
        {
            // Returns null when no row has this id and throws if more than one does.
            return await _telephones
                .AsNoTracking()
                .SingleOrDefaultAsync(t => t.Id == id, cancellationToken);
        }

        public async Task<IEnumerable<Telephone>> GetAllAsync(CancellationToken cancellationToken)
        {
            return await _telephones
                .AsNoTracking()
                .ToListAsync(cancellationToken);
        }
    }
}
