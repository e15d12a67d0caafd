/*
 * Reads withholding tax return records for the current user from a stored procedure, either
 * through the cache service as in-memory DTO lists or through a cache table in the application
 * database that is bulk-filled when it is empty. Both read paths first scope a
 * TaxPayerArchiveFilter from the user context. Users who can read all records are narrowed to
 * their revenue office code. Other users are narrowed to the payer TINs the archive repository
 * returns for them. Date, agent, return type and location filters are then applied, and the filter
 * objects passed in are changed in place along the way. Separate methods run the master-record
 * load procedure, cache the procedure's rows under a fixed key, and check whether a single return
 * exists.
 */
using Microsoft.EntityFrameworkCore;

using Microsoft.Extensions.Logging;


using Microsoft.Extensions.Options;

using Microsoft.Data.SqlClient;

using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Caching;


using MIS.Domain.CacheDBStrategy.WithholdingReturn;


using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;


using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Helpers;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


using System.Linq.Expressions;

using MIS.Domain.WithholdingReturn;

using MIS.Domain.Abstractions;
using System.Data;
using StoredProcedureEFCore;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository : IWithholdingReturnRepository
    {
        /// <summary>
        /// Context used to run the stored procedures and to hold the WithholdingReturn entity set.
        /// </summary>
        private readonly SelfServiceProviderDbContext _dbContext;

        /// <summary>
        /// Entity set taken from _dbContext; DoesRecordExistAsync queries it by key.
        /// </summary>
        private readonly DbSet<Domain.WithholdingReturn.WithholdingReturn> _withHoldingReturns;

        /// <summary>
        /// Resolves which payers a restricted user may see; its PayerTIN values become the agent
        /// TIN filter.
        /// </summary>
        private readonly ITaxpayerPayerRegArchiveRepository _taxpayerPayerRegArchives;

        private readonly ICacheService _cacheService;

        private readonly IUserContext _userContext;

        private readonly IUnitOfWork _unitOfWork;

        
        /// <summary>
        /// Cache table set taken from the ApplicationDbContext, a different context from
        /// _dbContext, so its queries run against that context's connection.
        /// </summary>
        private readonly DbSet<WithholdingReturnCache> _withholdingReturnCaches;
        private readonly ILogger<WithholdingReturnRepository> _logger;
        private readonly IOptions<AppSettings> _appSettings;
        /// <summary>
        /// Parsed once in the constructor from HeadquaterId; stays 0 when the setting is not an
        /// integer.
        /// </summary>
        private int headquarterRevenuneOfficeId;
        private string headquaterName = "";

        /// <summary>
        /// Fixed key under which CacheWithHoldinRecordsAsync stores the full DTO list, shared by
        /// every user.
        /// </summary>
        private string cacheGKey = "_WithHoldinRecords_Cache_";

        /// <summary>
        /// All dependencies come from the container; the two entity sets are resolved from their
        /// contexts here so later methods can compose queries on them directly.
        /// </summary>
        public WithholdingReturnRepository(
            IOptions<AppSettings> appSettings,
            IUnitOfWork unitOfWork,
            ILogger<WithholdingReturnRepository> logger,
            ApplicationDbContext applicationDbContext,
            SelfServiceProviderDbContext dbContext,
            ITaxpayerPayerRegArchiveRepository taxpayerPayerRegArchives,
            ICacheService cacheService,
            IUserContext userContext)
        {
            _dbContext = dbContext;
            _taxpayerPayerRegArchives = taxpayerPayerRegArchives;
            _withHoldingReturns = _dbContext.Set<Domain.WithholdingReturn.WithholdingReturn>();
            _cacheService = cacheService;
            _userContext = userContext;
            _withholdingReturnCaches = applicationDbContext.Set<WithholdingReturnCache>();
            _logger = logger;
            _unitOfWork = unitOfWork;
            _appSettings = appSettings;
            // For example, a setting of "12" gives 12, while "HQ", an empty value or null gives 0.
            headquarterRevenuneOfficeId = int.TryParse(_appSettings.Value.HeadquaterId, out int hqId) ? hqId : 0;
            headquaterName = _appSettings.Value.HeadquaterName;

        }


        /// <summary>
        /// Filters an in-memory list, with every filter that is set combined as AND. Revenue office
        /// filtering is done by string comparison against AgencyLocations. A set RevenueOfficeId is
        /// appended to any locations already there instead of replacing them, so locations ["3"]
        /// plus office 7 give ["3","7"], and rows from either office pass.
        /// </summary>
        private IEnumerable<WithholdingReturnDto> FilterCacheResult(IEnumerable<WithholdingReturnDto> withholdingReturnDtos, WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            IEnumerable<WithholdingReturnDto> data = withholdingReturnDtos;
            if (filter.StartDate.HasValue)
            {
                data = data.Where(x => x.CreatedOn >= filter.StartDate.Value);
            }

            if (filter.EndDate.HasValue)
            {
                data = data.Where(x => x.CreatedOn <= filter.EndDate.Value);
            }

            if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            {
                data = data.Where(x => (x.TaxAgentUtin == filter.TaxAgentUtin));
            }

            if (!string.IsNullOrWhiteSpace(filter.WTHTaxType))
            {
                data = data.Where(x => (x.TypeOfReturn == filter.WTHTaxType));
            }


            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations ??= new List<string>().ToArray();
                // This writes back into the caller's filter. When the caller already appended the
                // same office, the value appears twice, which leaves Contains unaffected.
                taxPayerArchiveFilter.AgencyLocations = taxPayerArchiveFilter.AgencyLocations.Append($"{taxPayerArchiveFilter.RevenueOfficeId.Value}").ToArray();
            }
            if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                // The int office id is formatted as a string so it can be matched against the
                // string location list. Office 7 matches only the entry "7".
                data = data.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains($"{t.RevenueOfficeId}"));
            }
            if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                // AgentUtins is filled only for restricted users. It holds the payer TINs resolved
                // from the archive repository.
                data = data.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.TaxAgentUtin));
               
            }
            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {               
                data = data.Where(t => t.TaxAgentUtin == taxPayerArchiveFilter.AgentUtin);
            }

            // Materializing here fixes the result. The deferred Where lambdas read the filter
            // objects at enumeration time and would otherwise see any later change to them.
            return data.ToList();

        }

        /// <summary>
        /// Same filters as FilterCacheResult, but run as a database query against the cache table.
        /// Here a set RevenueOfficeId replaces AgencyLocations rather than adding to it: locations
        /// ["3"] plus office 7 become ["7"], so only office 7 rows return.
        /// </summary>
        private async Task<IEnumerable<WithholdingReturnCache>> FilterTableCacheResult(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            var data = _withholdingReturnCaches.AsQueryable();
            if (filter.StartDate.HasValue)
            {
                data = data.Where(x => x.CreatedOn >= filter.StartDate.Value);
            }

            if (filter.EndDate.HasValue)
            {
                data = data.Where(x => x.CreatedOn <= filter.EndDate.Value);
            }

            if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            {
                data = data.Where(x => (x.TaxAgentUtin == filter.TaxAgentUtin));
            }

            if (!string.IsNullOrWhiteSpace(filter.WTHTaxType))
            {
                data = data.Where(x => (x.TypeOfReturn == filter.WTHTaxType));
            }


            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = new[] { $"{taxPayerArchiveFilter.RevenueOfficeId.Value}" };
            }
            if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                // RevenueOfficeId.ToString() and Contains are inside the expression tree, so EF
                // Core must translate them to SQL; the location array is sent as query values.
                data = data.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }
            if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                data = data.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.TaxAgentUtin));

            }

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {               
                data = data.Where(t => t.TaxAgentUtin == taxPayerArchiveFilter.AgentUtin);
            }

            // The query runs only here, with one round trip to the application database.
            return await data.ToListAsync();
        }

        /// <summary>
        /// Builds, but does not run, a query over the cache table with the same filters and
        /// replacement rule for RevenueOfficeId as FilterTableCacheResult. Each enumeration by the
        /// caller sends a new SQL query, and that query reads the filter values captured in the
        /// lambdas at that moment.
        /// </summary>
        public IQueryable<WithholdingReturnDto> WithholdingsLocal(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            var data = _withholdingReturnCaches.AsQueryable();
            if (filter.StartDate.HasValue)
            {
                data = data.Where(x => x.CreatedOn >= filter.StartDate.Value);
            }

            if (filter.EndDate.HasValue)
            {
                data = data.Where(x => x.CreatedOn <= filter.EndDate.Value);
            }

            if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            {
                data = data.Where(x => (x.TaxAgentUtin == filter.TaxAgentUtin));
            }

            if (!string.IsNullOrWhiteSpace(filter.WTHTaxType))
            {
                data = data.Where(x => (x.TypeOfReturn == filter.WTHTaxType));
            }


            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = new[] { $"{taxPayerArchiveFilter.RevenueOfficeId.Value}" };
            }
            if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                data = data.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }
            if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                data = data.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.TaxAgentUtin));

            }

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {               
                data = data.Where(t => t.TaxAgentUtin == taxPayerArchiveFilter.AgentUtin);
            }

            // The projection is part of the query, so only the listed columns are selected.
            // w.Id.Value unwraps the typed key into the DTO's plain id. AsQueryable on an
            // IQueryable just returns it.
            return  data.Select(w => new WithholdingReturnDto() {
                AgencyCode = w.AgencyCode,
                AgencyName = w.AgencyName,
                WithholdingReturnId = w.Id.Value,
                RevenueOfficeId = w.RevenueOfficeId,
                NameOfContractor = w.NameOfContractor,
                AddressOfBusinessOutfit = w.AddressOfBusinessOutfit,
                NatureOfContract = w.NatureOfContract,
                ContractSum = w.ContractSum,
                AmountWithHeld = w.AmountWithHeld,
                CreatedBy = w.CreatedBy,
                CreatedOn = w.CreatedOn,
                InstitutionId = w.InstitutionId,
                IsDeleted = w.IsDeleted,
                PeriodId = w.PeriodId,
                ReturnType = w.ReturnType,
                TaxAgentReferenceNumber = w.TaxAgentReferenceNumber,
                TaxAgentUtin = w.TaxAgentUtin,
                TaxYear = w.TaxYear,
                MonthId = w.MonthId,
                MonthsMonthId = w.MonthsMonthId,
                TypeOfReturn = w.TypeOfReturn,

                WhtTransReferenceNumber = w.WhtTransReferenceNumber,
                
                ReturnFileName = w.ReturnFileName,
                
                ReturnFilePath = w.ReturnFilePath,
                ExpectedAmountWithHeld = w.ExpectedAmountWithHeld,
                AmountPaid = w.AmountPaid,
                AmountPaidOn = w.AmountPaidOn,
                WorkedOn = w.WorkedOn

            }).AsQueryable();
        }

        /// <summary>
        /// Pairs the enum's numeric value with its name so log entries can be grouped by either.
        /// </summary>
        private EventId GetEventId(LogFunction logFunction) => new EventId((int)logFunction, logFunction.ToString());


        #region Others

        /// <summary>
        /// Runs the stored procedure that writes the master records, passing the configured
        /// application database name as its only parameter, then logs completion. Any SQL error
        /// propagates to the caller.
        /// </summary>
        public async Task SaveWithHoldinRecordsAsync(CancellationToken cancellationToken)
        {
            await _dbContext.Database.ExecuteSqlRawAsync("EXEC SaveWithholdingTaxMasterRecords @applicationDb",
                                                 new SqlParameter("@applicationDb", _appSettings.Value.ApplicationDb));

            _logger.LogInformation(GetEventId(LogFunction.CosolidateTCC), "Withholding Tax Return master record were completely uploaded");
        }

        /// <summary>
        /// The long is wrapped in WithholdingReturnsId so the comparison matches the entity's typed
        /// key. AnyAsync turns it into an existence query instead of loading the row.
        /// </summary>
        public async Task<bool> DoesRecordExistAsync(long id)
        {
            return await _withHoldingReturns.Where(w => w.Id == new WithholdingReturnsId(id)).AnyAsync();
        }

        /// <summary>
        /// Stages the rows on the cache table set, then commits them through the unit of work in
        /// one save.
        /// </summary>
        private async Task AddRangeAsync(IEnumerable<WithholdingReturnCache> newData)
        {
            await _withholdingReturnCaches.AddRangeAsync(newData);
            await _unitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Stores the stored procedure's full result under cacheGKey, with an expiry in minutes
        /// from CacheExpirationLongInMinute. The factory passed to SetAsync produces the value by
        /// running the procedure through ExcuteCacheReaderFromDb. No user scoping or filtering
        /// happens here, so the cached list holds every row the procedure returns.
        /// </summary>
        public async Task CacheWithHoldinRecordsAsync(CancellationToken cancellationToken)
        {

            int cacheExpirationInMin = _appSettings.Value.CacheExpirationLongInMinute;
            var key = cacheGKey;
            await _cacheService.SetAsync(key, async key =>
            {
                 return await _cacheService.ExcuteCacheReaderFromDb<List<WithholdingReturnDto>>(async () => {

                    // The using disposes the procedure command once the rows have been read inside
                    // this lambda.
                    using var store = _dbContext.LoadStoredProc("spGetWithholdingTaxMasterRecordsForCache")
                        .WithSqlParam("@ApplicationDb", _appSettings.Value.ApplicationDb);
                     // Each column is read by name with GetColumnOrDefault, so a missing or null
                     // column yields the type's default. The agent TIN comes from the column
                     // spelled TaxAgentUTIN.
                     var item = await store.ExecuteStoredProc(o => new WithholdingReturnDto()
                     {
                         AgencyCode = o.GetColumnOrDefault<string>("AgencyCode"),
                         AgencyName = o.GetColumnOrDefault<string>("AgencyName"),
                         RevenueOfficeId = o.GetColumnOrDefault<int>("RevenueOfficeId"),
                         WithholdingReturnId = o.GetColumnOrDefault<long>("Id"),
                         NameOfContractor = o.GetColumnOrDefault<string>("NameOfContractor"),
                         AddressOfBusinessOutfit = o.GetColumnOrDefault<string>("AddressOfBusinessOutfit"),
                         NatureOfContract = o.GetColumnOrDefault<string>("NatureOfContract"),

                         ContractSum = o.GetColumnOrDefault<decimal>("ContractSum"),
                         AmountWithHeld = o.GetColumnOrDefault<decimal>("AmountWithHeld"),
                         ExpectedAmountWithHeld = o.GetColumnOrDefault<decimal>("ExpectedAmountWithHeld"),

                         CreatedBy = o.GetColumnOrDefault<string>("CreatedBy"),
                         CreatedOn = o.GetColumnOrDefault<DateTime?>("CreatedOn"),
                         InstitutionId = o.GetColumnOrDefault<int?>("InstitutionId"),
                         IsDeleted = o.GetColumnOrDefault<bool>("IsDeleted"),
                         PeriodId = o.GetColumnOrDefault<int?>("PeriodId"),
                         ReturnType = o.GetColumnOrDefault<int>("ReturnType"),
                         TaxAgentReferenceNumber = o.GetColumnOrDefault<string>("TaxAgentReferenceNumber"),
                         TaxAgentUtin = o.GetColumnOrDefault<string>("TaxAgentUTIN"),
                         TaxYear = o.GetColumnOrDefault<int>("TaxYear"),
                         MonthId = o.GetColumnOrDefault<int>("MonthId"),
                         MonthsMonthId = o.GetColumnOrDefault<int?>("MonthsMonthId"),
                         TypeOfReturn = o.GetColumnOrDefault<string>("TypeOfReturn"),
                         WhtTransReferenceNumber = o.GetColumnOrDefault<string>("WhtTransReferenceNumber"),                                                 
                         ReturnFileName = o.GetColumnOrDefault<string>("ReturnFileName"),                         
                         ReturnFilePath = o.GetColumnOrDefault<string>("ReturnFilePath"),
                         AmountPaid = o.GetColumnOrDefault<decimal>("AmountPaid"),
                         AmountPaidOn = o.GetColumnOrDefault<DateTime?>("AmountPaidOn"),
                         WorkedOn = o.GetColumnOrDefault<bool?>("WorkedOn"),

                     });
                    
                    // A null reader result becomes an empty list, so the cache stores a list and
                    // not null.
                    return item?.ToList() ?? new List<WithholdingReturnDto>();
                });            
            }, cacheExpirationInMin, default);
        }

        /// <summary>
        /// Builds the user-scoped filter, loads all rows from the procedure through
        /// ExcuteCacheReaderFromDb, and filters them in memory with FilterCacheResult. A restricted
        /// user with no archive taxpayers gets an empty list. A failure while loading or filtering
        /// gives null.
        /// </summary>
        private async Task<List<WithholdingReturnDto>> AllWithHoldinRecords(
            WTHFilter filter
            , TaxPayerArchiveFilter taxPayerArchiveFilter)
        {            
            
            // Initialize runs before any filter value is read, since the filter lambdas use
            // StartDate, EndDate and the other fields.
            filter.Initialize();
            List<WithholdingReturnDto> items = null;
            

            if (_userContext.CanReadAllRecord())
            {
                if (!string.IsNullOrWhiteSpace(_userContext.RevenueOfficialCode))
                {
                    // int.Parse throws FormatException for a non-numeric code. This sits outside
                    // the try block, so that exception reaches the caller and is not logged here.
                    taxPayerArchiveFilter.RevenueOfficeId = int.Parse(_userContext.RevenueOfficialCode);
                }
            }

            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                // FilterCacheResult appends the same office again later. The duplicate entry
                // leaves the Contains check unchanged.
                taxPayerArchiveFilter.AgencyLocations = (taxPayerArchiveFilter.AgencyLocations ?? new List<string>().ToArray()).Append($"{taxPayerArchiveFilter.RevenueOfficeId.Value}").ToArray();
            }


            // For users without read-all rights, the archive lookup runs with the scope built so
            // far plus the user's own TIN, and its payer TINs become the only scope. AgentUtin,
            // RevenueOfficeId and AgencyLocations are cleared so they do not narrow the TIN set
            // further.
            if (!_userContext.CanReadAllRecord())
            {
                if (!string.IsNullOrWhiteSpace(_userContext.Utin))
                {
                    taxPayerArchiveFilter.AgentUtin = _userContext.Utin;
                }
                var archiveTaxpayers = await _taxpayerPayerRegArchives.GetAll(taxPayerArchiveFilter);

                if (archiveTaxpayers != null && archiveTaxpayers.Any())
                {
                    var list = archiveTaxpayers.Select(x => x.PayerTIN).ToHashSet();
                    taxPayerArchiveFilter.AgentUtins = list;
                    taxPayerArchiveFilter.AgentUtin = null;
                    taxPayerArchiveFilter.RevenueOfficeId = null;
                    taxPayerArchiveFilter.AgencyLocations = null;
                }
                else
                {
                    // A restricted user with no archive payers sees nothing, rather than falling
                    // through to an unscoped read.
                    return new List<WithholdingReturnDto>();
                }

            }


            // Any error from the procedure or the filtering is logged, and null is returned
            // instead of an exception, so callers must tell null apart from an empty list.
            try
            {               
                var result = await _cacheService.ExcuteCacheReaderFromDb<List<WithholdingReturnDto>>(async () => {

                    using var store = _dbContext.LoadStoredProc("spGetWithholdingTaxMasterRecordsForCache")
                        .WithSqlParam("@ApplicationDb", _appSettings.Value.ApplicationDb);
                        var item = await store.ExecuteStoredProc(o => new WithholdingReturnDto()
                         {
                             AgencyCode = o.GetColumnOrDefault<string>("AgencyCode"),
                             AgencyName = o.GetColumnOrDefault<string>("AgencyName"),
                             RevenueOfficeId = o.GetColumnOrDefault<int>("RevenueOfficeId"),
                             WithholdingReturnId = o.GetColumnOrDefault<long>("Id"),
                             NameOfContractor = o.GetColumnOrDefault<string>("NameOfContractor"),
                             AddressOfBusinessOutfit = o.GetColumnOrDefault<string>("AddressOfBusinessOutfit"),
                             NatureOfContract = o.GetColumnOrDefault<string>("NatureOfContract"),
                             ContractSum = o.GetColumnOrDefault<decimal>("ContractSum"),
                             AmountWithHeld = o.GetColumnOrDefault<decimal>("AmountWithHeld"),
                             ExpectedAmountWithHeld = o.GetColumnOrDefault<decimal>("ExpectedAmountWithHeld"),
                             CreatedBy = o.GetColumnOrDefault<string>("CreatedBy"),
                             CreatedOn = o.GetColumnOrDefault<DateTime?>("CreatedOn"),
                             InstitutionId = o.GetColumnOrDefault<int?>("InstitutionId"),
                             IsDeleted = o.GetColumnOrDefault<bool>("IsDeleted"),
                             PeriodId = o.GetColumnOrDefault<int?>("PeriodId"),
                             ReturnType = o.GetColumnOrDefault<int>("ReturnType"),
                             TaxAgentReferenceNumber = o.GetColumnOrDefault<string>("TaxAgentReferenceNumber"),
                             TaxAgentUtin = o.GetColumnOrDefault<string>("TaxAgentUTIN"),
                             TaxYear = o.GetColumnOrDefault<int>("TaxYear"),
                             MonthId = o.GetColumnOrDefault<int>("MonthId"),
                             MonthsMonthId = o.GetColumnOrDefault<int?>("MonthsMonthId"),
                             TypeOfReturn = o.GetColumnOrDefault<string>("TypeOfReturn"),
                             WhtTransReferenceNumber = o.GetColumnOrDefault<string>("WhtTransReferenceNumber"),                                                 
                             ReturnFileName = o.GetColumnOrDefault<string>("ReturnFileName"),
                             
                             ReturnFilePath = o.GetColumnOrDefault<string>("ReturnFilePath"),
                             AmountPaid = o.GetColumnOrDefault<decimal>("AmountPaid"),
                             AmountPaidOn = o.GetColumnOrDefault<DateTime?>("AmountPaidOn"),
                             WorkedOn = o.GetColumnOrDefault<bool?>("WorkedOn"),
                            
                        });
                    
                    return item?.ToList() ?? new List<WithholdingReturnDto>();
                });              

                // FilterCacheResult already returns a list; ToList makes a further copy.
                items = FilterCacheResult(result, filter, taxPayerArchiveFilter).ToList();
            }
            catch (Exception ex)
            {
                items = null;
                _logger.LogError(GetEventId(LogFunction.CosolidateTCC), ex, $"An error {ex.Message}, occured when gettting all withholding tax return records form local cache");
            }

            return items;
        }


        /// <summary>
        /// Same scoping as the private overload, but it starts from a fresh TaxPayerArchiveFilter
        /// and reads the cache table, returning a deferred query. A restricted user with no archive
        /// payers gets null here, not an empty result.
        /// </summary>
        public async Task<IQueryable<WithholdingReturnDto>> AllWithHoldinRecords(WTHFilter filter)
        {

            filter.Initialize();
            IQueryable<WithholdingReturnDto> items = null;
            var taxPayerArchiveFilter = new TaxPayerArchiveFilter();


            if (_userContext.CanReadAllRecord())
            {
                if (!string.IsNullOrWhiteSpace(_userContext.RevenueOfficialCode))
                {
                    // As in the private overload, a non-numeric official code makes int.Parse
                    // throw outside the try block.
                    taxPayerArchiveFilter.RevenueOfficeId = int.Parse(_userContext.RevenueOfficialCode);
                }
            }

            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = (taxPayerArchiveFilter.AgencyLocations ?? new List<string>().ToArray()).Append($"{taxPayerArchiveFilter.RevenueOfficeId.Value}").ToArray();
            }


            if (!_userContext.CanReadAllRecord())
            {
                if (!string.IsNullOrWhiteSpace(_userContext.Utin))
                {
                    taxPayerArchiveFilter.AgentUtin = _userContext.Utin;
                }
                // The archive lookup gets the fresh filter, which is scoped only by the user's TIN
                // when one is present.
                var archiveTaxpayers = await _taxpayerPayerRegArchives.GetAll(taxPayerArchiveFilter);

                if (archiveTaxpayers != null && archiveTaxpayers.Any())
                {
                    var list = archiveTaxpayers.Select(x => x.PayerTIN).ToHashSet();
                    taxPayerArchiveFilter.AgentUtins = list;
                    taxPayerArchiveFilter.AgentUtin = null;
                    taxPayerArchiveFilter.RevenueOfficeId = null;
                    taxPayerArchiveFilter.AgencyLocations = null;
                }
                else
                {
                    // Null here means the user has no permitted payers; it is returned before the
                    // try block, so nothing is logged.
                    return null;
                }

            }


            try
            {
                
                // check if cache have record
                var sample =  _withholdingReturnCaches.Take(1);
                // The table is filled from the procedure only when it has no rows and the table
                // storage strategy is on. Rows already present are used as they are and are not
                // refreshed by this method.
                if (!(await sample.AnyAsync()) && _appSettings.Value.IsTableStorageStrategy)
                {
                     using (var store = _dbContext.LoadStoredProc("spGetWithholdingTaxMasterRecordsForCache")
                        .WithSqlParam("@ApplicationDb", _appSettings.Value.ApplicationDb))
                    {
                        // BatchSetupSqlTableCache needs the raw SqlCommand; the cast throws
                        // InvalidCastException if the command is not a SqlClient command, and the
                        // catch block below logs it.
                        var cmd = (SqlCommand)store.GetCommand();
                        // The mapping copies every column except Id, so the cache entity's key
                        // keeps whatever default the entity gives it.
                        await CacheDataHelper.BatchSetupSqlTableCache(cmd, _withholdingReturnCaches, (o)=> new WithholdingReturnCache()
                        {
                            AgencyCode = o.GetColumnOrDefault<string>("AgencyCode"),
                            AgencyName = o.GetColumnOrDefault<string>("AgencyName"),
                            RevenueOfficeId = o.GetColumnOrDefault<int>("RevenueOfficeId"),
                            NameOfContractor = o.GetColumnOrDefault<string>("NameOfContractor"),
                            AddressOfBusinessOutfit = o.GetColumnOrDefault<string>("AddressOfBusinessOutfit"),
                            NatureOfContract = o.GetColumnOrDefault<string>("NatureOfContract"),
                            ContractSum = o.GetColumnOrDefault<decimal>("ContractSum"),
                            AmountWithHeld = o.GetColumnOrDefault<decimal>("AmountWithHeld"),
                            ExpectedAmountWithHeld = o.GetColumnOrDefault<decimal>("ExpectedAmountWithHeld"),
                            CreatedBy = o.GetColumnOrDefault<string>("CreatedBy"),
                            CreatedOn = o.GetColumnOrDefault<DateTime?>("CreatedOn"),
                            InstitutionId = o.GetColumnOrDefault<int?>("InstitutionId"),
                            IsDeleted = o.GetColumnOrDefault<bool>("IsDeleted"),
                            PeriodId = o.GetColumnOrDefault<int?>("PeriodId"),
                            ReturnType = o.GetColumnOrDefault<int>("ReturnType"),
                            TaxAgentReferenceNumber = o.GetColumnOrDefault<string>("TaxAgentReferenceNumber"),
                            TaxAgentUtin = o.GetColumnOrDefault<string>("TaxAgentUTIN"),
                            TaxYear = o.GetColumnOrDefault<int>("TaxYear"),
                            MonthId = o.GetColumnOrDefault<int>("MonthId"),
                            MonthsMonthId = o.GetColumnOrDefault<int?>("MonthsMonthId"),
                            TypeOfReturn = o.GetColumnOrDefault<string>("TypeOfReturn"),
                            WhtTransReferenceNumber = o.GetColumnOrDefault<string>("WhtTransReferenceNumber"),                                
                            ReturnFileName = o.GetColumnOrDefault<string>("ReturnFileName"),
                            
                            ReturnFilePath = o.GetColumnOrDefault<string>("ReturnFilePath"),
                            AmountPaid = o.GetColumnOrDefault<decimal>("AmountPaid"),
                            AmountPaidOn = o.GetColumnOrDefault<DateTime?>("AmountPaidOn"),
                            WorkedOn = o.GetColumnOrDefault<bool?>("WorkedOn"),
                            

                        });                        
                    }
                }


                // WithholdingsLocal only builds the query. Filtering against the table happens
                // each time the result is enumerated, including by the Count below.
                items = WithholdingsLocal(filter, taxPayerArchiveFilter);
                if (items != null)
                {
                    // Count() sends its own COUNT query to the database, separate from the
                    // caller's later enumeration of items.
                    _logger.LogInformation(GetEventId(LogFunction.CosolidateTCC), $"Fetched {items.Count()} withholding tax return records from local cashe");
                }
            }
            catch (Exception ex)
            {
                // Errors from seeding the table or counting rows are logged and turned into null.
                // An error raised later, when the caller enumerates the returned query, is not
                // caught here.
                items = null;
                _logger.LogError(GetEventId(LogFunction.CosolidateTCC), ex, $"An error {ex.Message}, occured when gettting all withholding tax return records form local cache");
            }

            return items;
        }


        #endregion
    }
}
