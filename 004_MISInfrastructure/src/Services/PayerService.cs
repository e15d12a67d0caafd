/*
 * Copies taxpayer and tax agent registration records into a local archive table and builds
 * dashboard figures from that archive. The two save methods first make sure the
 * `Registration.Taxpayer` and `Registration.TaxAgent` tables have auto-number columns. They then
 * load rows from the repository, keep only one payer type, map each row to a
 * `TaxpayerPayerRegArchive`, add them through the repository and commit through the unit of work.
 * Each reporting method builds a `TaxPayerArchiveFilter` from dates and agency locations, loads
 * rows with `GetFilteredTaxPayerArchivesFullAsync`, and counts or groups them in LINQ. Payer types
 * are matched by the exact strings "Ind" and "org".
 */
using System.Collections.Generic;
using Dapper;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.Telephone;
using MIS.Domain.PayerRegistration.TaxAgent;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Domain.PayerRegistration.PayerType;
using MIS.Domain.PayerRegistration.IndividualContact;
using MIS.Domain.PayerRegistration.OrganizationalContact;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.LGA;
using MIS.Infrastructure.Clock;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Application.DTOs;
using MIS.Application.Abstractions.Caching;
using System.Data.Common;
using MIS.Application.Abstractions.Data;
using MIS.Domain.Collections.Collection;
using MIS.Application.Taxreturns;
using MIS.Infrastructure.Contexts;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MIS.Domain.Shared;
using MIS.Domain.Abstractions;
using Microsoft.Extensions.Options;
using MIS.Infrastructure.Helpers;

namespace MIS.Infrastructure.Services;

