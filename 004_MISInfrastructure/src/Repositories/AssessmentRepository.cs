/*
 * Reads assessment data from two Entity Framework sets: the assessment table of
 * AssessmentDbContext and an AssessmentCache table of ApplicationDbContext. The constructor builds
 * base queries that leave out the configured PAYE revenue code, and the filter methods add
 * conditions on top of them. FilterTableCacheResult turns every filter value that is set into a
 * cache key and hands ICacheService a lambda that runs the filtered query on the cache table.
 * FilterCacheResult applies the same kinds of filters in memory to DTOs that are already loaded.
 * SaveAssessmentsAsync hands off to UpdateAssessmentCache.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.Collections.Collection;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Helpers;

namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : IAssessmentRepository
    {
        private readonly DbSet<Domain.Assessments.Assessment.Assessment> _assessmentReports;
        private readonly IOptions<AppSettings> _appSettings;
        /// <summary>
        /// Base query for top-level assessments (no ParentId) that are not reversed, with a null
        /// IsReversed counted as not reversed. It is only built in the constructor and runs each
        /// time it is enumerated.
        /// </summary>
        private IQueryable<Domain.Assessments.Assessment.Assessment> __assessments;
        private readonly ICacheService _cacheService;
        private readonly IUnitOfWork _unitOfWork;
        private readonly ICollectionAgencyRepository _collectionAgencyRepository;
        /// <summary>
        /// Base query for cache rows; unlike the assessment query it only excludes the PAYE revenue
        /// code.
        /// </summary>
        private IQueryable<Domain.CacheDBStrategy.Assessments.AssessmentCache> __assessmentCacheRepository;
        private readonly DbSet<AssessmentCache> _assessmentCacheRepository;
        private string cacheGKey = "_Assessments_Cache_";
        private readonly ITaxpayerPayerRegArchiveRepository _payerService;
        private readonly ILogger<AssessmentRepository> _logger;
        /// <summary>
        /// Set from AppSettings.HeadquaterId in the constructor; a value such as "12" gives 12, and
        /// an empty or non-numeric value gives 0.
        /// </summary>
        private int headquarterRevenuneOfficeId;
        /// <summary>
        /// These initial values are replaced in the constructor by AppSettings.HeadquaterName and
        /// AppSettings.BIRCode.
        /// </summary>
        private string headquaterName = "Headquarter";
        private string birCode = "1";

        public AssessmentRepository(
            IUnitOfWork unitOfWork,
            ICollectionAgencyRepository collectionAgencyRepository,
            ILogger<AssessmentRepository> logger,
            AssessmentDbContext dbContext,
            ITaxpayerPayerRegArchiveRepository payerService,
            IOptions<AppSettings> appSettings,
            ICacheService cacheService,
            ApplicationDbContext applicationDbContext)
        {
            // The cache set and the assessment set come from different contexts, so their rows are
            // saved through different change trackers.
            _assessmentCacheRepository = applicationDbContext.Set<AssessmentCache>();
            _assessmentReports = dbContext.Set<Domain.Assessments.Assessment.Assessment>();
            _payerService = payerService;
            _appSettings = appSettings;
            _cacheService = cacheService;
            _unitOfWork = unitOfWork;
            _logger = logger;
            // The lambda captures _appSettings, so the PAYE code is read when the query is
            // translated, not at this line.
            __assessments = _assessmentReports.Where(x => x.ParentId == null &&
                                                          (x.IsReversed == null || x.IsReversed == false) &&
                                                          x.RevenueCode != _appSettings.Value.PAYE_RevenueCode);

            __assessmentCacheRepository = _assessmentCacheRepository.Where(x => x.RevenueCode != _appSettings.Value
                    .PAYE_RevenueCode);


            headquarterRevenuneOfficeId = int.TryParse(_appSettings.Value.HeadquaterId, out var headquarterId)
                ? headquarterId
                : 0;
            headquaterName = _appSettings.Value.HeadquaterName;
            _collectionAgencyRepository = collectionAgencyRepository;
            birCode = _appSettings.Value.BIRCode;
        }

        /// <summary>
        /// Uses the enum's numeric value as the event id and its name as the event name, so each
        /// LogFunction member maps to one fixed EventId.
        /// </summary>
        private EventId GetEventId(LogFunction logFunction) => new((int)logFunction, logFunction.ToString());

        public async Task SaveAssessmentsAsync(CancellationToken cancellationToken)
        {
            await UpdateAssessmentCache();
        }

        /// <summary>
        /// Stages the rows and commits them at once through the unit of work, so every call is its
        /// own save.
        /// </summary>
        private async Task AddRangeAsync(IEnumerable<AssessmentCache> newData)
        {
            await _assessmentCacheRepository.AddRangeAsync(newData);
            await _unitOfWork.SaveChangesAsync();
        }

        public async Task<bool> DoesRecordExistAsync(long id)
        {
            // Wraps the raw id in AssessmentID so it compares with the key type. It queries the
            // whole set, not __assessments, so child and reversed rows also count as existing.
            return await _assessmentReports.AsNoTracking().AnyAsync(x => x.Id == new AssessmentID(id));
        }

        


        /// <summary>
        /// Each condition is skipped when its filter value is null or empty. Date and year bounds
        /// are inclusive, and rows with no DateCreated are dropped as soon as any date or year
        /// bound is set.
        /// </summary>
        private IEnumerable<AssessmentDetailDto> FilterCacheResult(IEnumerable<AssessmentDetailDto> assessmentDetailDtos,
            AssessmentFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            var data = assessmentDetailDtos
                .Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length == 0 ||
                            !filter.NotAgencyCodes.Contains(x.AgencyCode))
                .Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length == 0 ||
                            filter.AgencyCodes.Contains(x.AgencyCode))
                .Where(x => filter.PayerUtin == null || filter.PayerUtin.Length == 0 ||
                            filter.PayerUtin.Contains(x.AgentUtin))
                .Where(x => !filter.StartDate.HasValue || (x.DateCreated.HasValue && x.DateCreated >=
                    filter.StartDate.Value))
                .Where(x => !filter.EndDate.HasValue || (x.DateCreated.HasValue && x.DateCreated <=
                    filter.EndDate.Value))
                .Where(x => !filter.FromYear.HasValue || (x.DateCreated.HasValue && x.DateCreated.Value.Year >= filter.FromYear.Value))
                .Where(x => !filter.ToYear.HasValue || (x.DateCreated.HasValue && x.DateCreated.Value.Year <= filter.ToYear.Value));


            // RevenueOfficeId replaces any AgencyLocations the caller passed and changes the
            // caller's filter object; for example, RevenueOfficeId 7 leaves AgencyLocations as
            // ["7"].
            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
            }

            if (taxPayerArchiveFilter.AgencyLocations is not null &&
                taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                // Office ids are compared as text, because AgencyLocations holds strings.
                data = data.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }


            if (taxPayerArchiveFilter.AgentUtins is not null &&
                taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                data = data.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.AgentUtin!));
            }

            // A single AgentUtin is applied on top of the AgentUtins list, so a row must meet both
            // conditions.
            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {
                data = data.Where(t => t.AgentUtin == taxPayerArchiveFilter.AgentUtin);
            }

            // Materialising here runs the deferred Where chain once, so later changes to the
            // filter objects do not change the returned list.
            return data.ToList();
        }
        
        /// <summary>
        /// Returns cache-table rows matching both filters, keyed by a string that lists every
        /// filter value that is set.
        /// </summary>
        private async Task<IEnumerable<AssessmentCache>> FilterTableCacheResult(AssessmentFilter filter,
            TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            // Each part carries its field name, so equal values in different filters give
            // different keys; AgencyCodes A,B with RevenueCode R1 gives
            // "AssessmentQuery_AgencyCodes=A,B_RevenueCode=R1", and no filters give
            // "AssessmentQuery_".
            var baseKey = "AssessmentQuery_";
            var filterParts = new List<string>();

            if (filter.AgencyCodes != null && filter.AgencyCodes.Length > 0)
                filterParts.Add("AgencyCodes=" + string.Join(",", filter.AgencyCodes));
            if (filter.NotAgencyCodes != null && filter.NotAgencyCodes.Length > 0)
                filterParts.Add("NotAgencyCodes=" + string.Join(",", filter.NotAgencyCodes));
            if (filter.PayerUtin != null && filter.PayerUtin.Length > 0)
                filterParts.Add("PayerUtin=" + string.Join(",", filter.PayerUtin));
            if (!string.IsNullOrEmpty(filter.RevenueCode)) filterParts.Add("RevenueCode=" + filter.RevenueCode);
            if (!string.IsNullOrEmpty(filter.NotRevenueCode)) filterParts.Add("NotRevenueCode=" + filter.NotRevenueCode);
            if (filter.StartDate.HasValue)
                filterParts.Add("StartDate=" + filter.StartDate.Value.ToString("yyyy-MM-dd"));
            if (filter.EndDate.HasValue) filterParts.Add("EndDate=" + filter.EndDate.Value.ToString("yyyy-MM-dd"));
            if (filter.FromYear.HasValue) filterParts.Add("FromYear=" + filter.FromYear.Value.ToString());
            if (filter.ToYear.HasValue) filterParts.Add("ToYear=" + filter.ToYear.Value.ToString());

            // Both RevenueOfficeId and AgencyLocations go into the key, before the lambda below
            // replaces the locations with the office id.
            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
                filterParts.Add("RevenueOfficeId=" + taxPayerArchiveFilter.RevenueOfficeId.Value.ToString());

            if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
                filterParts.Add("AgencyLocations=" + string.Join(",", taxPayerArchiveFilter.AgencyLocations));

            if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
                filterParts.Add("AgentUtins=" + string.Join(",", taxPayerArchiveFilter.AgentUtins));

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
                filterParts.Add("AgentUtin=" + taxPayerArchiveFilter.AgentUtin);

            string cacheKey = baseKey + string.Join("_", filterParts);

            // Expiry in minutes from AppSettings, passed as the last argument to GetAsync.
            var cacheDuration = _appSettings.Value.CacheExpirationShortInMinute;

            // The lambda holds the database query; ICacheService decides when to call it for this
            // key.
            return await _cacheService.GetAsync(cacheKey, async _ =>
            {
                // Starts from the PAYE-excluded base, so a RevenueCode filter set to the PAYE code
                // returns nothing.
                var data = __assessmentCacheRepository.AsQueryable();

                if (filter.NotAgencyCodes is not null && filter.NotAgencyCodes.Length > 0)
                {
                    data = data.Where(t => !filter.NotAgencyCodes.Contains(t.AgencyCode)).AsQueryable();
                }

                // filter by agency codes
                if (filter.AgencyCodes is not null && filter.AgencyCodes.Length > 0)
                {
                    data = data.Where(t => filter.AgencyCodes.Contains(t.AgencyCode)).AsQueryable();
                }

                // filter by rev code
                if (!string.IsNullOrWhiteSpace(filter.NotRevenueCode))
                {
                    data = data.Where(t => filter.NotRevenueCode != t.RevenueCode)
                        .AsQueryable();
                }

                // filter by rev code
                if (!string.IsNullOrWhiteSpace(filter.RevenueCode))
                {
                    data = data.Where(t => filter.RevenueCode == t.RevenueCode)
                        .AsQueryable();
                }

                // filter by payer utin
                var payerUtins = filter.PayerUtin;
                if (payerUtins is not null && payerUtins.Length > 0)
                {
                    data = data.Where(t => payerUtins.Contains(t.AgentUtin!)).AsQueryable();
                }

                // filter by start date
                if (filter.StartDate.HasValue)
                {
                    // GetValueOrDefault is reached only after HasValue was checked, so it always
                    // yields the real bound.
                    data = data.Where(t => t.DateCreated >= filter.StartDate.GetValueOrDefault())
                        .AsQueryable();
                }

                // filter by end date
                if (filter.EndDate.HasValue)
                {
                    data = data.Where(t => t.DateCreated <= filter.EndDate.GetValueOrDefault()).AsQueryable();
                }


                if (filter.FromYear.HasValue)
                {
                    // The year bounds are inclusive and compare only the year part of
                    // DateCreated.
                    data = data.Where(t => t.DateCreated.Value.Year >= filter.FromYear.GetValueOrDefault())
                        .AsQueryable();
                }

                if (filter.ToYear.HasValue)
                {
                    // In the translated SQL, a row with a null DateCreated fails the year
                    // comparison, so such rows are dropped as in the in-memory filter.
                    data = data.Where(t => t.DateCreated.Value.Year <= filter.ToYear.GetValueOrDefault()).AsQueryable();
                }

                // Same override as in FilterCacheResult; it happens inside the lambda, so it
                // changes the caller's filter only when the lambda is called.
                if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
                {
                    taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
                }

                if (taxPayerArchiveFilter.AgencyLocations is not null &&
                    taxPayerArchiveFilter.AgencyLocations.Length > 0)
                {
                    // Here RevenueOfficeId on the cache row is matched, as text, against the
                    // location strings.
                    data = data.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()))
                        .AsQueryable();
                }

                // The list and the single AgentUtin below both apply when both are set.
                if (taxPayerArchiveFilter.AgentUtins is not null &&
                    taxPayerArchiveFilter.AgentUtins.Count > 0)
                {
                    data = data.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.AgentUtin!)).AsQueryable();
                }

                if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
                {
                    data = data.Where(t => t.AgentUtin == taxPayerArchiveFilter.AgentUtin)
                        .AsQueryable();
                }


                // The materialised list, not the query, is what the lambda returns for the key, so
                // the same filters give the same rows until the entry expires.
                return await data.ToListAsync();
            }, cacheDuration);
        }
    }
}
