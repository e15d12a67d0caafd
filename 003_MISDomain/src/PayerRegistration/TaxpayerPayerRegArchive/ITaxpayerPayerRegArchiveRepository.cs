using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System.Linq.Expressions;

namespace MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;

/// <summary>
/// Archive records are keyed by UTIN. Counts are split into all records, agent payers and tax
/// agents.
/// </summary>
public interface ITaxpayerPayerRegArchiveRepository
{
    Task<TaxpayerPayerRegArchive> AddAsync(TaxpayerPayerRegArchive entity);
    Task<bool> AnyAsync(Expression<Func<TaxpayerPayerRegArchive, bool>> predicate);
    Task<TaxpayerPayerRegArchive> GetByIdAsync(UTIN id);
    Task<IEnumerable<TaxpayerPayerRegArchive>> GetAllAsync();
    Task<IQueryable<TaxpayerPayerRegArchive>> GetAllQAsync();
    Task UpdateAsync(TaxpayerPayerRegArchive entity);
    Task DeleteAsync(UTIN id);
    /// <summary>
    /// Takes no filter or key.
    /// </summary>
    Task DeleteAllAsync();
    Task AddRangeAsync(IEnumerable<TaxpayerPayerRegArchive> entities);
    Task DeleteRangeAsync(IEnumerable<TaxpayerPayerRegArchive> entities);
    Task<int> CountAsync();
    Task<int> CountAgentPayerAsync();
    Task<int> CountTaxAgentAsync();
    /// <summary>
    /// otherPropsNeeded defaults to false when omitted. The result is a deferred query.
    /// </summary>
    Task<IQueryable<TaxPayerArchiveResult>> GetFilteredTaxPayerArchivesAsync(TaxPayerArchiveFilter filter, bool otherPropsNeeded = false);
    /// <summary>
    /// Returns a materialized List, unlike the IQueryable variants beside it.
    /// </summary>
    Task<List<TaxPayerArchiveResult>> GetRelevantTaxPayersArchivesAsync(TaxPayerArchiveFilter filter);
    Task<IQueryable<TaxpayerPayerRegArchive>> GetFilteredTaxPayerArchivesFullAsync(TaxPayerArchiveFilter filter);
    /// <summary>
    /// Individual taxpayers of the registration provider created after the newest archived "Ind" row.
    /// </summary>
    Task<List<TaxpayerPayerRegDTO>> GetRelevantTaxPayersAsync();
    /// <summary>
    /// Tax agents of the registration provider created after the newest archived "org" row.
    /// </summary>
    Task<List<TaxpayerPayerRegDTO>> GetRelevantTaxAgentsAsync();
    /// <summary>
    /// Dated registrations of the given store ("Archive") within the locations.
    /// </summary>
    Task<IEnumerable<TaxpayerPayerDetail>> GetAllTaxpayerPayerDetails(string[] agencyLocations, string source);
    /// <summary>
    /// The archives matching the filter, office names included, as a materialized list.
    /// </summary>
    Task<List<TaxPayerArchiveResult>> GetAll(TaxPayerArchiveFilter filter);
}