public partial class PayerService(
    ISqlConnectionFactory sqlConnectionFactory,
    ITaxReturnService taxReturnService,
    ICollectionReportRepository collectionService,
    IConfiguration configuration,
    ApplicationDbContext appDbContext,
    RegistrationProviderDbContext registrationProviderDbContext,
    ITaxpayerPayerRegArchiveRepository taxpayerPayerRegArchiveRepository,
    IUnitOfWork unitOfWork,
    ILogger<PayerService> logger,
    IOptions<AppSettings> appSettings,
    ICacheService cacheService) : IPayerService
{
    private readonly ICacheService _cacheService = cacheService;
    private readonly ApplicationDbContext _appDbContext = appDbContext;
    /// <summary>
    /// The archive set comes from `ApplicationDbContext`. Every other set below comes from
    /// `RegistrationProviderDbContext`, so archive writes and registration reads go through
    /// different contexts.
    /// </summary>
    private readonly DbSet<TaxpayerPayerRegArchive> _taxpayerPayerRegArchive = appDbContext.Set<TaxpayerPayerRegArchive>();
    private readonly RegistrationProviderDbContext _registrationProviderDbContext = registrationProviderDbContext;
    private readonly DbSet<Taxpayer> _taxpayers = registrationProviderDbContext.Set<Taxpayer>();
    private readonly DbSet<PayerRegType> _payerRegTypes = registrationProviderDbContext.Set<PayerRegType>();
    private readonly DbSet<TaxAgent> _taxAgents = registrationProviderDbContext.Set<TaxAgent>();
    private readonly DbSet<IndividualContact> _individualContacts = registrationProviderDbContext.Set<IndividualContact>();
    private readonly DbSet<OrganizationalContact> _organizationalContacts = registrationProviderDbContext.Set<OrganizationalContact>();
    private readonly DbSet<Address> _addresses = registrationProviderDbContext.Set<Address>();
    private readonly DbSet<Telephone> _telephones = registrationProviderDbContext.Set<Telephone>();
    private readonly DbSet<LGA> _lGAs = registrationProviderDbContext.Set<LGA>();
    private readonly DbSet<RevenueOffice> _revenueOffices = registrationProviderDbContext.Set<RevenueOffice>();
    private readonly ICollectionReportRepository _collectionService = collectionService;
    private readonly ITaxpayerPayerRegArchiveRepository _taxpayerPayerRegArchiveRepository = taxpayerPayerRegArchiveRepository;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly ILogger<PayerService> _logger = logger;
    private readonly IOptions<AppSettings> _appSettings = appSettings;
    private readonly ISqlConnectionFactory _sqlConnectionFactory = sqlConnectionFactory;
    private readonly IConfiguration _configuration = configuration;
    private readonly ITaxReturnService _taxReturnService = taxReturnService;

    /// <summary>
    /// Per-instance state that `GetTaxpayerData` and `GetTaxAgentData` both overwrite. After either
    /// call it holds only the most recently loaded list.
    /// </summary>
    private List<TaxpayerPayerRegDTO> taxpayerPayerRegDtos = [];

    private EventId GetEventId(LogFunction logFunction)
    {
        // The event's numeric id is the enum member's integer value, and its name is the member's
        // name.
        return new EventId((int)logFunction, logFunction.ToString());
    }

    public async Task CreateAutoColumnsExistsAsync()
    {
        // Runs against the "RegistrationProvider" connection string. `await using` disposes the
        // connection when the method ends.
        await using var connection = _sqlConnectionFactory.GetDbConnection(_configuration.GetConnectionString("RegistrationProvider"));

        // The `IF NOT EXISTS` guard on `INFORMATION_SCHEMA.COLUMNS` makes this repeatable: once
        // the column exists, later runs do nothing. When SQL Server adds an `IDENTITY(1,1)`
        // column, it numbers existing rows as well.
        var alterStatementForTaxPayer = $@"
            IF NOT EXISTS (
    SELECT 1
    FROM INFORMATION_SCHEMA.COLUMNS
    WHERE TABLE_SCHEMA = 'Registration'
      AND TABLE_NAME = 'Taxpayer'
      AND COLUMN_NAME = '__TaxpayerAutoID'
)
BEGIN
    ALTER TABLE [Registration].[Taxpayer]
    ADD [__TaxpayerAutoID] INT IDENTITY(1,1) NOT NULL;
END


";

        var alterStatementForTaxAgent = $@"
            
 IF NOT EXISTS (
    SELECT 1
    FROM INFORMATION_SCHEMA.COLUMNS
    WHERE TABLE_SCHEMA = 'Registration'
      AND TABLE_NAME = 'TaxAgent'
      AND COLUMN_NAME = '__TaxAgentAutoID'
)
BEGIN
    ALTER TABLE [Registration].[TaxAgent]
    ADD [__TaxAgentAutoID] INT IDENTITY(1,1) NOT NULL;
END


";

        // Opens the connection only when it is closed, so a connection the factory hands back
        // already open is used as is.
        if (connection.State == System.Data.ConnectionState.Closed) await connection.OpenAsync();

        // The taxpayer table is altered first, then the tax agent table. If the first statement
        // fails, the exception propagates and the second never runs.
        await connection.ExecuteAsync(alterStatementForTaxPayer).ConfigureAwait(false);
        await connection.ExecuteAsync(alterStatementForTaxAgent).ConfigureAwait(false);
    }

    public async Task<Dictionary<string, PayerRegType>> LoadRegTypesIntoDictionaryAsync()
    {
        // The cache key is the literal text "_payerRegTypes" produced by `nameof`.
        string cacheKey = nameof(_payerRegTypes);

        // On a cache miss the factory loads every `PayerRegType` row. The entry's lifetime is
        // whatever `TimeUtils.MinutesToMidnightUtc()` returns at the time of the call.
        var regTypesFromDb = await _cacheService.GetAsync(
            cacheKey,
            async (key) => await _payerRegTypes.ToListAsync(),
            TimeUtils.MinutesToMidnightUtc()
        );

        // Keys on `Id.Value`. `ToDictionary` throws if two reg types share an Id, and the `!` does
        // not prevent a failure when an Id is null.
        var regTypes = regTypesFromDb.ToDictionary(regType => regType.Id!.Value);
        return regTypes;
    }

    public async Task<SummaryDTO> GetSummaryAsync(DateTime? startDate, DateTime? endDate, string[] agencyLocations)
    {
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };
        // The date and location filtering is done by the repository. Each `Count` below evaluates
        // the returned sequence separately.
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        var totalTaxPayerArchives = taxPayerArchives.Count();
        // Only rows whose `IsActive` equals true are counted as active.
        var activeTaxPayerArchives = taxPayerArchives.Count(t => t.IsActive == true);
        // Rows whose `PayerType` is neither "Ind" nor "org" are counted in the total but in
        // neither of these two figures.
        var individualPayers = taxPayerArchives.Count(t => t.PayerType == "Ind");
        var agents = taxPayerArchives.Count(t => t.PayerType == "org");
        // "New" means created within one month before the current UTC time, independent of the
        // start and end dates passed in. For example, on 2024-05-20 the cut-off is 2024-04-20.
        var newRegs = taxPayerArchives.Count(t => t.DateCreated >= DateTime.UtcNow.AddMonths(-1));
        var result = new SummaryDTO()
        {
            TotalIndividalRegisteredPayers = individualPayers,
            TotalAgentRegisteredPayers = agents,
            TotalRegisteredPayers = totalTaxPayerArchives,
            ActivePayers = activeTaxPayerArchives,
            NewRegistrations = newRegs
        };
        return await Task.FromResult(result);
    }

    public async Task<List<LgaSummaryDTO>> GetLgaSummariesAsync(DateTime? startDate, DateTime? endDate, string[] agencyLocations)
    {
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        // Groups by `LgaId`, so all rows with a null `LgaId` form one group. `LgaName` is taken
        // from the first row of each group.
        var result = taxPayerArchives.GroupBy(t => t.LgaId)
            .Select(g => new LgaSummaryDTO
            {
                LgaId = g.Key,
                LgaName = g.Select(t => t.LgaName).FirstOrDefault(),
                TotalPayers = g.Count(),
                TotalAgentRegisteredPayers = g.Count(t => t.PayerType == "org"),
                TotalIndividalRegisteredPayers = g.Count(t => t.PayerType == "Ind"),
                TotalNewRegisteredPayers = g.Count(t => t.DateCreated >= DateTime.UtcNow.AddMonths(-1)),
                TotalActivePayers = g.Count(t => t.IsActive == true)
            }).ToList();

        return result;
    }

    public async Task<PayerTypeDistributionDTO> GetPayerTypeDistributionAsync(DateTime? startDate, DateTime? endDate, string[] agencyLocations)
    {
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        var individualPayers = taxPayerArchives.Count(t => t.PayerType == "Ind");
        var agents = taxPayerArchives.Count(t => t.PayerType == "org");
        // Counts cover every filtered row across all LGAs, so the LGA fields are set to empty
        // strings.
        var result = new PayerTypeDistributionDTO()
        {
            Individuals = individualPayers,
            Organizations = agents,
            LgaId = string.Empty,
            LgaName = string.Empty
        };

        return result;
    }

    public async Task<PayerLocationDistributionDTO> GetPayerLocationDistributionAsync(DateTime? startDate, DateTime? endDate, string[] agencyLocations)
    {
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        
        // Builds one entry per LGA, taking the revenue office id and name from the first row of
        // each group.
        var resultList = taxPayerArchives.GroupBy(t => t.LgaId)
            .Select(g => new PayerLocationDistributionDTO
            {
                LgaId = g.Key,
                LgaName = g.Select(t => t.LgaName).FirstOrDefault(),
                TotalPayers = g.Count(t => t.LgaId == g.Key),
                RevenueOfficeId = g.Select(t => t.RevenueOfficeId).FirstOrDefault(),
                RevenueOfficeName = g.Select(t => t.RevenueOfficeName).FirstOrDefault()
            }).ToList();

        // Only the first LGA entry is returned. When the filter matches no rows, a new default DTO
        // is returned.
        var result = resultList.FirstOrDefault() ?? new PayerLocationDistributionDTO();
        return result;

    }

    public async Task<RegistrationHistoryDTO> GetRegistrationHistoryAsync(DateTime? startDate, DateTime? endDate, string[] agencyLocations)
    {
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        // The start and end dates are applied again here as inclusive bounds on `DateCreated`, on
        // top of whatever the repository already filtered.
        var query = taxPayerArchives.AsNoTracking();
        if (startDate != null)
            query = query.Where(t => t.DateCreated >= startDate.Value);
        if (endDate != null)
            query = query.Where(t => t.DateCreated <= endDate.Value);
        // Drops rows with no `DateCreated` or the default date, then counts per calendar month
        // keyed by the first of that month. For example, rows on 2024-03-05 and 2024-03-20 give
        // key 2024-03-01 with a count of 2.
        var registrationDict = query
                    .Where(t => ((DateTime?)t.DateCreated).HasValue && t.DateCreated.Value != default)
                    .GroupBy(t => new { t.DateCreated!.Value.Year, t.DateCreated!.Value.Month })
                    .Select(g => new
                    {
                        g.Key.Year,
                        g.Key.Month,
                        Count = g.Count()
                    })
                    .AsEnumerable()
                    .ToDictionary(g => new DateTime(g.Year, g.Month, 1), g => g.Count);

        // Keys are rewritten as "yyyy-MM" text, e.g. "2024-03" → 2. Months with no registrations
        // do not appear.
        return new RegistrationHistoryDTO
        {
            Payers = registrationDict
                .OrderBy(kvp => kvp.Key)
                .Select(kvp => new KeyValuePair<string, int>(kvp.Key.ToString("yyyy-MM"), kvp.Value))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
        };
    }

    public async Task<List<PayerDetailDTO>> GetPayerDetailsByLgaAsync(string lgaId, DateTime? startDate, DateTime? endDate, string[] agencyLocations)
    {
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        // Rows with a null `LgaId` are compared as 0. `Convert.ToInt32` turns a null `lgaId` into
        // 0 and throws `FormatException` on non-numeric text, so a `lgaId` of "0" or null selects
        // the rows that have no LGA.
        return taxPayerArchives
            .Where(t => (t.LgaId ?? 0) == Convert.ToInt32(lgaId))
            .Select(t => new PayerDetailDTO()
            {
                PayerId = t.Id!.Value,
                Name = t.PayerName,
                Address = t.Address,
                Email = t.Email,
                TelephoneNumber = t.TelephoneNumber
            }).ToList();
    }

    private async Task<List<TaxpayerPayerRegDTO>> GetTaxpayerData()
    {
        // Stores the repository result in the shared field and returns that same list.
        return taxpayerPayerRegDtos =  await _taxpayerPayerRegArchiveRepository.GetRelevantTaxPayersAsync();
    }

    private async Task<List<TaxpayerPayerRegDTO>> GetTaxAgentData()
    {
        return taxpayerPayerRegDtos = await _taxpayerPayerRegArchiveRepository.GetRelevantTaxAgentsAsync();
    }

    public async Task SaveTaxPayerRegsAsync(CancellationToken cancellationToken)
    {
        await CreateAutoColumnsExistsAsync();
        // The `ToList` materializes the "Ind" rows, but the following `Select` is lazy: archive
        // entities are only created when `AddRangeAsync` enumerates them.
        var multiTaxOffice = (await Task.Run(() => GetTaxpayerData()))
            .Where(x => x.PayerType == "Ind")
            .ToList()
            .Select(e => new TaxpayerPayerRegArchive
            {
                Id = new UTIN(e.UTIN),
                Address = e.Address,
                PayerType = e.PayerType,
                CACNumber = e.CACNumber,
                DateCreated = e.DateCreated,
                Email = e.Email,
                IsActive = e.IsActive,
                JTBTin = e.JTBTin,
                LgaId = e.LgaId,
                LgaName = e.LgaName,
                MerchantCode = e.MerchantCode,
                PayerName = e.PayerName,
                RegTypeCode = e.RegTypeCode,
                RegType = e.RegType,
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                StaffNumber = e.StaffNumber,
                TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                TelephoneNumber = e.TelephoneNumber,
                __TaxpayerAutoID = e.__TaxpayerAutoID
            });

        // Entities are only handed to the repository by `AddRangeAsync`; nothing is written until
        // the unit of work saves.
        try
        {
            await AddRangeAsync(multiTaxOffice);
            await _unitOfWork.SaveChangesAsync();
        }
        catch (Exception ex)
        {
            // The error is logged with its stack trace and not rethrown, so the caller's task
            // still completes normally after a failed save.
            _logger.LogError(GetEventId(LogFunction.Collection),
                    "Unable To Save Individual Tax Payer Registration Information Async To Local DB - > {Errors}", ex.StackTrace);
        }
    }

    public async Task SaveTaxAgentRegsAsync(CancellationToken cancellationToken)
    {
        await CreateAutoColumnsExistsAsync();
        // Same flow as the taxpayer save, but keeps only "org" rows from the tax agent query.
        var taxAgents = (await Task.Run(() => GetTaxAgentData()))
            .Where(x => x.PayerType == "org")
            .ToList()
            .Select(e => new TaxpayerPayerRegArchive
            {
                Id = new UTIN(e.UTIN),
                Address = e.Address,
                PayerType = e.PayerType,
                CACNumber = e.CACNumber,
                DateCreated = e.DateCreated,
                Email = e.Email,
                IsActive = e.IsActive,
                JTBTin = e.JTBTin,
                LgaId = e.LgaId,
                LgaName = e.LgaName,
                MerchantCode = e.MerchantCode,
                PayerName = e.PayerName,
                RegTypeCode = e.RegTypeCode,
                RegType = e.RegType,
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                StaffNumber = e.StaffNumber,
                TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                TelephoneNumber = e.TelephoneNumber,
                __TaxAgentAutoID = e.__TaxAgentAutoID
            });
        try
        {
            await AddRangeAsync(taxAgents);
            await _unitOfWork.SaveChangesAsync();
        }
        catch (Exception ex)
        {
            // As with the taxpayer save, the failure is logged and swallowed rather than
            // propagated.
            _logger.LogError(GetEventId(LogFunction.Collection),
                    "Unable To Save Tax Agent Registration Information Async To Local DB - > {Errors}", ex.StackTrace);
        }
    }

    public async Task DownloadUnavailableTaxpayerData(HashSet<string> uTins)
    {
        if (uTins.Count == 0) return;

        return;
    }

    public async Task DownloadUnavailableTaxAgentData(HashSet<string> taxAgentUtins)
    {
        if (taxAgentUtins.Count == 0) return;

        return;
    }

    private async Task DeleteRecordAsync(IEnumerable<TaxpayerPayerRegArchive> newData)
    {
        foreach (var taxpayer in newData)
        {
            // Issues one repository delete per record, in the order the sequence yields them.
            await _taxpayerPayerRegArchiveRepository.DeleteAsync(taxpayer.Id);
        }
    }

    private async Task AddRangeAsync(IEnumerable<TaxpayerPayerRegArchive> newData)
    {
        // Adds only to the repository. Persisting requires a later
        // `_unitOfWork.SaveChangesAsync()`, as the save methods do.
        await _taxpayerPayerRegArchiveRepository.AddRangeAsync(newData);
    }

    public async Task<IQueryable<TaxPayerArchiveResult>> GetFilteredTaxPayerArchivesAsync(TaxPayerArchiveFilter filter, bool otherPropsNeeded = false)
    {
        // Passes straight through to the repository; `otherPropsNeeded` is forwarded unchanged.
        return await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesAsync(filter, otherPropsNeeded);
    }

    public async Task<List<TaxPayerArchiveResult>> GetRelevantTaxPayersArchivesAsync(TaxPayerArchiveFilter filter)
    {
        return await _taxpayerPayerRegArchiveRepository.GetRelevantTaxPayersArchivesAsync(filter);
    }

    public async Task<PayerRegistrationTrendDTO> PayerRegistrationTrend(int year, string[] agencyLocations)
    {
        // The filter covers January 1 through December 31 at midnight of the given year.
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = new DateTime(year, 1, 1),
            EndDate = new DateTime(year, 12, 31)
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        // The year check is reapplied in memory, and rows without a `DateCreated` are dropped
        // before grouping.
        var query = taxPayerArchives.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year == year).AsNoTracking();
        var registrationDict = query
                    .GroupBy(t => new { t.DateCreated.Value.Year, t.DateCreated.Value.Month })
                    .Select(g => new
                    {
                        g.Key.Year,
                        g.Key.Month,
                        Count = g.Count()
                    })
                    .AsEnumerable()
                    .ToDictionary(g => new DateTime(g.Year, g.Month, 1), g => g.Count);

        // Unlike the date-range overload, months with no registrations are absent here rather than
        // listed as zero.
        return new PayerRegistrationTrendDTO
        {
            LgaId = string.Empty,
            LgaName = string.Empty,
            MonthlyRegistrationTrend = registrationDict
                .OrderBy(kvp => kvp.Key)
                .Select(kvp => new KeyValuePair<string, int>(kvp.Key.ToString("yyyy-MM"), kvp.Value))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
        };
    }

    public async Task<PayerRegistrationTrendDTO> PayerRegistrationTrend(DateTime dateFrom, DateTime dateTo, string[] agencyLocations)
    {
        // The repository filter is widened to the first of dateFrom's month and the first of the
        // month after dateTo. The exact
        // dateFrom/dateTo bounds are then applied in memory below, so the day-level cut is done
        // here rather than by the repository.
        var filter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations,
            StartDate = new DateTime(dateFrom.Year, dateFrom.Month, 1),
            EndDate = new DateTime(dateTo.Year, dateTo.Month, 1).AddMonths(1)
        };
        var taxPayerArchives = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);
        // Both bounds are inclusive and compared with their time of day, so a row at 2024-03-10
        // 15:00 is excluded when `dateTo` is 2024-03-10 00:00.
        var query = taxPayerArchives.Where(t =>
            t.DateCreated >= dateFrom
            && t.DateCreated <= dateTo).AsNoTracking();

        var registrationDict = query
                    .GroupBy(t => new { t.DateCreated.Value.Year, t.DateCreated.Value.Month })
                    .Select(g => new
                    {
                        g.Key.Year,
                        g.Key.Month,
                        Count = g.Count()
                    })
                    .AsEnumerable()
                    .ToDictionary(g => new DateTime(g.Year, g.Month, 1), g => g.Count);

        // Fills in every month of the range so months with no registrations still appear.
        var allMonths = GetMonthsInRange(dateFrom, dateTo);

        // Each month with no entry in `registrationDict` gets 0. For example, if only February has
        // 4 registrations, the range Jan 15–Mar 10 2024 yields "2024-01" 0, "2024-02" 4, "2024-03"
        // 0.
        var completeReportingDict = allMonths.ToDictionary(
                m => new DateTime(m.Item1, m.Item2, 1),
                m => registrationDict.TryGetValue(new DateTime(m.Item1, m.Item2, 1), out var value) ? value : 0
            );

        return new PayerRegistrationTrendDTO
        {
            LgaId = string.Empty,
            LgaName = string.Empty,
            MonthlyRegistrationTrend = completeReportingDict
                .OrderBy(kvp => kvp.Key)
                .Select(kvp => new KeyValuePair<string, int>(kvp.Key.ToString("yyyy-MM"), kvp.Value))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
        };
    }

    /// <summary>
    /// Steps one calendar month at a time from the first day of dateFrom's month and emits a
    /// (year, month) pair for every step that is still on or before dateTo. For example, 2024-01-15
    /// to 2024-03-10 yields (2024,1), (2024,2), (2024,3). If dateTo falls in an earlier month than
    /// dateFrom, the list is empty.
    /// </summary>
    private List<(int, int)> GetMonthsInRange(DateTime dateFrom, DateTime dateTo)
    {
        var months = new List<(int, int)>();
        // The loop compares each month's first day, not its last, with `dateTo`. A `dateTo` of
        // 2024-03-01 00:00 therefore still includes March.
        for (var date = new DateTime(dateFrom.Year, dateFrom.Month, 1); date <= dateTo; date = date.AddMonths(1))
        {
            months.Add((date.Year, date.Month));
        }
        return months;
    }
}
