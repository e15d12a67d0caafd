/*
 * Serves tax certificate data read from the TaxSmartSuite context, each row joined to its income
 * source classification and given revenue office and LGA details looked up from taxpayer
 * registration archives by UTIN. A read can be answered from three copies: a table in the
 * application context that SaveCertificatesAsync fills in batches, a cache service entry that
 * CacheCertificatesAsync builds under one shared key, and a live query built by
 * GetAllTaxCertificateFilterable. TaxCertificatesAsync picks among them. Every dashboard method
 * below builds its filters, calls TaxCertificatesAsync and then counts or groups the returned list
 * in memory. The plain add, update and delete methods only stage changes on the context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MIS.Application;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Assessments;
using MIS.Application.PayerRegistration;
using MIS.Application.PayerRegistration.Dto;
using MIS.Domain.Abstractions;
using MIS.Domain.CacheDBStrategy.TaxCertificate;
using MIS.Domain.CacheDBStrategy.TaxCertificate.DTO;
using MIS.Domain.Exceptions;
using MIS.Domain.Exceptions.Errors;
using MIS.Domain.Filters;
using MIS.Domain.Payer.Enum;
using MIS.Domain.PayerRegistration;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;
using MIS.Domain.TaxCertificates.Assessment;
using MIS.Domain.TaxCertificates.DTO;
using MIS.Domain.TaxCertificates.IncomeSourceClassification;
using MIS.Domain.TaxCertificates.RevenueCode;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificatePaymentDetails;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Data.Dapper;
using MIS.Infrastructure.Helpers;
using MIS.Infrastructure.Helpers.Tables;
using System.Globalization;
using TaxCertificateId = MIS.Domain.TaxCertificates.TaxCertificate.TaxCertificateId;

namespace MIS.Infrastructure.Repositories
{
    /// <summary>
    /// Implements ITaxCertificateRepository over two EF Core contexts. Certificates, income source
    /// classifications, payment details and assessments come from the TaxSmartSuite context, while
    /// the cached certificate copy lives in the application context. All fields are captured from
    /// the primary constructor, so each context's tracked state is shared by every method of one
    /// instance.
    /// </summary>
    internal class TaxCertificateRepository(
        IOptions<AppSettings> appSettings,
        IAssessmentService assessmentService,
        ILogger<TaxCertificateRepository> logger,
        IUnitOfWork unitOfWork,
        IPayerService payerService,
        ApplicationDbContext applicationDbContext,
        TaxSmartSuiteDbContext dbContext,
        ITaxpayerPayerRegArchiveRepository taxpayerPayerRegArchives,
        ICacheService cacheService,
        IUserContext userContext) : ITaxCertificateRepository
    {
        /// <summary>
        /// Live certificate rows. GetAllTaxCertificateFilterable, GetByIdAsync and the add, update
        /// and delete methods use this set.
        /// </summary>
        private readonly DbSet<TaxCertificate> _taxCertificates = dbContext.Set<TaxCertificate>();
        /// <summary>
        /// Classifications joined to certificates to supply each certificate's PayerType.
        /// </summary>
        private readonly DbSet<IncomeSourceClassification> _incomeSourceClassifications = dbContext.Set<IncomeSourceClassification>();
        private readonly DbSet<TaxCertificatePaymentDetails> _taxCertificatePaymentDetails = dbContext.Set<TaxCertificatePaymentDetails>();
        private readonly IAssessmentService _assessmentService = assessmentService;
        /// <summary>
        /// Cached certificate rows keyed by certificate number. This is the only set here that is
        /// read from and written to the application context rather than the TaxSmartSuite one.
        /// </summary>
        private readonly DbSet<TaxCertificateCache> _taxCertificatesCache =
            applicationDbContext.Set<TaxCertificateCache>();
        private readonly TaxSmartSuiteDbContext _dbContext = dbContext;
        private readonly DbSet<TccAssessment> _assessments = dbContext.Set<TccAssessment>();
        private readonly ApplicationDbContext _applicationDbContext = applicationDbContext;
        private readonly IPayerService _payerService = payerService;
        private readonly ITaxpayerPayerRegArchiveRepository _taxpayerPayerRegArchives = taxpayerPayerRegArchives;
        private readonly ICacheService _cacheService = cacheService;
        private readonly IUserContext _userContext = userContext;
        private readonly IUnitOfWork _unitOfWork = unitOfWork;
        private readonly ILogger<TaxCertificateRepository> _logger = logger;
        private readonly IOptions<AppSettings> _appSettings = appSettings;
        /// <summary>
        /// Office id used when a grouped certificate has no revenue office. A missing or
        /// non-numeric HeadquaterId setting yields 0.
        /// </summary>
        private int headquarterRevenuneOfficeId = int.TryParse(appSettings.Value.HeadquaterId, out var headquaterId) ? headquaterId : 0;
        /// <summary>
        /// Office name paired with the id above for the same fallback.
        /// </summary>
        private string headquaterName = appSettings.Value.HeadquaterName;
        /// <summary>
        /// Cache service key written by CacheCertificatesAsync and read back by
        /// TaxCertificatesAsync. Both read this one field, so they always agree on the entry.
        /// </summary>
        private string cacheGKey = "_Certificates_Cache_";

        /// <summary>
        /// Builds a log event id from the enum's numeric value and its name, so log entries can be
        /// filtered by either.
        /// </summary>
        private EventId GetEventId(LogFunction logFunction) => new((int)logFunction, logFunction.ToString());

        /// <summary>
        /// Copies the next batch of live certificates into the cache table. Each call resumes at
        /// the highest TccId already cached and reads at most 2000 rows, so repeated calls move
        /// forward through the source. Errors raised while writing are logged and not rethrown.
        /// </summary>
        public async Task SaveCertificatesAsync(CancellationToken cancellationToken)
        {
            // Runs synchronously against the cache table. On an empty table maxId is null, so
            // LastId stays null and the batch starts from the lowest TccId.
            var maxId = _taxCertificatesCache.OrderByDescending(ac => ac.TccId).FirstOrDefault();
            // LastId filters with TccId >= LastId, so the cached row with the highest TccId is
            // read again and updated rather than skipped. Example: if the cache tops out at TccId
            // 500, this batch covers 500 onward, up to 2000 rows in TccId order.
            var query = GetAllTaxCertificateFilterable(new TaxCertificateFilter { LastId = maxId?.TccId }).Take(2000);
            var results = await query.ToListAsync();

            // Distinct UTINs of the batch, so the archive lookup only fetches records that can
            // match.
            var _utins = results.Select(x => x.Utin).ToHashSet();

            var revenueOffice = await _taxpayerPayerRegArchives
                .GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = _utins });
            // Indexes archives by their Id value, which is what each certificate's Utin is looked
            // up against below. Archives without an office name are dropped, so their certificates
            // get no office. A repeated Id among the rest makes ToDictionary throw an
            // ArgumentException, and that exception escapes this method because the try block
            // starts later.
            var revenueOffices =  revenueOffice.Where(x => string.IsNullOrEmpty(x.RevenueOfficeName) == false)
                .ToDictionary(k=> k.Id.Value, v => new MyOffice { Id = v.RevenueOfficeId, Name = v.RevenueOfficeName.Trim() , LgaID=v.LgaId, LgaName=v.LgaName} ); 

            // Sorts by CreatedDate in memory before mapping. A null or blank Utin is looked up
            // under "~" instead, because Dictionary.ContainsKey throws on a null key. Unmatched
            // certificates get null office and LGA values in this mapping.
            var data = results.OrderBy(x => x.CreatedDate).ToList().Select(a => new TaxCertificateDTO
            {
                RevenueOfficeId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin) ? revenueOffices[string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin].Id : null,
                RevenueOfficeName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin) ? revenueOffices[string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin].Name : null,

                LgaId= revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin) ? revenueOffices[string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin].LgaID : null,
                LgaName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin) ? revenueOffices[string.IsNullOrWhiteSpace(a.Utin) ? "~" : a.Utin].LgaName : null,
                AgencyCode = a.AgencyCode,
                AgencyName = a.AgencyName,
                PlatformCode = a.PlatformCode,
                CertificateCode = a.CertificateCode,
                TccNo = a.TccNo,
                TaxYear = a.TaxYear,
                TccId = a.TccId,
                Utin = a.Utin,
                ExpiryDate = a.ExpiryDate,
                IssuedDate = a.IssuedDate,
                MerchantId = a.MerchantId,
                TaxPayerReferenceNumber = a.TaxPayerReferenceNumber,
                PeriodID = a.PeriodID,
                CourtesyTitle = a.CourtesyTitle,
                Lastname = a.Lastname,
                Firstname = a.Firstname,
                Othernames = a.Othernames,
                Address = a.Address,
                BusinessName = a.BusinessName,
                ProcessingStation = a.ProcessingStation,
                IncomeSource = a.IncomeSource,
                RevenueCode = a.RevenueCode,
                RevenueName = a.RevenueName,
                CreatedBy = a.CreatedBy,
                CreatedDate = a.CreatedDate,
                IsApproved = a.IsApproved,
                IsDeleted = a.IsDeleted,
                AssessmentYear = a.AssessmentYear,
                PayerType = a.PayerType
            });

            // Second mapping, into cache entities. Only a null Utin is replaced here, and an
            // unmatched office id becomes 0 instead of null, so cached certificates without an
            // office store RevenueOfficeId 0. The key is the certificate number, and a missing
            // number maps to the key "0".
            var cachedata = data.ToList().Select(a => new TaxCertificateCache
            {
                RevenueOfficeId = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].Id : 0,
                RevenueOfficeName = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].Name : null,
                LgaId = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].LgaID : null,
                LgaName = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].LgaName : null,
                AgencyCode = a.AgencyCode,
                AgencyName = a.AgencyName,
                PlatformCode = a.PlatformCode,
                CertificateCode = a.CertificateCode,
                TccId = a.TccId,
                TaxYear = a.TaxYear,
                Id = new MIS.Domain.CacheDBStrategy.TaxCertificate.TaxCertificateId(a.TccNo ?? "0"),
                Utin = a.Utin,
                ExpiryDate = a.ExpiryDate,
                IssuedDate = a.IssuedDate,
                MerchantId = a.MerchantId,
                TaxPayerReferenceNumber = a.TaxPayerReferenceNumber,
                PeriodID = a.PeriodID,
                CourtesyTitle = a.CourtesyTitle,
                Lastname = a.Lastname,
                Firstname = a.Firstname,
                Othernames = a.Othernames,
                Address = a.Address,
                BusinessName = a.BusinessName,
                ProcessingStation = a.ProcessingStation,
                IncomeSource = a.IncomeSource,
                RevenueCode = a.RevenueCode,
                RevenueName = a.RevenueName,
                CreatedBy = a.CreatedBy,
                CreatedDate = a.CreatedDate,
                IsApproved = a.IsApproved,
                IsDeleted = a.IsDeleted,
                AssessmentYear = a.AssessmentYear,
                PayerType = a.PayerType
            });

            // Only the write is guarded. A failure is logged with its stack trace and the method
            // still completes normally, so callers see no exception from a failed batch.
            try
            {
                await AddRangeAsync(cachedata);
            }
            catch (Exception ex)
            {
                _logger.LogError(eventId: GetEventId(LogFunction.Create),
                    message: "Unable To Save Tax Certification Information Async To Local DB - > {Errors}", ex.StackTrace);
            }
        }
        /// <summary>
        /// Upserts the given cache rows and commits them in one SaveChangesAsync through the unit
        /// of work. Existence is checked with one database query per row, without tracking.
        /// </summary>
        private async Task AddRangeAsync(IEnumerable<TaxCertificateCache> newData)
        {
            // Check if the entity exists before updating or adding

            foreach (var entity in newData)
            {
                // One round trip per row, so a full batch of 2000 makes 2000 existence checks
                // before the single save.
                var existingEntity = await _taxCertificatesCache.AsNoTracking().AnyAsync(t => t.Id == entity.Id);
                if (existingEntity)
                {
                    // When the context is already tracking an instance with the same key, the
                    // incoming values are copied onto that tracked instance, which is marked for
                    // update. Calling Update on the second instance instead would throw a
                    // duplicate-tracking error.
                    var trackedEntity = _taxCertificatesCache.Local.FirstOrDefault(e => e.Id == entity.Id);

                    if (trackedEntity is not null)
                    {
                        _taxCertificatesCache.Entry(trackedEntity).CurrentValues.SetValues(entity);
                        _taxCertificatesCache.Update(trackedEntity);
                    }
                    else
                    {
                        // No tracked copy exists, so the incoming instance itself is attached and
                        // marked modified, and all of its columns are written.
                        _taxCertificatesCache.Update(entity);
                    }
                }
                else
                {
                    // New key, so the row is staged as an insert. Nothing in the batch reaches the
                    // table until the save below runs.
                    await _taxCertificatesCache.AddAsync(entity);
                }
            }

            // Single commit for the whole batch. An exception here propagates to the catch in
            // SaveCertificatesAsync.
            await _unitOfWork.SaveChangesAsync();
        }
        /// <summary>
        /// Applies the certificate and archive filters to an in-memory list and materializes the
        /// result once. Both dates compare against IssuedDate inclusively, so a row with a null
        /// IssuedDate drops out as soon as either date is set, because lifted comparisons with null
        /// are false.
        /// </summary>
        private IEnumerable<TaxCertificateDTO> FilterCacheResult(
            IEnumerable<TaxCertificateDTO> taxCertificateDTOs,
            TaxCertificateFilter taxCertificateFilter,
            TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            IEnumerable<TaxCertificateDTO> query = taxCertificateDTOs;
            if (taxCertificateFilter.DateFrom.HasValue)
            {
                query = query.Where(tc => tc.IssuedDate >= taxCertificateFilter.DateFrom.Value);
            }
            if (taxCertificateFilter.DateTo.HasValue)
            {
                query = query.Where(tc => tc.IssuedDate <= taxCertificateFilter.DateTo.Value);
            }
            // PayerType on the DTO holds the classification's income source definition, so this
            // matches against that value.
            if (taxCertificateFilter.PayerType is not null)
            {
                query = query.Where(tc => taxCertificateFilter.PayerType == tc.PayerType);
            }
            // A null or empty AgencyCodes array applies no agency filter.
            if (taxCertificateFilter.AgencyCodes is not null && taxCertificateFilter.AgencyCodes.Length != 0)
            {
                query = query.Where(tc => taxCertificateFilter.AgencyCodes.Contains(tc.AgencyCode));
            }

            // A RevenueOfficeId replaces any AgencyLocations already on the filter. The assignment
            // changes the caller's filter object, so later use of the same object sees the
            // replaced list. Example: RevenueOfficeId 12 becomes ["12"].
            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
            }

            if (taxPayerArchiveFilter.AgencyLocations is not null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                // Locations are compared as text against the row's office id. A null office id
                // prints as an empty string, so it matches only an empty location entry.
                query = query.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }

            // AgentUtins and AgentUtin both apply when both are set, so a row must be in the set
            // and also equal the single UTIN.
            if (taxPayerArchiveFilter.AgentUtins is not null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                query = query.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.Utin));
            }

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {
                query = query.Where(t => t.Utin == taxPayerArchiveFilter.AgentUtin);
            }
            // Materialized here so the deferred Where chain runs once rather than on every
            // enumeration by the caller.
            return query.ToList();
        }
        /// <summary>
        /// Applies the same filter rules as FilterCacheResult, but composes them as a query on the
        /// cache table and runs it with one ToListAsync. When RevenueOfficeId is set, it also
        /// rewrites the caller's AgencyLocations.
        /// </summary>
        private async Task<IEnumerable<TaxCertificateCache>>FilterTableCacheResult(
            TaxCertificateFilter taxCertificateFilter,
            TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            var query = _taxCertificatesCache.AsQueryable();

            if (taxCertificateFilter.DateFrom.HasValue)
            {
                query = query.Where(tc => tc.IssuedDate >= taxCertificateFilter.DateFrom.Value);
            }
            if (taxCertificateFilter.DateTo.HasValue)
            {
                query = query.Where(tc => tc.IssuedDate <= taxCertificateFilter.DateTo.Value);
            }
            if (taxCertificateFilter.PayerType is not null)
            {
                query = query.Where(tc => taxCertificateFilter.PayerType == tc.PayerType);
            }
            if (taxCertificateFilter.AgencyCodes is not null && taxCertificateFilter.AgencyCodes.Length != 0)
            {
                query = query.Where(tc => taxCertificateFilter.AgencyCodes.Contains(tc.AgencyCode));
            }

            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
            }

            if (taxPayerArchiveFilter.AgencyLocations is not null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                query = query.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }

            if (taxPayerArchiveFilter.AgentUtins is not null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                query = query.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.Utin));
            }

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {
                query = query.Where(t => t.Utin == taxPayerArchiveFilter.AgentUtin);
            }


            return await query.ToListAsync();
        }
        /// <summary>
        /// Applies the same filters to the cache table and returns the query unexecuted, so callers
        /// can page, sort or count before it runs. Which Where clauses are added depends on the
        /// filter values at call time.
        /// </summary>
        public IQueryable<TaxCertificateDTO> TaxCertificatesLocal(
            TaxCertificateFilter taxCertificateFilter,
            TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            var query = _taxCertificatesCache.AsQueryable();

            if (taxCertificateFilter.DateFrom.HasValue)
            {
                query = query.Where(tc => tc.IssuedDate >= taxCertificateFilter.DateFrom.Value);
            }
            if (taxCertificateFilter.DateTo.HasValue)
            {
                query = query.Where(tc => tc.IssuedDate <= taxCertificateFilter.DateTo.Value);
            }
            if (taxCertificateFilter.PayerType is not null)
            {
                query = query.Where(tc => taxCertificateFilter.PayerType == tc.PayerType);
            }
            if (taxCertificateFilter.AgencyCodes is not null && taxCertificateFilter.AgencyCodes.Length != 0)
            {
                query = query.Where(tc => taxCertificateFilter.AgencyCodes.Contains(tc.AgencyCode));
            }

            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
            }

            if (taxPayerArchiveFilter.AgencyLocations is not null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                query = query.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }

            if (taxPayerArchiveFilter.AgentUtins is not null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                query = query.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.Utin));
            }

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {
                query = query.Where(t => t.Utin == taxPayerArchiveFilter.AgentUtin);
            }


            // TaxCertificateId and TccNo both come from the cache key, which holds the certificate
            // number.
            return query.Select(tc => new TaxCertificateDTO
            {
                TaxCertificateId = tc.Id.Value,
                AgencyCode = tc.AgencyCode,
                AgencyName = tc.AgencyName,
                PlatformCode = tc.PlatformCode,
                CertificateCode = tc.CertificateCode,
                TccId = tc.TccId,
                TaxYear = tc.TaxYear,
                TccNo = tc.Id.Value,
                Utin = tc.Utin,
                ExpiryDate = tc.ExpiryDate,
                IssuedDate = tc.IssuedDate,
                MerchantId = tc.MerchantId,
                TaxPayerReferenceNumber = tc.TaxPayerReferenceNumber,
                PeriodID = tc.PeriodID,
                CourtesyTitle = tc.CourtesyTitle,
                Lastname = tc.Lastname,
                Firstname = tc.Firstname,
                Othernames = tc.Othernames,
                Address = tc.Address,
                BusinessName = tc.BusinessName,
                ProcessingStation = tc.ProcessingStation,
                IncomeSource = tc.IncomeSource,
                RevenueCode = tc.RevenueCode,
                RevenueName = tc.RevenueName,
                CreatedBy = tc.CreatedBy,
                CreatedDate = tc.CreatedDate,
                IsApproved = tc.IsApproved,
                IsDeleted = tc.IsDeleted,
                AssessmentYear = tc.AssessmentYear,
                PayerType = tc.PayerType,
                LgaId = tc.LgaId,
                LgaName = tc.LgaName,
                RevenueOfficeId = tc.RevenueOfficeId,
                RevenueOfficeName = tc.RevenueOfficeName
            });
        }
        /// <summary>
        /// Hands the cache service the shared key, the CacheExpirationLongInMinute setting and a
        /// factory that loads every live certificate with archive office data. TaxCertificatesAsync
        /// reads this entry only while the cache table is empty.
        /// </summary>
        public async Task CacheCertificatesAsync(CancellationToken cancellationToken)
        {
            var cacheExpirationInMinutes = _appSettings.Value.CacheExpirationLongInMinute;
            var cacheKey = cacheGKey;
            await _cacheService.SetAsync(cacheKey, async (key) =>
                {
                    // No filter is set, so the whole joined set is read twice: once here for the
                    // UTINs and again by the ToList below.
                    var query = GetAllTaxCertificateFilterable(new TaxCertificateFilter());
                    var _utins = query.Select(x => x.Utin).ToHashSet();
                    // .Result blocks the calling thread until the payer service returns.
                    var _regArchive1 = _payerService.GetFilteredTaxPayerArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = _utins }).Result.ToList();
                    var _regArchive2 = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = _utins });

                    // Keeps only payer-service archives whose Id also appears in the repository
                    // result. Each one is checked against the whole second list.
                    var _regArchive = _regArchive1.Where(archive1 => _regArchive2.Any(archive2 => archive2.Id == archive1.Id)).ToList();

                    // This lookup does not fill LgaID or LgaName, so certificates built from this
                    // cache entry carry null LGA fields. Archives without an office name are
                    // skipped, and duplicate Ids make ToDictionary throw.
                    var revenueOffices =  _regArchive.Where(x=> string.IsNullOrEmpty(x.RevenueOfficeName)==false)
                        .ToDictionary(k=>k.Id.Value,v => new MyOffice { Id = v.RevenueOfficeId, Name = v.RevenueOfficeName.Trim() } );


                    // Unmatched UTINs get office id 0. CreatedBy, CreatedDate, IsApproved and
                    // IsDeleted are not copied into these DTOs.
                    var data = query.ToList().Select(a => new TaxCertificateDTO
                    {
                        RevenueOfficeId = revenueOffices.ContainsKey(a.Utin??"~") ? revenueOffices[a.Utin??"~"].Id:0,
                        RevenueOfficeName = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].Name : null,
                        LgaId = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].LgaID : null,
                        LgaName = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].LgaName : null,
                        AgencyCode = a.AgencyCode,
                        AgencyName = a.AgencyName,
                        PlatformCode = a.PlatformCode,
                        CertificateCode = a.CertificateCode,
                        TccId = a.TccId,
                        TaxYear = a.TaxYear,
                        TccNo = a.TccNo,
                        Utin = a.Utin,
                        ExpiryDate = a.ExpiryDate,
                        IssuedDate = a.IssuedDate,
                        MerchantId = a.MerchantId,
                        TaxPayerReferenceNumber = a.TaxPayerReferenceNumber,
                        PeriodID = a.PeriodID,
                        CourtesyTitle = a.CourtesyTitle,
                        Lastname = a.Lastname,
                        Firstname = a.Firstname,
                        Othernames = a.Othernames,
                        Address = a.Address,
                        BusinessName = a.BusinessName,
                        ProcessingStation = a.ProcessingStation,
                        IncomeSource = a.IncomeSource,
                        RevenueCode = a.RevenueCode,
                        RevenueName = a.RevenueName,
                        AssessmentYear = a.AssessmentYear,
                        TaxCertificateId = a.TaxCertificateId,
                        PayerType=a.PayerType                        
                    });
                    // Materialized so the factory returns a list rather than a deferred query tied
                    // to the context.
                    return data.ToList();
                },
                cacheExpirationInMinutes);
        }
        /// <summary>
        /// Returns null when no certificate has this id. SingleOrDefaultAsync throws if more than
        /// one does.
        /// </summary>
        public async Task<TaxCertificate?> GetByIdAsync(TaxCertificateId id)
        {
            return await _taxCertificates.SingleOrDefaultAsync(tc => tc.Id == id);
        }
        /// <summary>
        /// Returns the unexecuted query over all certificates. Nothing is read until the caller
        /// enumerates it.
        /// </summary>
        public async Task<IQueryable<TaxCertificate>> GetAllAsync()
        {
            return await Task.Run(() =>
            {
                IQueryable<TaxCertificate> context = _taxCertificates.AsQueryable();
                return context;
            });
        }
        /// <summary>
        /// Stages the insert only. Nothing is written until changes are saved on the context.
        /// </summary>
        public async Task AddAsync(TaxCertificate taxCertificate)
        {
            await _taxCertificates.AddAsync(taxCertificate);
        }
        /// <summary>
        /// Marks the whole entity as modified without saving.
        /// </summary>
        public async Task UpdateAsync(TaxCertificate taxCertificate)
        {
            await Task.Run(() => _taxCertificates.Update(taxCertificate));
        }
        /// <summary>
        /// Loads the certificate first so Remove gets a tracked instance. An unknown id does
        /// nothing, and a removal is only staged.
        /// </summary>
        public async Task DeleteAsync(TaxCertificateId id)
        {
            var taxCertificate = await GetByIdAsync(id);
            if (taxCertificate is not null)
            {
                _taxCertificates.Remove(taxCertificate);
            }
        }
        /// <summary>
        /// Builds a key suffix from the filter's dates. Each date adds "_" plus the DateTime's
        /// default text form, which depends on the current culture. With neither date set the
        /// result is empty, and other filter fields do not change it.
        /// </summary>
        private string GetCacheKey(TaxCertificateFilter taxCertificateFilter)
        {
            var cacheKey = "";
            if (taxCertificateFilter.DateFrom != null)
            {
                cacheKey += "_" + taxCertificateFilter.DateFrom;
            }
            if (taxCertificateFilter.DateTo != null)
            {
                cacheKey += "_" + taxCertificateFilter.DateTo;
            }
            return cacheKey;
        }
        /// <summary>
        /// Builds the live query without running it: certificates inner-joined to their income
        /// source classification, ordered by TccId and projected to DTOs. Certificates without a
        /// matching classification are left out.
        /// </summary>
        public IQueryable<TaxCertificateDTO> GetAllTaxCertificateFilterable(
            TaxCertificateFilter taxCertificateFilter)
        {
            var taxCertificatesData = _taxCertificates.AsQueryable();
            var incomeSourceData = _incomeSourceClassifications.AsQueryable();
            // The payer type filter is applied to the classification side, so the join removes
            // certificates whose classification definition differs.
            if (taxCertificateFilter.PayerType is not null)
            {
                incomeSourceData = incomeSourceData
                    .Where(tc => taxCertificateFilter.PayerType == tc.IncomeSourceDefinition);
            }

            if (taxCertificateFilter.DateFrom.HasValue)
            {
                taxCertificatesData = taxCertificatesData.Where(tc => tc.IssuedDate >= taxCertificateFilter.DateFrom.Value);
            }
            if (taxCertificateFilter.DateTo.HasValue)
            {
                taxCertificatesData = taxCertificatesData.Where(tc => tc.IssuedDate <= taxCertificateFilter.DateTo.Value);
            }
            // LastDate and LastId are inclusive lower bounds for incremental reads.
            // SaveCertificatesAsync passes LastId.
            if (taxCertificateFilter.LastDate.HasValue)
            {
                taxCertificatesData = taxCertificatesData.Where(x => x.CreatedDate >= taxCertificateFilter.LastDate.Value);
            }
            if (taxCertificateFilter.LastId.HasValue)
            {
                taxCertificatesData = taxCertificatesData.Where(x => x.TccId >= taxCertificateFilter.LastId.Value);
            }

            var query = from a in taxCertificatesData
                        join b in incomeSourceData
                        on a.IncomeSourceClassifyId equals b.IncomeSourceClassifyId
                        orderby a.TccId ascending
                        select new
                        {
                            a,
                            b
                        };

             // This OrderBy replaces the earlier orderby. TccId order is what makes Take in
             // SaveCertificatesAsync pick consecutive ids.
             query = query.OrderBy(x => x.a.TccId);

            // Agency, platform and certificate codes are fixed values, so every live row has
            // AgencyCode equal to the BIRCode setting. An AgencyCodes filter applied later
            // therefore keeps either all live rows or none. AgencyCodes is not applied in this
            // query. PayerType comes from the classification's IncomeSourceDefinition.
            var result = query.Select(tc => new TaxCertificateDTO
            {
                TaxCertificateId = tc.a.Id.Value,
                AgencyCode = _appSettings.Value.BIRCode,
                AgencyName = "BOARD OF INTERNAL REVENUE",
                PlatformCode = "TSS",
                CertificateCode = "TCC",
                TccId = tc.a.TccId,
                TaxYear = tc.a.TaxYear,
                TccNo = tc.a.Id.Value,
                Utin = tc.a.Utin,
                ExpiryDate = tc.a.ExpiryDate,
                IssuedDate = tc.a.IssuedDate,
                MerchantId = tc.a.MerchantId,
                TaxPayerReferenceNumber = tc.a.TaxPayerReferenceNumber,
                PeriodID = tc.a.PeriodID,
                CourtesyTitle = tc.a.CourtesyTitle,
                Lastname = tc.a.Lastname,
                Firstname = tc.a.Firstname,
                Othernames = tc.a.Othernames,
                Address = tc.a.Address,
                BusinessName = tc.a.BusinessName,
                ProcessingStation = tc.a.ProcessingStation,
                IncomeSource = tc.a.IncomeSource,
                RevenueCode = tc.a.RevenueCode,
                RevenueName = tc.a.RevenueName,
                CreatedBy = tc.a.CreatedBy,
                CreatedDate = tc.a.CreatedDate,
                IsApproved = tc.a.IsApproved,
                IsDeleted = tc.a.IsDeleted,
                AssessmentYear = tc.a.AssessmentYear,
                PayerType = tc.b.IncomeSourceDefinition
            }).AsQueryable();
            return result;
        }
        /// <summary>
        /// Counts the filtered certificates for the summary. Every counted certificate is treated
        /// as a TCC, so TotalTCCIssued equals the total, the type count is fixed at 1, and the
        /// other counters are 0.
        /// </summary>
        public async Task<SummaryData> GetSummaryDataAsync(
            DateTime? dateFrom,
            DateTime? dateTo,
           string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            var org = new TaxPayerArchiveFilter();
            int total = (await TaxCertificatesAsync(taxCertificateFilter, org)).Count();
            int totalTCCIssued = total;
            int certificateTypes = 1;

            return new SummaryData
            {
                TotalCertificatesIssued = total,
                TotalOtherCertificatesIssued = 0,
                TotalTCCIssued = totalTCCIssued,
                CertificateTypes = certificateTypes,
                CertificatesExpiringSoon = 0,
                CertificatesExpired = 0
            };
        }
        /// <summary>
        /// Counts certificates per certificate code and revenue office. Id falls back to the
        /// headquarters id only when the group's office id is null. The loaders in this class store
        /// 0 for an unmatched UTIN, and such a group keeps 0. The name comes from the group's first
        /// row, or the headquarters name when that row has none.
        /// </summary>
        public async Task<IEnumerable<CertificateData>> GetCertificatesByDateRangeAsync(
            DateTime? dateFrom,
            DateTime? dateTo,
            string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            var org = new TaxPayerArchiveFilter();
            var taxCertificates = await TaxCertificatesAsync(taxCertificateFilter, org);
            var results = taxCertificates
           .GroupBy(a => new { a.CertificateCode, a.RevenueOfficeId })
           .Select(g => new CertificateData
           {
               Id = g.Key.RevenueOfficeId ?? headquarterRevenuneOfficeId,
               OfficeName = g.FirstOrDefault().RevenueOfficeName ?? headquaterName,
               Type = g.Key.CertificateCode ?? "Unknown Code",
               Count = g.Count()
           }).ToList();
            return results;
        }
        /// <summary>
        /// Builds a month-by-month issuance series for the requested range, including months with
        /// no certificates.
        /// </summary>
        public async Task<TrendsData> GetCertificateIssuanceTrendsAsync(
                DateTime? dateFrom,
                DateTime? dateTo,
                string[] agencyCodes)
        {
            // Missing bounds default to 1 January and 31 December of the current year. Because
            // both dates are then always set, rows with no IssuedDate are filtered out before the
            // grouping below reads IssuedDate.Value.
            dateFrom ??= new DateTime(DateTime.Now.Year, 1, 1);
            dateTo ??= new DateTime(DateTime.Now.Year, 12, 31);
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            
            var org = new TaxPayerArchiveFilter();
            // The month list spans every month from the first day of dateFrom's month through
            // dateTo, built from whole years. Example: dateFrom 15 March 2023 and dateTo 10
            // February 2024 give 2 years and 24 candidate months, of which March 2023 to February
            // 2024 remain, 12 labels. When dateTo's year is one below dateFrom's, the series is
            // empty. When it is two or more below, the count is negative and Enumerable.Range
            // throws.
            var taxCertificates = await TaxCertificatesAsync(taxCertificateFilter, org);

            // Step 1: Generate all year-month combinations in the range
            var allMonths = Enumerable.Range(start: 0, count: 1 + (dateTo.Value.Year - dateFrom.Value.Year))
                .SelectMany(offset => Enumerable.Range(1, 12)
                .Select(month => new DateTime(dateFrom.Value.Year + offset, month, 1)))
                .Where(date => date >= new DateTime(dateFrom.Value.Year, dateFrom.Value.Month, 1) && date <= dateTo)
                .ToList();

            // Step 2: Group data by month and year
            var groupedData = taxCertificates
                .Select(x => new
                {
                    Year = x.IssuedDate!.Value.Year,
                    Month = x.IssuedDate.Value.Month
                })
                .GroupBy(tc => new { tc.Year, tc.Month })
                .Select(g => new
                {
                    g.Key.Year,
                    g.Key.Month,
                    Label = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(g.Key.Month)} {g.Key.Year}",
                    Count = g.Count()
                })
                .ToList();

             // Convert to a dictionary for quick lookup
             var dataDict = groupedData.ToDictionary(d => (d.Year, d.Month), d => d.Count);

            // Step 3: Merge with allMonths to fill missing months
            var result = allMonths
                .Select(date => new
                {
                    date.Year,
                    date.Month,
                    Label = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(date.Month)} {date.Year}",
                    Count = dataDict.GetValueOrDefault((date.Year, date.Month), 0)
                })
                .OrderBy(x => new DateTime(x.Year, x.Month, 1))
                .ToList();

            // Each label is the current culture's abbreviated month name plus the year, such as
            // "Mar 2023" under English cultures. Data holds the matching counts in the same order,
            // with 0 for months without certificates.
            return new TrendsData
            {
                Labels = result.Select(d => d.Label).ToArray(),
                Data = result.Select(d => d.Count).ToArray()
            };
        }
        /// <summary>
        /// Counts certificates per certificate code. Labels follow the order in which codes first
        /// appear in the list, and a null code forms its own group.
        /// </summary>
        public async Task<CategoriesData> GetCertificateCategoriesAsync(
            DateTime? dateFrom,
            DateTime? dateTo,
           string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            var org = new TaxPayerArchiveFilter();
            var taxCertificates = await TaxCertificatesAsync(taxCertificateFilter, org);

            var categoryBreakdown = taxCertificates
                .GroupBy(g => g.CertificateCode)
                .Select(g => new
                {
                    Label = g.Key,
                    Count = g.Count()
                })
                .ToList();

            return new CategoriesData
            {
                Labels = categoryBreakdown.Select(d => d.Label).ToArray(),
                Data = categoryBreakdown.Select(d => d.Count).ToArray()
            };
        }
        /// <summary>
        /// Same breakdown, keyed by PayerType, the classification definition attached to each
        /// certificate.
        /// </summary>
        public async Task<CategoriesData> GetCertificateCategoriesByPayerTypeAsync(
            DateTime? dateFrom,
            DateTime? dateTo,
            string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            var org = new TaxPayerArchiveFilter();
            var taxCertificates = await TaxCertificatesAsync(taxCertificateFilter, org);

            var categoryBreakdown = taxCertificates
                .GroupBy(g => g.PayerType)
                .Select(g => new
                {
                    Label = g.Key,
                    Count = g.Count()
                })
                .ToList();

            return new CategoriesData
            {
                Labels = categoryBreakdown.Select(d => d.Label).ToArray(),
                Data = categoryBreakdown.Select(d => d.Count).ToArray()
            };
        }
        /// <summary>
        /// Returns two counts: certificates expiring within the configured number of days, and
        /// certificates whose IsActive is true.
        /// </summary>
        public async Task<ExpirationRatesData> GetCertificateExpirationRatesAsync(
            DateTime? dateFrom,
            DateTime? dateTo,
           string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            var org = new TaxPayerArchiveFilter();
            var taxCertificates = await TaxCertificatesAsync(taxCertificateFilter, org);
            // A missing or non-numeric CertificatesExpiringSoonNoOfDays setting falls back to 30.
            int expiredSoonDays = int.TryParse(_appSettings.Value.CertificatesExpiringSoonNoOfDays, out int parsedDays) ? parsedDays : 30;

            // Counts expiry dates strictly after now and at most the given number of days ahead.
            // With 30 days and now at noon on 1 June, an expiry at noon on 1 July counts and one
            // already past does not. A null ExpiryDate never counts.
            var breakdown = taxCertificates
                 .Count(tc => tc.ExpiryDate > DateTime.Now && tc.ExpiryDate <= DateTime.Now.AddDays(expiredSoonDays));

            var validExpiryCount = taxCertificates
               .Count(tc => tc.IsActive);

            return new ExpirationRatesData()
            {
                Labels = ["Expiring Soon", "Valid"],
                Data = [breakdown, validExpiryCount]
            };
        }
        /// <summary>
        /// Lists certificates for one revenue office. The id travels as RevenueOfficeId, and the
        /// filter methods turn it into a one-entry location list.
        /// </summary>
        public async Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByRevenueOfficeIdAsync(
            long id,
        DateTime? dateFrom,
            DateTime? dateTo,
            string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes
            };
            // The cast to int is unchecked unless overflow checking is enabled, so an id beyond
            // the int range wraps to a different value.
            var org = new TaxPayerArchiveFilter()
            {
                RevenueOfficeId = (int)id
            };
            return await TaxCertificatesAsync(taxCertificateFilter, org);
        }
        /// <summary>
        /// Lists certificates of one payer type. A null payerType applies no payer filter.
        /// </summary>
        public async Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByPayerTypeAsync(
            string? payerType,
        DateTime? dateFrom,
            DateTime? dateTo,
            string[] agencyCodes)
        {
            var taxCertificateFilter = new TaxCertificateFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                AgencyCodes = agencyCodes,
                PayerType = payerType
            };
            var org = new TaxPayerArchiveFilter();
            return await TaxCertificatesAsync(taxCertificateFilter, org);
        }
        /// <summary>
        /// Loads the full list with empty filters and returns the first row whose TaxCertificateId
        /// equals id. When none matches it returns a new empty DTO, so callers never get null.
        /// </summary>
        public async Task<TaxCertificateDTO> GetCertificateDetailsByIdAsync(string? id)
        {
            var taxCertificateFilter = new TaxCertificateFilter();
            var org = new TaxPayerArchiveFilter();

            return (await TaxCertificatesAsync(taxCertificateFilter, org))
                .Where(x => x.TaxCertificateId == id).FirstOrDefault() ?? new TaxCertificateDTO();
        }
        /// <summary>
        /// Chooses a source for certificate reads. If the cache table is empty, it uses the cache
        /// service entry when present and otherwise runs the live query. Once the table holds any
        /// row, only the table is read.
        /// </summary>
        public async Task<IEnumerable<TaxCertificateDTO>> TaxCertificatesAsync(
            TaxCertificateFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter) 
        {
            // A single row is enough to switch every read to the table, so a partly filled table
            // answers with only the batches saved so far.
            if (await _taxCertificatesCache.FirstOrDefaultAsync() == null)
            {
                // Only read while the table is empty. This is the entry that
                // CacheCertificatesAsync builds under the same key.
                var _cacheResult = await _cacheService.GetAsync<IEnumerable<TaxCertificateDTO>>(cacheGKey);
                if (_cacheResult == null)
                {
                    // Date and payer type filters are already in this query. The rest are applied
                    // in memory by FilterCacheResult below.
                    var query = GetAllTaxCertificateFilterable(filter);
                    var _utins = query.Select(x => x.Utin).ToHashSet();

                    // The payer service receives the caller's archive filter here, unlike in
                    // CacheCertificatesAsync. .Result blocks until it returns.
                    var _regArchive1 = _payerService.GetFilteredTaxPayerArchivesAsync(filter: taxPayerArchiveFilter, false).Result.ToList();
                    var _regArchive2 = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = _utins });

                    // Keeps payer-service archives that the UTIN-based repository lookup also
                    // returned, matched by Id.
                    var _regArchive = _regArchive1.Where(archive1 => _regArchive2.Any(archive2 => archive2.Id == archive1.Id)).ToList();

                    
                    // Archives without an office name are skipped, and duplicate Ids make
                    // ToDictionary throw. Unmatched UTINs get office id 0 in the mapping below.
                    var revenueOffices =  _regArchive.Where(x=> string.IsNullOrEmpty(x.RevenueOfficeName)==false)
                        .ToDictionary(k=> k.Id.Value,v => new MyOffice { Id = v.RevenueOfficeId, Name = v.RevenueOfficeName.Trim(), LgaID = v.LgaId, LgaName = v.LgaName } );

                    // Live results are filtered in memory with the same rules as the cache copy,
                    // including the caller's office, UTIN and agency-code filters.
                    return FilterCacheResult(query.Select(a => new TaxCertificateDTO
                    {
                        RevenueOfficeId = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].Id : 0,
                        
                        RevenueOfficeName = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].Name : null,
                        LgaId = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].LgaID : null,
                        LgaName = revenueOffices.ContainsKey(a.Utin ?? "~") ? revenueOffices[a.Utin ?? "~"].LgaName : null,
                        AgencyCode = a.AgencyCode,
                        AgencyName = a.AgencyName,
                        PlatformCode = a.PlatformCode,                        
                        CertificateCode = a.CertificateCode,
                        TccNo = a.TccNo,
                        TaxYear = a.TaxYear,
                        TccId = a.TccId,
                        Utin = a.Utin,
                        ExpiryDate = a.ExpiryDate,
                        IssuedDate = a.IssuedDate,
                        MerchantId = a.MerchantId,
                        TaxPayerReferenceNumber = a.TaxPayerReferenceNumber,
                        PeriodID = a.PeriodID,
                        CourtesyTitle = a.CourtesyTitle,
                        Lastname = a.Lastname,
                        Firstname = a.Firstname,
                        Othernames = a.Othernames,
                        Address = a.Address,
                        BusinessName = a.BusinessName,
                        ProcessingStation = a.ProcessingStation,
                        IncomeSource = a.IncomeSource,
                        RevenueCode = a.RevenueCode,
                        RevenueName = a.RevenueName,
                        AssessmentYear = a.AssessmentYear,
                        TaxCertificateId = a.TaxCertificateId,
                        PayerType=a.PayerType
                    }).ToList(), filter, taxPayerArchiveFilter).ToList();
                }
                else
                {
                    // The cached list is filtered with the same rules. AsQueryable over an
                    // in-memory list still runs as LINQ to Objects.
                    return FilterCacheResult(_cacheResult.AsQueryable(), filter, taxPayerArchiveFilter).ToList();
                }
            }
            
            // Table path: the filters run on the cache table, and the rows are mapped back to
            // DTOs. TaxCertificateId and TccNo both come from the stored certificate number.
            // AssessmentYear, CreatedBy, CreatedDate, IsApproved and IsDeleted are not copied, so
            // they keep their defaults.
            return
                (await FilterTableCacheResult(filter, taxPayerArchiveFilter)).Select(e => new TaxCertificateDTO
                {
                    TccId = e.TccId,
                    TccNo = e.Id.Value,
                    MerchantId = e.MerchantId,
                    TaxPayerReferenceNumber = e.TaxPayerReferenceNumber,
                    PeriodID = e.PeriodID,
                    TaxYear = e.TaxYear,
                    Utin = e.Utin,
                    CourtesyTitle = e.CourtesyTitle,
                    Lastname = e.Lastname,
                    Firstname = e.Firstname,
                    Othernames = e.Othernames,
                    Address = e.Address,
                    BusinessName = e.BusinessName,
                    
                    RevenueOfficeId = e.RevenueOfficeId,
                    ProcessingStation = e.ProcessingStation,
                    IncomeSource = e.IncomeSource,
                    IssuedDate = e.IssuedDate,
                    ExpiryDate = e.ExpiryDate,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName,
                    AgencyCode = e.AgencyCode,
                    AgencyName = e.AgencyName,
                    PlatformCode = e.PlatformCode,
                    CertificateCode = e.CertificateCode,
                    
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    TaxCertificateId = e.Id.Value,
                    PayerType=e.PayerType
                }).ToList();
        }

        /// <summary>
        /// Returns the payment history behind one certificate number. Payment detail rows are
        /// joined to their assessments, only approved and non-deleted assessments are kept, and
        /// results are ordered by tax year. A payment whose assessment id has no assessment is
        /// dropped by the inner join.
        /// </summary>
        public async Task<List<TccInfo>> GetCertificateTccHistory(string? tccNo)
        {
            return await _taxCertificatePaymentDetails.Join(_assessments,
                a => a.AssessmentId,
                b => b.AssessmentId,
                (a, b) => new
                {
                    a,
                    b
                })
                .Where(joined => joined.a.TccNo == tccNo && joined.b.IsDeleted == false && joined.b.IsApproved == true)
                .OrderBy(x => x.a.TaxYear)
                .Select(joined => new TccInfo
                {
                    ReceiptNo = joined.a.PaymentReceipt,
                    Year = joined.a.TaxYear,
                    Income = joined.a.TotalIncome,
                    Tax = joined.a.TaxPaid,
                    TccNo = joined.a.TccNo,
                }).ToListAsync().ConfigureAwait(false) ?? [];
        }
        /// <summary>
        /// Holds the office and LGA values looked up for one archive, so each certificate mapping
        /// can read them from the dictionary by UTIN.
        /// </summary>
        private class MyOffice
        {
            public int? Id { get; set; }
            public string? Name { get; set; }
            public string? LgaID { get; set; }
            public string? LgaName { get; set; }
        }
    }

}
