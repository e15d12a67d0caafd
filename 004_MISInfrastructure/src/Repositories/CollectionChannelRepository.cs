/*
 * Gives the domain layer access to stored collection channels, keyed by ChannelCode, through the
 * CollectionChannel set of CollectionProviderDbContext. Lookups query the database. Add, update
 * and delete only change the context's change tracker. None of these methods calls SaveChanges, so
 * their changes reach the database only when the context is saved.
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
     internal class CollectionChannelRepository : ICollectionChannelRepository
    {

        private readonly DbSet<CollectionChannel> _collectionChannels;

        public CollectionChannelRepository(CollectionProviderDbContext dbContext)
        {

            _collectionChannels = dbContext.Set<CollectionChannel>();
        }

        public async Task<CollectionChannel?> GetByIdAsync(ChannelCode id, CancellationToken cancellationToken)
        {

            // SingleOrDefaultAsync returns null when no channel has this code and throws if more
            // than one does.
            var result = await _collectionChannels.SingleOrDefaultAsync(c =>c.Id == id, cancellationToken);

            return result;
        }

        public async Task<IQueryable<CollectionChannel>> GetAllAsync(CancellationToken cancellationToken)
        {

            // The query is not run here, so filters the caller adds become part of the SQL when it
            // is enumerated.
            return _collectionChannels.AsQueryable();
        }

        public async Task AddAsync(CollectionChannel collectionChannel, CancellationToken cancellationToken)
        {

            await _collectionChannels.AddAsync(collectionChannel, cancellationToken);
        }

        public async Task UpdateAsync(CollectionChannel collectionChannel, CancellationToken cancellationToken)
        {

            _collectionChannels.Update(collectionChannel);
        }

        public async Task DeleteAsync(ChannelCode id, CancellationToken cancellationToken)
        {

            // An unknown code is ignored, so a second delete of the same channel does nothing.
            var entity = await GetByIdAsync(id, cancellationToken);

            if (entity is not null)
            {

                _collectionChannels.Remove(entity);
            }
        }


    }
}
