/*
 * Reads tax agents from the application DbContext without change tracking, so the returned
 * entities are not tracked by the context. Both reads run asynchronously and pass the cancellation
 * token to EF Core.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.PayerRegistration.TaxAgent;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class TaxAgentRepository : Repository<TaxAgent, TaxAgentReferenceNumber>, ITaxAgentRepository
{
    private readonly DbSet<TaxAgent> _taxAgents;

    public TaxAgentRepository(ApplicationDbContext dbContext)
        : base(dbContext)
    {
        _taxAgents = DbContext.Set<TaxAgent>();
    }

    public async Task<TaxAgent> GetByIdAsync(TaxAgentReferenceNumber id, CancellationToken cancellationToken)
        => await _taxAgents.AsNoTracking().SingleOrDefaultAsync(t => t.Id == id, cancellationToken) ?? new();

    public async Task<IEnumerable<TaxAgent>> GetAllAsync(CancellationToken cancellationToken)
        => await _taxAgents.AsNoTracking().ToListAsync(cancellationToken);
}
