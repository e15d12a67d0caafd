/*
 * Reads taxpayers from the EF Core context without change tracking, adding lookup by reference
 * number and a full listing to the generic repository base.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;
internal class TaxpayerRepository(ApplicationDbContext dbContext) : Repository<Taxpayer, TaxPayerReferenceNumber>(dbContext), ITaxpayerRepository
{
    private readonly DbSet<Taxpayer> _taxpayers = dbContext.Set<Taxpayer>();

    /// <summary>
    /// An unknown id returns a new default Taxpayer instead of null, so callers cannot detect
    /// absence with a null check.
    /// </summary>
    public async Task<Taxpayer> GetByIdAsync(TaxPayerReferenceNumber id, CancellationToken cancellationToken) =>
        await _taxpayers.AsNoTracking().SingleOrDefaultAsync(t => t.Id == id, cancellationToken) ?? new();

    public async Task<IEnumerable<Taxpayer>> GetAllAsync(CancellationToken cancellationToken) =>
        await _taxpayers.AsNoTracking().ToListAsync(cancellationToken);
}
