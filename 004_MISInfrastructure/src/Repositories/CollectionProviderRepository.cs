/*
 * Loads and stages changes to collection providers, keyed by ColProviderCode, through the
 * CollectionProvider set of CollectionProviderDbContext. Reads go to the database, while writes
 * only mark entities in the context's change tracker. Nothing here saves, so added, updated or
 * removed providers stay pending until the context is saved.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;

namespace MIS.Infrastructure.Repositories
{
    internal class CollectionProviderRepository :  ICollectionProviderRepository
    {
        private readonly DbSet<CollectionProvider> _collectionProviders;

        public CollectionProviderRepository(CollectionProviderDbContext dbContext)
        {
            
            _collectionProviders = dbContext.Set<CollectionProvider>();
        }

        public async Task<CollectionProvider?> GetByIdAsync(ColProviderCode id, CancellationToken cancellationToken)
        {

            // Gives null for an unknown code and throws if two providers share one.
            var result = await _collectionProviders.SingleOrDefaultAsync(p =>p.Id == id, cancellationToken);

            return result;
        }

        public async Task<IQueryable<CollectionProvider>> GetAllAsync(CancellationToken cancellationToken)
        {

            return _collectionProviders.AsQueryable();
        }

        public async Task AddAsync(CollectionProvider collectionProvider, CancellationToken cancellationToken)
        {

            await _collectionProviders.AddAsync(collectionProvider, cancellationToken);
        }

        public async Task UpdateAsync(CollectionProvider collectionProvider, CancellationToken cancellationToken)
        {

            // Update attaches the provider and marks every property modified, so on save all
            // columns are written, not only the changed ones.
            _collectionProviders.Update(collectionProvider);

        }
        public async Task DeleteAsync(ColProviderCode id, CancellationToken cancellationToken)
        {

            // Removal needs the tracked entity, so it is loaded first with one query; a missing
            // provider is skipped without error.
            var entity = await GetByIdAsync(id, cancellationToken);

            if (entity is not null)
            {

                _collectionProviders.Remove(entity);
            }
        }

       
    }
}
