/*
 * Shared base for repositories over ApplicationDbContext; it holds the context that subclasses use
 * and offers lookup by id and staging an add.
 */
using MIS.Domain.Abstractions;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories;

internal abstract class Repository<TEntity, TEntityId> where TEntity : Entity<TEntityId>
{
    protected readonly ApplicationDbContext DbContext;
    protected Repository(ApplicationDbContext dbContext) => DbContext = dbContext;

    /// <summary>
    /// Ids are compared with Equals; null is returned when no row matches.
    /// </summary>
    public Task<TEntity> GetByIdAsync(TEntityId id, CancellationToken cancellationToken = default) =>
        DbContext.Set<TEntity>().FirstOrDefaultAsync(x => x.Id.Equals(id), cancellationToken);

    public virtual void Add(TEntity entity) => DbContext.Add(entity);
}
