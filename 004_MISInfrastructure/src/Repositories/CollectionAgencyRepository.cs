/*
 * Reads collection agencies from the collection-provider context. GetAllAsync and the filter
 * method return unexecuted queries. GetByCodeAsync runs a lookup by code.
 */
using MIS.Domain.Agency;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using Dapper;
using Microsoft.EntityFrameworkCore;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class CollectionAgencyRepository : ICollectionAgencyRepository
{
    /// <summary>
    /// Every query in this class starts from this set.
    /// </summary>
    private readonly DbSet<CollectionAgency> _collectionAgencyReports;

    public CollectionAgencyRepository(CollectionProviderDbContext dbContext)
    {
        _collectionAgencyReports = dbContext.Set<CollectionAgency>();
    }

    public async Task<IQueryable<CollectionAgency>> GetAllAsync()
    {
      // Nothing is awaited; the query runs only when the caller enumerates it.
      return   _collectionAgencyReports.AsQueryable();
    }


    /// <summary>
    /// Yields null when no agency has that code.
    /// </summary>
    public  async Task<CollectionAgency> GetByCodeAsync(AgencyCode agencyCode) =>
        await _collectionAgencyReports.FirstOrDefaultAsync(x => x.AgencyCode == agencyCode.Value);

    /// <summary>
    /// Returns an unexecuted query; no codes means every agency.
    /// </summary>
    public Task<IQueryable<CollectionAgency>> GetFilterableAllQAsync(CollectionAgencyFilter filter) =>
        Task.FromResult(_collectionAgencyReports.Where(x =>
            filter.AgencyCodes == null || filter.AgencyCodes.Length == 0 || filter.AgencyCodes.Contains(x.AgencyCode)));

   
}
