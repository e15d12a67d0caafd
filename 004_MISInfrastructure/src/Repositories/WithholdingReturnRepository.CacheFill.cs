/*
 * Fills a local cache table of withholding returns in batches. SynchronizeTaxPayerInfoAsync takes
 * the highest cached Id, reads up to 2000 source records using it as LastId, and looks up archive
 * entries for their tax agent UTINs to get revenue office and LGA data. It then copies each record
 * into a WithholdingReturnCache and saves them all in one call. IsExisting checks the cache by Id,
 * and GetTaxPayerArchivesAsync builds a filtered archive projection.
 */
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MIS.Domain.Shared;

namespace MIS.Infrastructure.Repositories;

public partial class WithholdingReturnRepository : IWithholdingReturnRepository
{
    public async Task SynchronizeTaxPayerInfoAsync()
    {
        var val = this.cacheGKey;
        // When the cache is empty, lastCache is null and Convert.ToInt64 turns that null into 0,
        // so LastId is 0.
        var lastCache = _withholdingReturnCaches.Where(ac => ac.Id != null).OrderByDescending(ac => ac.Id).FirstOrDefault();

        // The 2000 cap is applied in memory, after the full result list has been read.
        var records = AllWithHoldinRecords(new WTHFilter { LastId = Convert.ToInt64(lastCache?.Id.Value) }).Result
            .Take(2000).ToList();

        // The set drops duplicate UTINs, so each agent is passed only once to the archive lookup.
        var agentUtins = records.Select(x => x.TaxAgentUtin).ToHashSet();
        var taxAgentInfos = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = agentUtins });

        // The map is keyed by archive Id. Archive entries with no office name are left out, and
        // the office name is trimmed. A repeated Id would make ToDictionary throw.
        var revenueOffices = taxAgentInfos.Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName))
            .ToDictionary(k => k.Id!.Value, v => new MyOffice
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName!.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName
            });

        // The inner ToList runs ApplyRevenueOffice once per record. The outer Select stays lazy
        // and is only enumerated inside AddRangeAsync.
        var records10 = records.Select(e => ApplyRevenueOffice(e, revenueOffices)).ToList().Select(e =>
            new WithholdingReturnCache
            {
                Id = new WithholdingReturnId(Convert.ToInt64(e.WithholdingReturnId)),
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                LgaId = e.LgaId,
                LgaName = e.LgaName,
                AgencyCode = e.AgencyCode,
                AgencyName = e.AgencyName,
                NameOfContractor = e.NameOfContractor,
                AddressOfBusinessOutfit = e.AddressOfBusinessOutfit,
                NatureOfContract = e.NatureOfContract,
                ContractSum = e.ContractSum,
                AmountWithHeld = e.AmountWithHeld,
                CreatedBy = e.CreatedBy,
                CreatedOn = e.CreatedOn,
                InstitutionId = e.InstitutionId,
                IsDeleted = e.IsDeleted,
                PeriodId = e.PeriodId,
                ReturnType = e.ReturnType,
                TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                TaxAgentUtin = e.TaxAgentUtin,
                TaxYear = e.TaxYear,
                MonthId = e.MonthId,
                MonthsMonthId = e.MonthsMonthId,
                TypeOfReturn = e.TypeOfReturn,
                WhtTransReferenceNumber = e.WhtTransReferenceNumber,
                ReturnFileName = e.ReturnFileName,
                ReturnFilePath = e.ReturnFilePath,
                ExpectedAmountWithHeld = e.ExpectedAmountWithHeld,
                AmountPaid = e.AmountPaid,
                AmountPaidOn = e.AmountPaidOn,
                WorkedOn = e.WorkedOn,
                PercentOfTaxWithHeld = e.PercentOfTaxWithHeld,
                FiscalPeriodId = e.FiscalPeriodId
            });
        try
        {
            // Any exception here is logged with its stack trace and not rethrown, so the caller
            // always sees the task complete normally.
            await AddRangeAsync(records10);
        }
        catch (Exception ex)
        {
            _logger.LogError(GetEventId(LogFunction.Save),
                "Unable To Save Tax Payer Registration Information Async To Local DB - > {Errors}",
                ex.StackTrace);
        }
    }

    public async Task<bool> IsExisting(long id)
    {
       // The raw id is wrapped in WithholdingReturnId so it compares against the typed key.
       return await _withholdingReturnCaches.AnyAsync(t => t.Id == new WithholdingReturnId(id));
    }

    private async Task<List<TaxPayerArchiveResult>> GetTaxPayerArchivesAsync(TaxPayerArchiveFilter filter)
    {
        // Only the Id and revenue office columns are projected, so callers get nothing else from
        // the archive.
        var query = (await _taxpayerPayerRegArchives.GetAllQAsync())
            .Select(t => new TaxPayerArchiveResult
            {
                Id = t.Id,
                RevenueOfficeId = t.RevenueOfficeId,
                RevenueOfficeName = t.RevenueOfficeName
            });

        if (filter.AgencyLocations != null && filter.AgencyLocations.Length != 0)
        {
            // Office Ids are matched by their string form. The filter assumes every
            // RevenueOfficeId has a value.
            query = query.Where(t => filter.AgencyLocations.Contains(t.RevenueOfficeId!.Value.ToString()));
        }

        if (!string.IsNullOrWhiteSpace(filter.AgentUtin))
        {
            // When both filters are set, they combine as AND.
            query = query.Where(t => t.Id == new UTIN(filter.AgentUtin));
        }

        return await query.ToListAsync();
    }
}
