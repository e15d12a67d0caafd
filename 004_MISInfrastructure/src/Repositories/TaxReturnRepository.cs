/*
 * Reads employer PAYE tax returns from a combined SQL Server view, copies them into a local cache
 * table, and turns them into dashboard figures grouped by revenue office, agent, tax type, year
 * and month. SaveTaxReturnsAsync first makes sure the view exists. It then copies the next batch
 * of up to 2000 annual returns and then monthly returns, resuming from the highest ids already in
 * the cache table. TaxReturnsAsync is the shared read path: it uses the cache table when that
 * holds any row, else the distributed cache entry written by CacheTaxReturnsAsync, else the live
 * view with revenue offices looked up from the taxpayer registration archives. Most report methods
 * build a TaxReturnFilter and a TaxPayerArchiveFilter, call TaxReturnsAsync and group the result
 * in memory; the employer detail methods query their own tables directly.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Abstractions.Data;
using MIS.Application.Assessments;
using MIS.Application.WithholdingsReturn;
using MIS.Domain.Abstractions;
using MIS.Domain.CacheDBStrategy.TaxReturns;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;
using MIS.Domain.TaxReturns;
using MIS.Domain.TaxReturns.EmployerAnnual;
using MIS.Domain.WithholdingReturn;
using MIS.Infrastructure.Clock;
using MIS.Infrastructure.Contexts;
using SelfService.Domain.Entities;
using System.Data;
using System.Globalization;

namespace MIS.Infrastructure.Repositories;

/// <summary>
/// Works over two EF Core contexts: the self-service context supplies the view and the employer
/// return tables, and the application context supplies the cache table. The raw SQL that creates
/// the view goes through a separate connection from the factory.
/// </summary>
public class TaxReturnRepository(IOptions<MIS.Infrastructure.Helpers.AppSettings> appSettings,
    IAssessmentService assessmentService, IWithholdingReturnService withholdingReturnService,
    IUnitOfWork unitOfWork, ILogger<TaxReturnRepository> logger, ApplicationDbContext applicationDbContext,
    SelfServiceProviderDbContext context, ITaxpayerPayerRegArchiveRepository taxpayerPayerRegArchives,
    ICacheService cacheService, ISqlConnectionFactory sqlConnectionFactory, IConfiguration configuration,
    IUserContext userContext) : ITaxReturnRepository
{
    private readonly ISqlConnectionFactory _sqlConnectionFactory = sqlConnectionFactory;
    private readonly IConfiguration _configuration = configuration;
    private readonly SelfServiceProviderDbContext _context = context;
    /// <summary>
    /// Sets from the self-service context; the view-backed CombinedTaxReturns set is read only
    /// through AllTaxReturnFilterRecords.
    /// </summary>
    private readonly DbSet<EmployerAnnualReturns> _employerAnnualReturnDetails = context.Set<EmployerAnnualReturns>();
    private readonly DbSet<EmployerMonthlyReturnDetails> _employerMonthlyReturnDetails = context.Set<EmployerMonthlyReturnDetails>();
    private readonly DbSet<CombinedTaxReturns> _combinedTaxReturns = context.Set<CombinedTaxReturns>();
    private readonly ITaxpayerPayerRegArchiveRepository _taxpayerPayerRegArchives = taxpayerPayerRegArchives;
    private readonly ICacheService _cacheService = cacheService;
    private readonly IUserContext _userContext = userContext;
    /// <summary>
    /// The cache table comes from the application context, not the self-service one, so it is read
    /// and written apart from the view whose rows it copies.
    /// </summary>
    private readonly DbSet<TaxReturnCache> _taxReturnCaches = applicationDbContext.Set<TaxReturnCache>();
    private readonly ILogger<TaxReturnRepository> _logger = logger;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    /// <summary>
    /// Same key string that CacheTaxReturnsAsync writes; TaxReturnsAsync reads this key when the
    /// cache table is empty.
    /// </summary>
    private string cacheGKey = "_TaxReturns_Cache";
    private readonly IWithholdingReturnService _withholdingReturnService = withholdingReturnService;
    private readonly IAssessmentService _assessmentService = assessmentService;
    private readonly IOptions<MIS.Infrastructure.Helpers.AppSettings> _appSettings = appSettings;

    private EventId GetEventId(LogFunction logFunction)
    {
        // Pairs the enum's numeric value with its name, so a log entry carries both.
        return new EventId((int)logFunction, logFunction.ToString());
    }

    /// <summary>
    /// The view must exist before either batch queries it, and annual returns are copied before
    /// monthly ones. Each call moves at most 2000 rows of each kind, so a larger backlog takes
    /// several calls.
    /// </summary>
    public async Task SaveTaxReturnsAsync(CancellationToken cancellationToken)
    {
        await CreateViewIfNotExistsAsync();
        await SaveAnnualTaxReturnsAsync(cancellationToken);
        await SaveMonthlyTaxReturnsAsync(cancellationToken);

    }

    private async Task SaveAnnualTaxReturnsAsync(CancellationToken cancellationToken)
    {
        // The resume point is the highest annual return id already cached. When the table has no
        // annual rows, the id is 0 and the filter starts from the first annual return.
        var lastAnnualCacheRecord = _taxReturnCaches
            .Where(ac => ac.EmployeeAnnualReturnsId != null)
            .OrderByDescending(ac => ac.EmployeeAnnualReturnsId)
            .FirstOrDefault();
        // With only LastAnnualId set, the filter keeps rows whose annual id is at least the resume
        // point and sorts them by that id. Monthly rows carry a null annual id, so the comparison
        // drops them. Because the test is >=, the last cached row comes back again, and
        // AddRangeAsync then finds it as existing.
        var taxReturns = AllTaxReturnFilterRecords(new TaxReturnFilter { LastAnnualId = lastAnnualCacheRecord?.EmployeeAnnualReturnsId ?? 0 });
        // Take applies after the sort, so the batch is the 2000 lowest ids from the resume point;
        // ToListAsync is where the database is actually queried.
        var records = await taxReturns.Result.Take(2000).ToListAsync();
        // Distinct agent UTINs of the batch, passed as the archive filter so only archives for
        // these agents are fetched.
        var usernames = records.Select(x => x.TaxAgentUtin).ToList().ToHashSet();
        var _taxPayerArchives = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter()
        {
            AgentUtins = usernames
        });
        // Maps each archive Id to its office and LGA, skipping archives with no office name; the
        // name is trimmed. ToDictionary throws ArgumentException if two archives share an Id.
        var revenueOffices = _taxPayerArchives.Where(x => !String.IsNullOrEmpty(x.RevenueOfficeName))
            .ToDictionary(k => k.Id.Value, v => new MyOffice()
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName
            });
        // Returns are numbered 1, 2, 3 and on in creation order, within this batch only. The
        // office lookup key is the agent UTIN, or "~" when the UTIN is blank, and a UTIN with no
        // entry falls back to the "~" entry. So agent A with an entry gets A's office, while a
        // blank UTIN and an unknown UTIN both get the "~" office. The "0" and "Unknown LGA"
        // defaults apply only on that fallback, when the "~" entry's LGA values are null.
        var filteredTaxReturns = records.OrderBy(x => x.CreatedOn)
            .Select((cr, index) => new TaxReturnDto()
            {
                TaxReturnId = index + 1,
                RevenueOfficeId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].Id :
                revenueOffices["~"].Id,
                RevenueOfficeName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].Name :
                revenueOffices["~"].Name,
                LgaId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].LgaID : revenueOffices["~"].LgaID ?? "0",
                LgaName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].LgaName : revenueOffices["~"].LgaName ?? "Unknown LGA",
                EmployeeAnnualReturnsId = cr.EmployeeAnnualReturnsId,
                EmployerMonthlyReturnsId = cr.EmployerMonthlyReturnsId,
                AgencyCode = cr.AgencyCode,
                AgencyName = cr.AgencyName,
                TaxType = cr.TaxType,
                TaxPayerID = cr.TaxPayerID,
                TaxPayerName = cr.TaxPayerName,
                InstitutionID = cr.InstitutionID,
                TaxAgentUtin = cr.TaxAgentUtin,
                TaxAgentReferenceNumber = cr.TaxAgentReferenceNumber,
                TaxYear = cr.TaxYear,
                PeriodId = cr.PeriodId,
                CreatedOn = cr.CreatedOn,
                ReturnType = cr.ReturnType,
                FiscalPeriodPeriodId = cr.FiscalPeriodPeriodId,
                ClassOfEmployee = cr.ClassOfEmployee,
                WorkedOn = cr.WorkedOn,
                IsDeleted = cr.IsDeleted,
                TotalTax = cr.TotalTax,
                TotalTaxPayable = cr.TotalTaxPayable

            });

        // ToList fixes the numbering before the copy; the TaxReturnCache projection stays lazy and
        // runs only when AddRangeAsync enumerates it. TaxReturnId is not carried into the cache
        // entity.
        var taxReturnCaches = filteredTaxReturns.ToList().Select(e => new TaxReturnCache
        {
            RevenueOfficeId = e.RevenueOfficeId,
            RevenueOfficeName = e.RevenueOfficeName,
            LgaId = e.LgaId,
            LgaName = e.LgaName,
            AgencyCode = e.AgencyCode,
            AgencyName = e.AgencyName,
            TaxType = e.TaxType,
            TaxPayerID = e.TaxPayerID,
            TaxPayerName = e.TaxPayerName,
            InstitutionID = e.InstitutionID,
            TaxAgentUtin = e.TaxAgentUtin,
            TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
            TaxYear = e.TaxYear,
            PeriodId = e.PeriodId,
            CreatedOn = e.CreatedOn,
            ReturnType = e.ReturnType,
            FiscalPeriodPeriodId = e.FiscalPeriodPeriodId,
            ClassOfEmployee = e.ClassOfEmployee,
            WorkedOn = e.WorkedOn,
            IsDeleted = e.IsDeleted,
            TotalTax = e.TotalTax,
            TotalTaxPayable = e.TotalTaxPayable,
            EmployeeAnnualReturnsId = e.EmployeeAnnualReturnsId,
            EmployerMonthlyReturnsId = e.EmployerMonthlyReturnsId
        });
        // A failed save is logged with its stack trace and not rethrown, so the monthly batch
        // still runs after a failed annual one.
        try
        {
            await AddRangeAsync(taxReturnCaches);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, GetEventId(LogFunction.CreateEntity), "Unable To Save Tax Payer Registration Information Async To Local DB - > {Errors}", ex.StackTrace);
        }

    }

    /// <summary>
    /// Mirror of SaveAnnualTaxReturnsAsync for monthly returns, keyed on EmployerMonthlyReturnsId
    /// instead of the annual id.
    /// </summary>
    private async Task SaveMonthlyTaxReturnsAsync(CancellationToken cancellationToken)
    {
        // Highest monthly id already cached; when there is none the resume point is 0, so the
        // first batch starts from the lowest monthly id.
        var lastAnnualCacheRecord = _taxReturnCaches
           .Where(ac => ac.EmployerMonthlyReturnsId != null)
           .OrderByDescending(ac => ac.EmployerMonthlyReturnsId)
           .FirstOrDefault();
        // Annual rows have a null monthly id and fail the >= test, so only monthly returns come
        // back, sorted by monthly id.
        var taxReturns = AllTaxReturnFilterRecords(new TaxReturnFilter { LastMonthlyId = lastAnnualCacheRecord?.EmployerMonthlyReturnsId ?? 0 });
        // Same 2000-row cap as the annual batch; the rest waits for later calls.
        var records = await taxReturns.Result.Take(2000).ToListAsync();
        var usernames = records.Select(x => x.TaxAgentUtin).ToList().ToHashSet();
        var _taxPayerArchives = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter()
        {
            AgentUtins = usernames
        });
        // Same archive-to-office map as the annual batch, with the same rule that a repeated
        // archive Id throws.
        var revenueOffices = _taxPayerArchives.Where(x => !String.IsNullOrEmpty(x.RevenueOfficeName))
            .ToDictionary(k => k.Id.Value, v => new MyOffice()
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName
            });
        // Same creation-order numbering and "~" fallback as the annual batch; the numbering
        // restarts at 1 for this batch.
        var filteredTaxReturns = records.OrderBy(x => x.CreatedOn)
            .Select((cr, index) => new TaxReturnDto()
            {
                TaxReturnId = index + 1,
                RevenueOfficeId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].Id :
                revenueOffices["~"].Id,
                RevenueOfficeName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].Name :
                revenueOffices["~"].Name,
                LgaId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].LgaID : revenueOffices["~"].LgaID ?? "0",
                LgaName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(cr.TaxAgentUtin) ? "~" : cr.TaxAgentUtin].LgaName : revenueOffices["~"].LgaName ?? "Unknown LGA",
                EmployeeAnnualReturnsId = cr.EmployeeAnnualReturnsId,
                EmployerMonthlyReturnsId = cr.EmployerMonthlyReturnsId,
                AgencyCode = cr.AgencyCode,
                AgencyName = cr.AgencyName,
                TaxType = cr.TaxType,
                TaxPayerID = cr.TaxPayerID,
                TaxPayerName = cr.TaxPayerName,
                InstitutionID = cr.InstitutionID,
                TaxAgentUtin = cr.TaxAgentUtin,
                TaxAgentReferenceNumber = cr.TaxAgentReferenceNumber,
                TaxYear = cr.TaxYear,
                PeriodId = cr.PeriodId,
                CreatedOn = cr.CreatedOn,
                ReturnType = cr.ReturnType,
                FiscalPeriodPeriodId = cr.FiscalPeriodPeriodId,
                ClassOfEmployee = cr.ClassOfEmployee,
                WorkedOn = cr.WorkedOn,
                IsDeleted = cr.IsDeleted,
                TotalTax = cr.TotalTax,
                TotalTaxPayable = cr.TotalTaxPayable

            });

        // Lazy projection; it runs when AddRangeAsync enumerates it inside the try block below.
        var taxReturnCaches = filteredTaxReturns.ToList().Select(e => new TaxReturnCache
        {
            RevenueOfficeId = e.RevenueOfficeId,
            RevenueOfficeName = e.RevenueOfficeName,
            LgaId = e.LgaId,
            LgaName = e.LgaName,
            AgencyCode = e.AgencyCode,
            AgencyName = e.AgencyName,
            TaxType = e.TaxType,
            TaxPayerID = e.TaxPayerID,
            TaxPayerName = e.TaxPayerName,
            InstitutionID = e.InstitutionID,
            TaxAgentUtin = e.TaxAgentUtin,
            TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
            TaxYear = e.TaxYear,
            PeriodId = e.PeriodId,
            CreatedOn = e.CreatedOn,
            ReturnType = e.ReturnType,
            FiscalPeriodPeriodId = e.FiscalPeriodPeriodId,
            ClassOfEmployee = e.ClassOfEmployee,
            WorkedOn = e.WorkedOn,
            IsDeleted = e.IsDeleted,
            TotalTax = e.TotalTax,
            TotalTaxPayable = e.TotalTaxPayable,
            EmployeeAnnualReturnsId = e.EmployeeAnnualReturnsId,
            EmployerMonthlyReturnsId = e.EmployerMonthlyReturnsId
        });
        // Errors are logged and not rethrown, as in the annual batch, so SaveTaxReturnsAsync
        // completes even when this save fails.
        try
        {
            await AddRangeAsync(taxReturnCaches);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, GetEventId(LogFunction.CreateEntity), "Unable To Save Tax Payer Registration Information Async To Local DB - > {Errors}", ex.StackTrace);
        }

    }

    /// <summary>
    /// Inserts or updates each cache entity, making one existence query per entity, then commits
    /// everything with a single SaveChangesAsync. An empty sequence still calls SaveChangesAsync.
    /// </summary>
    public async Task AddRangeAsync(IEnumerable<TaxReturnCache> newData)
    {
        // In the existence test a null id on the incoming entity matches any stored value. An
        // entity with annual id 7 and a null monthly id therefore matches any row whose annual id
        // is 7, and an entity with both ids null matches any row.
        foreach (var entity in newData)
        {
            // Check if a record with the same ID exists in the database
            var existingEntityInDb = await _taxReturnCaches.AsNoTracking().AnyAsync(t => (t.EmployeeAnnualReturnsId == entity.EmployeeAnnualReturnsId
            || entity.EmployeeAnnualReturnsId == null) && (t.EmployerMonthlyReturnsId == entity.EmployerMonthlyReturnsId
            || entity.EmployerMonthlyReturnsId == null));

            // The Local check looks only at entities this context already tracks, matches both ids
            // exactly, and does not query the database again.
            if (existingEntityInDb)
            {
                // Check if a record with the same ID already exists in the DbSet
                var existingEntity = _taxReturnCaches.Local
                    .FirstOrDefault(t => t.EmployeeAnnualReturnsId == entity.EmployeeAnnualReturnsId
                    && t.EmployerMonthlyReturnsId == entity.EmployerMonthlyReturnsId);

                // When a tracked match exists, that tracked entity is marked modified and the
                // incoming one is skipped, so the tracked values are the ones saved.
                if (existingEntity != null)
                {
                    _taxReturnCaches.Update(existingEntity);
                    continue;
                }
                // Record with the same ID exists, update it
                _taxReturnCaches.Update(entity);
            }
            else
            {
                // Record with the same ID does not exist, add it
                await _taxReturnCaches.AddAsync(entity);
            }
        }

        // One call commits every add and update made in the loop.
        await _unitOfWork.SaveChangesAsync();
    }
    /// <summary>
    /// Creates the view only when sys.views has no entry for it. An existing view is left as it is,
    /// so edits to this SQL reach only databases that lack the view.
    /// </summary>
    public async Task CreateViewIfNotExistsAsync()
    {
        // The view body sits inside an N'...' literal passed to sp_executesql, which is why its
        // quotes are doubled. Monthly rows come out as MonthlyPAYE with a null annual id. Annual
        // rows come out as AnnualPAYE with a null monthly id, an empty class of employee and a
        // null TotalTaxPayable. UNION drops duplicate rows, and both parts skip deleted returns.
        var sql = @"
            IF NOT EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwMIS_CombinedTaxReturnsView]'))
            EXEC dbo.sp_executesql @statement = N'CREATE VIEW [dbo].[vwMIS_CombinedTaxReturnsView]
            AS
            SELECT ''1'' AS AgencyCode,
             null as EmployeeAnnualReturnsId ,
             EmployerMonthlyReturnsId ,

       ''BOARD OF INTERNAL REVENUE'' AS AgencyName,
       ''MonthlyPAYE'' AS TaxType,
       TaxAgentUtin AS TaxPayerID,
       TaxAgentName AS TaxPayerName,
       InstitutionId AS InstitutionID,
       TaxAgentUtin AS TaxAgentUtin,
       TaxAgentReferenceNumber AS TaxAgentReferenceNumber,
       TaxYear AS TaxYear,
       PeriodId AS PeriodId,
       BatchId AS BatchId,
       CreatedOn AS CreatedOn,
       CreatedBy AS CreatedBy,
       ReturnType AS ReturnType,
       FiscalPeriodPeriodId AS FiscalPeriodPeriodId,
       ClassOfEmployee AS ClassOfEmployee,
       WorkedOn AS WorkedOn,
       IsDeleted AS IsDeleted,
       TotalTaxDeducted AS TotalTax,
       TaxComputed AS TotalTaxPayable
FROM selfservice. employerMonthlyReturns
WHERE 
                    IsDeleted = 0

UNION
SELECT ''1'' AS AgencyCode,
          EmployerReturnsId as EmployeeAnnualReturnsId,
         null as EmployerMonthlyReturnsId ,

       ''BOARD OF INTERNAL REVENUE'' AS AgencyName,
       ''AnnualPAYE'' AS TaxType,
       TaxAgentUtin AS TaxPayerID,
       TaxAgentName AS TaxPayerName,
       InstitutionId AS InstitutionID,
       TaxAgentUtin AS TaxAgentUtin,
       TaxAgentReferenceNumber AS TaxAgentReferenceNumber,
       TaxYear AS TaxYear,
       PeriodId AS PeriodId,
       BatchId AS BatchId,
       CreatedOn AS CreatedOn,
       CreatedBy AS CreatedBy,
       ReturnType AS ReturnType,
       FiscalPeriodPeriodId AS FiscalPeriodPeriodId,
       '''' AS ClassOfEmployee,
       WorkedOn AS WorkedOn,
       IsDeleted AS IsDeleted,
       TotalAmount AS TotalTax,
       null AS TotalTaxPayable
FROM selfservice.employerReturns
WHERE 
IsDeleted = 0
' 
";

        // Uses the SelfServiceProvider connection string, separate from the EF contexts; the
        // finally block disposes the connection even when the SQL fails.
        var connection = _sqlConnectionFactory.GetDbConnection(_configuration.GetConnectionString("SelfServiceProvider"));
        try
        {
            // Opens the connection only when it is closed; a connection that is already open is
            // used as is.
            if (connection.State == ConnectionState.Closed)
            {
                await connection.OpenAsync();
            }
            await connection.ExecuteAsync(sql).ConfigureAwait(false);
        }
        finally
        {
            await connection.DisposeAsync();
        }

    }
    /// <summary>
    /// Stores the full, unfiltered result of the view under the same key TaxReturnsAsync reads,
    /// with the expiry from TimeUtils.MinutesToMidnightUtc. The cached rows carry no revenue office
    /// fields, because the view query does not set them.
    /// </summary>
    public async Task CacheTaxReturnsAsync(CancellationToken cancellationToken)
    {
        string cacheKey = $"_TaxReturns_Cache";

        await _cacheService.SetAsync(cacheKey, async key =>
        {
            // The inner await yields the query and the outer one runs it to a list.
            return await (await AllTaxReturnFilterRecords(new TaxReturnFilter())).ToListAsync();
        }, TimeUtils.MinutesToMidnightUtc());
    }

    /// <summary>
    /// Joins only the start date, end date, agent UTIN and tax type, each after an underscore and
    /// in that order; other filter fields do not change the key. A filter with a start date and
    /// TaxType AnnualPAYE gives "_&lt;start&gt;_AnnualPAYE", with the date formatted by the current
    /// culture.
    /// </summary>
    private string BuildCacheKey(TaxReturnFilter filter)
    {
        string cacheKey = "";
        if (filter.StartDate.HasValue)
        {
            cacheKey += $"_{filter.StartDate}";
        }
        if (filter.EndDate.HasValue)
        {
            cacheKey += $"_{filter.EndDate}";
        }
        if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
        {
            cacheKey += $"_{filter.TaxAgentUtin}";
        }
        if (!string.IsNullOrWhiteSpace(filter.TaxType))
        {
            cacheKey += $"_{filter.TaxType}";
        }

        return cacheKey;
    }

    /// <summary>
    /// Builds a deferred query over the view. Only the view check runs here; the database is
    /// queried when the caller enumerates the result.
    /// </summary>
    public async Task<IQueryable<TaxReturnDto>> AllTaxReturnFilterRecords(TaxReturnFilter filter)
    {
        await CreateViewIfNotExistsAsync();
        var query = _combinedTaxReturns.AsQueryable();
        // Deleted rows are excluded here as well as inside the view.
        query = query.Where(x => x.IsDeleted == false);

        if (filter.RevenueOfficeId != null)
            query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);

        if (filter.TaxYear != null)
            query = query.Where(x => x.TaxYear == filter.TaxYear);
        // LastDate and StartDate are both lower bounds on CreatedOn; when both are set, a row must
        // pass both, so the later of the two decides.
        if (filter.LastDate != null)
            query = query.Where(x => x.CreatedOn >= filter.LastDate.Value);

        if (filter.StartDate != null)
            query = query.Where(x => x.CreatedOn >= filter.StartDate.Value);

        if (filter.EndDate != null)
            query = query.Where(x => x.CreatedOn <= filter.EndDate.Value);

        if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            query = query.Where(x => x.TaxAgentUtin == filter.TaxAgentUtin);

        if (!string.IsNullOrWhiteSpace(filter.TaxType))
            query = query.Where(x => x.TaxType == filter.TaxType);

        // An empty AgencyCodes array means no agency filter, not an empty result.
        if (filter.AgencyCodes != null && filter.AgencyCodes.Length > 0)
            query = query.Where(x => filter.AgencyCodes.Contains(x.AgencyCode));

        if (!string.IsNullOrWhiteSpace(filter.TaxPayerID))
            query = query.Where(x => x.TaxPayerID == filter.TaxPayerID);

        // Resume filters for the batch copy. If both ids are set, the second OrderBy replaces the
        // first and rows sort by monthly id.
        if (filter.LastAnnualId != null)
        {
            query = query.Where(x => x.EmployeeAnnualReturnsId >= filter.LastAnnualId.Value);
            query = query.OrderBy(x => x.EmployeeAnnualReturnsId);

        }

        if (filter.LastMonthlyId != null)
        {
            query = query.Where(x => x.EmployerMonthlyReturnsId >= filter.LastMonthlyId.Value);
            query = query.OrderBy(x => x.EmployerMonthlyReturnsId);

        }

        // The projection sets no TaxReturnId, revenue office or LGA fields; callers that need
        // offices fill them in from the taxpayer archives.
        return query
        .Select(e => new TaxReturnDto
        {
            AgencyCode = e.AgencyCode,
            AgencyName = e.AgencyName,
            TaxType = e.TaxType,
            TaxPayerID = e.TaxPayerID,
            TaxPayerName = e.TaxPayerName,
            InstitutionID = e.InstitutionID,
            TaxAgentUtin = e.TaxAgentUtin,
            TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
            TaxYear = e.TaxYear,
            PeriodId = e.PeriodId,
            CreatedOn = e.CreatedOn,
            ReturnType = e.ReturnType,
            FiscalPeriodPeriodId = e.FiscalPeriodPeriodId,
            ClassOfEmployee = e.ClassOfEmployee,
            WorkedOn = e.WorkedOn,
            IsDeleted = e.IsDeleted,
            TotalTax = e.TotalTax,
            TotalTaxPayable = e.TotalTaxPayable,
            EmployeeAnnualReturnsId = e.EmployeeAnnualReturnsId,
            EmployerMonthlyReturnsId = e.EmployerMonthlyReturnsId,


        })
        .AsQueryable();
    }

    public async Task<TaxReturnDto> GetByIdAsync(string taxPayerID)
    {
        // Reads the live view only, not the cache table or the distributed cache.
        var filter = new TaxReturnFilter { TaxPayerID = taxPayerID };

        var query = await AllTaxReturnFilterRecords(filter);

        // A taxpayer with several returns gets the first of them. It returns an empty DTO, not
        // null, when there are none.
        return query.FirstOrDefault() ?? new TaxReturnDto();

    }

    /// <summary>
    /// In-memory filtering of the list taken from the distributed cache. It has no LastDate or
    /// resume-id filters but adds the archive-filter criteria.
    /// </summary>
    private IEnumerable<TaxReturnDto> FilterCacheResult(IEnumerable<TaxReturnDto> taxReturnDtos, TaxReturnFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {


        var query = taxReturnDtos;

        if (filter.TaxYear != null)
            query = query.Where(x => x.TaxYear == filter.TaxYear);

        if (filter.RevenueOfficeId != null)
            query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);

        if (filter.StartDate != null)
            query = query.Where(x => x.CreatedOn >= filter.StartDate.Value);

        if (filter.EndDate != null)
            query = query.Where(x => x.CreatedOn <= filter.EndDate.Value);

        if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            query = query.Where(x => x.TaxAgentUtin == filter.TaxAgentUtin);

        if (!string.IsNullOrWhiteSpace(filter.TaxType))
            query = query.Where(x => x.TaxType == filter.TaxType);

        if (filter.AgencyCodes != null && filter.AgencyCodes.Length > 0)
            query = query.Where(x => filter.AgencyCodes.Contains(x.AgencyCode));

        if (!string.IsNullOrWhiteSpace(filter.TaxPayerID))
            query = query.Where(x => x.TaxPayerID == filter.TaxPayerID);

        // An office id replaces any caller locations with that one id as text, and this writes
        // back into the caller's filter object. For example, office 5 with locations "2" and "3"
        // filters on "5" only.
        if (taxPayerArchiveFilter.RevenueOfficeId != null)
        {
            taxPayerArchiveFilter.AgencyLocations ??= [];
            taxPayerArchiveFilter.AgencyLocations = ([$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"]);
        }

        // Locations are compared with the row's office id converted to text.
        if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            query = query.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));

        // AgentUtins and AgentUtin each narrow by agent; when both are set, a row must pass both.
        if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            query = query.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.TaxAgentUtin));

        if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            query = query.Where(t => t.TaxAgentUtin == taxPayerArchiveFilter.AgentUtin);

        // ToList runs the chain once, so later grouping does not run the filters again.
        return query.ToList();
    }

    /// <summary>
    /// Same filters as FilterCacheResult, translated to SQL over the cache table. There is no
    /// IsDeleted filter here; the rows were copied from the view, which already drops deleted
    /// returns.
    /// </summary>
    private async Task<IEnumerable<TaxReturnCache>> FilterTableCacheResult(TaxReturnFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {

        var query = _taxReturnCaches.AsQueryable();

        if (filter.RevenueOfficeId != null)
            query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);

        if (filter.TaxYear != null)
            query = query.Where(x => x.TaxYear == filter.TaxYear);

        if (filter.StartDate != null)
            query = query.Where(x => x.CreatedOn >= filter.StartDate.Value);

        if (filter.EndDate != null)
            query = query.Where(x => x.CreatedOn <= filter.EndDate.Value);

        if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            query = query.Where(x => x.TaxAgentUtin == filter.TaxAgentUtin);

        if (!string.IsNullOrWhiteSpace(filter.TaxType))
            query = query.Where(x => x.TaxType == filter.TaxType);

        if (filter.AgencyCodes != null && filter.AgencyCodes.Length > 0)
            query = query.Where(x => filter.AgencyCodes.Contains(x.AgencyCode));

        if (!string.IsNullOrWhiteSpace(filter.TaxPayerID))
            query = query.Where(x => x.TaxPayerID == filter.TaxPayerID);

        // Replaces the caller's locations with the office id, as FilterCacheResult does, and
        // changes the caller's filter object in the same way.
        if (taxPayerArchiveFilter.RevenueOfficeId != null)
            taxPayerArchiveFilter.AgencyLocations = ([$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"]);

        // EF Core translates RevenueOfficeId.Value inside the query to SQL rather than running it,
        // so a row with no office does not throw here; it just fails the match.
        if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            query = query.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.Value.ToString()));

        if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            query = query.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.TaxAgentUtin));

        if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            query = query.Where(t => t.TaxAgentUtin == taxPayerArchiveFilter.AgentUtin);



        return await query.ToListAsync();
    }

    /// <summary>
    /// The office id goes only into the archive filter, where it overrides agencyLocations.
    /// </summary>
    public async Task<IEnumerable<TaxReturnDto>> GetTaxReturnsByRevenueIdDateRangeAsync(int? revenueOfficeId, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {

        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations, RevenueOfficeId = revenueOfficeId };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };


        return (await TaxReturnsAsync(filter, _regArgFilter)).ToList();
    }

    /// <summary>
    /// The agent UTIN is set on both filters, so the same agent condition is applied twice.
    /// </summary>
    public async Task<IEnumerable<TaxReturnDto>> GetTaxPayersByAgentUtinDateRangeAsync(string agentUtin, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations, AgentUtin = agentUtin };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            TaxAgentUtin = agentUtin
        };


        return (await TaxReturnsAsync(filter, _regArgFilter)).ToList();
    }

    /// <summary>
    /// Groups by office alone, and rows with no office form one group with a null id. The name
    /// comes from the group's first row, a null TotalTax counts as zero, and the count is of
    /// returns.
    /// </summary>
    public async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByDateRangeAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };

        var taxReturns = await TaxReturnsAsync(filter, _regArgFilter);

        return taxReturns.GroupBy(x => new { x.RevenueOfficeId })
                .AsEnumerable()
                .Select(g =>
                new TaxOfficeTaxReturnSummaryDto
                {
                    TaxOfficeId = g.Key.RevenueOfficeId,
                    TaxOfficeName = g.FirstOrDefault().RevenueOfficeName,
                    TaxOfficeReturnsAmount = g.Sum(e => e.TotalTax ?? decimal.Zero),
                    TaxOfficeReturnsCount = g.Count()
                })
                .ToList();
    }

    /// <summary>
    /// Groups by office and tax year. Here the count is of distinct agents, not returns: three
    /// returns from two agents in one office and year count as 2.
    /// </summary>
    private async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByTaxTypeAndDateRangeAsync(string taxType, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            TaxType = taxType
        };

        var taxReturns = await TaxReturnsAsync(filter, _regArgFilter);

        return taxReturns.GroupBy(x => new { x.RevenueOfficeId, x.TaxYear })
                .AsEnumerable()
                .Select(g =>
                new TaxOfficeTaxReturnSummaryDto
                {
                    TaxOfficeId = g.Key.RevenueOfficeId,
                    TaxOfficeName = g.FirstOrDefault().RevenueOfficeName,
                    TaxYear = g.Key.TaxYear,
                    TaxOfficeReturnsAmount = g.Sum(e => e.TotalTax ?? decimal.Zero),
                    TaxOfficeReturnsCount = g.Select(x => x.TaxAgentUtin).Distinct().Count()
                })
                .ToList();
    }

    /// <summary>
    /// Narrows to one office and tax year, then groups by agent and year. The office, tax type and
    /// name come from the group's first row, and Count is the number of returns.
    /// </summary>
    private async Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByTaxTypeAndDateRangeAsync(string taxType, int taxYear, int revenueOfficeId, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            TaxType = taxType,
            RevenueOfficeId = revenueOfficeId,
            TaxYear = taxYear
        };

        var taxReturns = await TaxReturnsAsync(filter, _regArgFilter);

        return taxReturns.GroupBy(x => new { x.TaxAgentUtin, x.TaxYear })
                .AsEnumerable()
                .Select(g =>
                new TaxAgentSummaryDto
                {
                    RevenueOfficeId = g.FirstOrDefault()?.RevenueOfficeId,
                    RevenueOfficeName = g.FirstOrDefault()?.RevenueOfficeName,
                    TaxType = g.FirstOrDefault()?.TaxType,
                    TaxAgentUtin = g.Key.TaxAgentUtin,
                    TaxAgentName = g.FirstOrDefault()?.TaxPayerName,
                    TaxYear = g.Key.TaxYear,
                    TotalTax = g.Sum(x => x.TotalTax ?? decimal.Zero),
                    TotalTaxPayable = g.Sum(x => x.TotalTaxPayable ?? decimal.Zero),
                    Count = g.Count()
                })
                .ToList();
    }


    /// <summary>
    /// The literal must match the TaxType that the view writes for monthly rows.
    /// </summary>
    public async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByMonthlyPayeeAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var taxType = "MonthlyPAYE";
        return await GetTaxOfficeReturnsByTaxTypeAndDateRangeAsync(taxType, startDate, endDate, agencyCodes, agencyLocations);
    }

    /// <summary>
    /// The literal must match the TaxType that the view writes for annual rows.
    /// </summary>
    public async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByYearlyPayeeAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var taxType = "AnnualPAYE";
        return await GetTaxOfficeReturnsByTaxTypeAndDateRangeAsync(taxType, startDate, endDate, agencyCodes, agencyLocations);
    }

    /// <summary>
    /// The helper takes the tax year before the office id, the reverse of this method's parameter
    /// order.
    /// </summary>
    public async Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(int revenueOfficeId, int taxYear, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var taxType = "MonthlyPAYE";
        return await GetTaxAgentReturnsByTaxTypeAndDateRangeAsync(taxType, taxYear, revenueOfficeId, startDate, endDate, agencyCodes, agencyLocations);
    }

    /// <summary>
    /// Annual counterpart; the same reordering of tax year and office id applies here.
    /// </summary>
    public async Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(int revenueOfficeId, int taxYear, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var taxType = "AnnualPAYE";
        return await GetTaxAgentReturnsByTaxTypeAndDateRangeAsync(taxType, taxYear, revenueOfficeId, startDate, endDate, agencyCodes, agencyLocations);
    }

    /// <summary>
    /// Reads the annual return detail table directly, bypassing the view and both caches. The agent
    /// UTIN is wrapped in the TaxAgentUtin value type for the comparison; the tax year is always
    /// applied, the dates only when given.
    /// </summary>
    public async Task<IEnumerable<EmployerAnnualReturnSummaryDto>> GetEmployerAnnualReturnsByAgentUtinAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear)
    {
        var query = from e in _employerAnnualReturnDetails
                    where e.TaxAgentUtin != default(TaxAgentUtin)
                          && e.TaxAgentUtin == new TaxAgentUtin(agentUtin)
                    select e;

        if (startDate.HasValue)
        {
            query = query.Where(e => e.CreatedOn >= startDate.Value);
        }

        if (endDate.HasValue)
        {
            query = query.Where(e => e.CreatedOn <= endDate.Value);
        }
        query = query.Where(e => e.TaxYear == taxYear);

        var results = await query.ToListAsync().ConfigureAwait(false);
        // Serial numbers start at 1 in the order the database returned the rows; there is no
        // OrderBy, so that order is not fixed.
        var mapResult = results.Select((e, index) => new EmployerAnnualReturnSummaryDto()
        {
            SerialNumber = index + 1,
            PayerUtin = e.TaxPayerUtin.Value,
            Surname = e.Surname,
            OtherNames = e.Othernames,
            TaxAgentUtin = e.TaxAgentUtin.Value,
            Months = e.Months,
            BasicSalary = e.BasicSalary,
            HousingAllowance = e.HousingAllowance,
            TransportAllowance = e.TransportAllowance,
            OtherAllowances = e.OtherAllowances,
            TotalIncome = e.TotalIncome,
            PensionContribution = e.PensionContribution,
            NHF = e.NHF,
            TaxDeducted = e.TaxDeducted,
            TaxRemitted = e.TaxRemitted
        }).ToList();




        return mapResult;
    }

    /// <summary>
    /// Monthly counterpart over the monthly detail table; a null or empty agent UTIN throws
    /// ArgumentException before any query runs.
    /// </summary>
    public async Task<IEnumerable<EmployerMonthlyReturnSummaryDto>> GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear)
    {
        if (string.IsNullOrEmpty(agentUtin))
        {
            throw new ArgumentException("Payer UTIN cannot be null or empty", nameof(agentUtin));
        }

        var query = from e in _employerMonthlyReturnDetails
                    where e.TaxAgentUtin != default(string)
                          && e.TaxAgentUtin == agentUtin
                    select e;

        if (startDate.HasValue)
        {
            query = query.Where(e => e.CreatedOn >= startDate.Value);
        }

        if (endDate.HasValue)
        {
            query = query.Where(e => e.CreatedOn <= endDate.Value);
        }
        query = query.Where(e => e.TaxYear == taxYear);

        var results = await query.ToListAsync().ConfigureAwait(false);
        // Same 1-based serial numbering in database order as the annual detail method.
        var mapResult = results.Select((e, index) => new EmployerMonthlyReturnSummaryDto()
        {
            SerialNumber = index + 1,
            PayerUtin = e.TaxPayerUtin,
            Surname = e.Surname,
            OtherNames = e.Othernames,
            TaxAgentUtin = e.TaxAgentUtin,
            TotalMonthIncome = e.TotalMonthIncome,
            TotalDeductions = e.TotalDeductions,
            Reliefs = e.Reliefs,
            TaxDeducted = e.TaxDeducted,
            TaxPayable = e.TaxPayable,
            NetTax = e.NetTax,
            PeriodValue = e.PeriodValue,
            TaxYear = e.TaxYear,
            MonthId = e.MonthId,
            ClassOfEmployee = e.ClassOfEmployee
        }).ToList();




        return mapResult;
    }

    /// <summary>
    /// Cached per user. BuildCacheKey adds nothing for an empty filter, so the key is the base
    /// alone; on a miss the whole live view is read.
    /// </summary>
    public async Task<IEnumerable<TaxReturnDto>> GetAllAsync()
    {
        var filter = new TaxReturnFilter();
        string baseCacheKey = $"_TaxReturns_{_userContext.UserId}";
        string cacheKey = BuildCacheKey(filter);
        cacheKey = baseCacheKey + cacheKey;
        return await _cacheService.GetAsync(cacheKey, async key =>
        {
            var query = await AllTaxReturnFilterRecords(filter);
            var result = query.ToList();
            return result;
        });
    }

    /// <summary>
    /// Combines the PAYE, withholding and direct assessment totals. The result is cached under the
    /// revenue code, user id, date range and tax type; the agency codes and locations are not part
    /// of the key.
    /// </summary>
    public async Task<SummaryData> GetSummaryDataAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var direct_assessement_revenue_code = _appSettings.Value.DirectAssessementRevenueCode;
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };
        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            TaxType = "AnnualPAYE"
        };
        string baseCacheKey = $"_GetSummaryDataAsync_{direct_assessement_revenue_code}_{_userContext.UserId}_";
        string cacheKey = BuildCacheKey(filter);
        cacheKey = baseCacheKey + cacheKey;

        return await _cacheService.GetAsync(cacheKey, async key =>
        {


            // Assessments use the same dates and agency codes plus a revenue code, which becomes
            // "401-2(I)" when the setting is null.
            var filterParams = new MIS.Domain.Assessments.Assessment.DTOs.AssessmentFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes,
                RevenueCode = (direct_assessement_revenue_code ?? "401-2(I)"),
            };

            var assessments = await _assessmentService.AssessmentsAsync(_regArgFilter, filterParams);
            // Grouping on a constant yields one group or none; when there are no assessments, the
            // anonymous fallback supplies a zero amount and a zero count.
            var assessments_stat = assessments.GroupBy(a => true)
                                             .Select(g => new
                                             {
                                                 TotalAmount = g.Sum(x => x.Amount ?? decimal.Zero),
                                                 Count = g.Count()
                                             })
                                            .SingleOrDefault() ?? new { TotalAmount = decimal.Zero, Count = 0 };

            // Only AnnualPAYE returns feed the PAYE figures. FilingComplianceRate is the average,
            // over these returns, of TotalTax × 100 / TotalTaxPayable, with 0 for a return whose
            // payable is null or not positive. For example, returns of 50 of 100 and 30 with no
            // payable give 50 and 0, which average to 25.
            var retRecord = await TaxReturnsAsync(filter, _regArgFilter);

            // The withholding summary takes only the dates, not agency codes or locations; a null
            // result is replaced by zeros.
            var wthRecords = await _withholdingReturnService.GetWhtSummaryAsync(startDate, endDate);

            if (wthRecords == null)
            {
                wthRecords = new WithholdingSummaryDto
                {
                    TotalWithholdingAmount = decimal.Zero,
                    ComplianceRate = decimal.Zero,
                    TotalWithholdingCount = 0
                };
            }

            // Grouping on a constant gives one group, or none when there are no returns. With no
            // returns, the fallback zeroes the PAYE figures and keeps the withholding and assessment
            // figures fetched above.
            var summaryData = retRecord.GroupBy(x => 1)
                .Select(g => new SummaryData()
                {
                    PAYETaxReturnAmount = g.Sum(x => x.TotalTax ?? decimal.Zero),
                    PAYETaxReturnCount = g.Count(),
                    FilingComplianceRate = g.Average(r =>
                        (r.TotalTaxPayable ?? 0) > 0
                            ? ((r.TotalTax ?? 0) * 100) / (r.TotalTaxPayable ?? 1)
                            : 0),
                    WHTReturnAmount = wthRecords.TotalWithholdingAmount,
                    WHTReturnCount = wthRecords.TotalWithholdingCount,
                    DAReturnCount = assessments_stat.Count,
                    DAReturnAmount = assessments_stat.TotalAmount
                })
                .SingleOrDefault() ?? new SummaryData()
                {
                    DAReturnCount = assessments_stat.Count,
                    DAReturnAmount = assessments_stat.TotalAmount,
                    FilingComplianceRate = decimal.Zero,
                    PAYETaxReturnAmount = decimal.Zero,
                    PAYETaxReturnCount = 0,
                    WHTReturnAmount = wthRecords.TotalWithholdingAmount,
                    WHTReturnCount = wthRecords.TotalWithholdingCount
                };



            return summaryData;
        });
    }






    /// <summary>
    /// Groups non-deleted returns by tax type; Sum over the nullable TotalTax skips nulls.
    /// </summary>
    public async Task<IEnumerable<TaxCategoryDto>> GetTaxCategoriesAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
        };

        var retRecord = await TaxReturnsAsync(filter, _regArgFilter);

        return retRecord.Where(t => t.IsDeleted == false).GroupBy(t => t.TaxType)
            .Select(g => new TaxCategoryDto
            {
                TaxType = g.Key,
                TotalTax = g.Sum(t => t.TotalTax),
                Count = g.Count()
            })
            .ToList();
    }

    /// <summary>
    /// Gives each year's share of all non-deleted returns as a fraction, not a percentage: 3
    /// returns in one year and 1 in another give 0.75 and 0.25. A return with no tax year throws
    /// InvalidOperationException at Value.
    /// </summary>
    public async Task<IEnumerable<FilingRateDto>> GetFilingRatesAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };

        var retRecord = await TaxReturnsAsync(filter, _regArgFilter);

        return retRecord.Where(t => t.IsDeleted == false).GroupBy(t => t.TaxYear)
            .Select(g => new FilingRateDto
            {
                TaxYear = g.Key.Value,
                FilingRate = (decimal)g.Count() / retRecord.Count(t => t.IsDeleted == false)
            })
            .ToList();
    }

    public async Task<TaxTrendDto> GetTaxReturnTrendsAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };

        // All tax types are included here, not only AnnualPAYE.
        var retRecord = await TaxReturnsAsync(filter, _regArgFilter);

        // CreatedOn.Value throws InvalidOperationException for a return without a creation date.
        // Results are sorted by year, then by month. Month names follow the current culture.
        var query = retRecord
        .Where(t => t.IsDeleted == false)
        .GroupBy(t => new { Year = t.CreatedOn.Value.Date.Year, Month = t.CreatedOn.Value.Date.Month })
        .Select(g => new
        {
            g.Key.Year,
            g.Key.Month,
            Label = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(g.Key.Month)} {g.Key.Year}",
            TotalTax = g.Sum(t => t.TotalTax) ?? 0,
            Count = g.Count()
        })
        .OrderBy(x => x.Year).ThenBy(x => x.Month).ToList();

        // The three arrays share one index per month, so Labels[i], Data[i] and CountData[i]
        // describe the same month. Months with no returns are left out rather than zero-filled.
        var data = new TaxTrendDto
        {
            Labels = query.Select(d => d.Label).ToArray(),
            Data = query.Select(d => d.TotalTax).ToArray(),
            CountData = query.Select(d => d.Count).ToArray()
        };

        return data;
    }

    /// <summary>
    /// Always returns three entries in a fixed order, built from GetSummaryDataAsync and therefore
    /// from its cache; a category with no data carries zeros.
    /// </summary>
    public async Task<IEnumerable<TaxCategoryDto>> GetTaxCategoriesCombinedAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var summaryData = await GetSummaryDataAsync(startDate, endDate, agencyCodes, agencyLocations);
        var lst = new List<TaxCategoryDto>
            {
                new
                () {
                    TaxType = "PAYE Returns",
                    Count = summaryData.PAYETaxReturnCount,
                    TotalTax = summaryData.PAYETaxReturnAmount
                },
                new
                () {
                    TaxType = "Withholding Returns",
                    Count = summaryData.WHTReturnCount,
                    TotalTax = summaryData.WHTReturnAmount
                },
                new
                () {
                    TaxType = "Direct Assessment Returns",
                    Count = summaryData.DAReturnCount,
                    TotalTax = summaryData.DAReturnAmount
                }
            };
        return lst;
    }

    /// <summary>
    /// Builds three monthly series, for direct assessments, PAYE and withholding, over one shared
    /// list of months so that they line up.
    /// </summary>
    public async Task<MonthlyReturnTrendResponseCombined> GetCombinedTaxReturnTrendsAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        var _regArgFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };

        var filter = new TaxReturnFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            TaxType = "AnnualPAYE"
        };

        var assesmentFilter = new MIS.Domain.Assessments.Assessment.DTOs.AssessmentFilter()
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes
        };

        var withHoldingFilter = new MIS.Domain.WithholdingReturn.WTHFilter()
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };

        // Assessments are grouped by the month of DateCreated, and each month's Amount values are
        // summed with null counted as zero.
        var assessments = await _assessmentService.AssessmentsAsync(_regArgFilter, assesmentFilter);

        // Both dates must be set, because .Value throws InvalidOperationException when either is
        // null.
        var allMonthsInRange = GetMonthsInRange(startDate.Value, endDate.Value);
        var groupedData = assessments
            .GroupBy(a => new { Year = a.DateCreated.Value.Year, Month = a.DateCreated.Value.Month })
            .Select(g => new
            {
                g.Key.Year,
                g.Key.Month,
                TotalAmount = g.Sum(x => x.Amount ?? decimal.Zero),
                TotalAmountPaid = g.Sum(x => x.AmountPaid ?? decimal.Zero)
            })
            .ToList();
        // Every month in range gets an entry, and months with no data are 0. The sort parses the
        // label with the current culture, the one that built it.
        var assessmentTrends = allMonthsInRange
            .Select(month => new TrendData { Year = month.Year, Month = $"{DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(month.Month)} {month.Year}", Amount = groupedData.FirstOrDefault(g => g.Year == month.Year && g.Month == month.Month)?.TotalAmount ?? decimal.Zero })
            .OrderBy(x => DateTime.ParseExact(x.Month, "MMM yyyy", CultureInfo.CurrentCulture)).ToList();

        // The PAYE series uses AnnualPAYE returns only, grouped by creation month.
        var retRecord = await TaxReturnsAsync(filter, _regArgFilter);

        var query = retRecord
        .Where(t => t.IsDeleted == false)
        .GroupBy(t => new { Year = t.CreatedOn.Value.Date.Year, Month = t.CreatedOn.Value.Date.Month })
        .Select(g => new
        {
            g.Key.Year,
            g.Key.Month,
            TotalAmount = g.Sum(t => t.TotalTax) ?? 0
        })
        .ToList();

        var PAYEReturnTrend = allMonthsInRange
            .Select(month => new TrendData { Year = month.Year, Month = $"{DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(month.Month)} {month.Year}", Amount = query.FirstOrDefault(g => g.Year == month.Year && g.Month == month.Month)?.TotalAmount ?? decimal.Zero })
            .OrderBy(x => DateTime.ParseExact(x.Month, "MMM yyyy", CultureInfo.CurrentCulture))
            .ToList();

        // Withholding returns are grouped by creation month and summed on AmountWithHeld.
        var wths = await _withholdingReturnService.WithholdingsAsync(withHoldingFilter, _regArgFilter);

        var queries = wths
        .GroupBy(t => new { Year = t.CreatedOn.Value.Date.Year, Month = t.CreatedOn.Value.Date.Month })
        .Select(g => new
        {
            g.Key.Year,
            g.Key.Month,
            TotalAmount = g.Sum(t => t.AmountWithHeld) ?? 0
        })
        .ToList();


        // Months with no withholding data get 0, as in the other two series.
        var withHoldingTrend = allMonthsInRange
            .Select(month => new TrendData { Year = month.Year, Month = $"{DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(month.Month)} {month.Year}", Amount = queries.FirstOrDefault(g => g.Year == month.Year && g.Month == month.Month)?.TotalAmount ?? decimal.Zero })
            .OrderBy(x => DateTime.ParseExact(x.Month, "MMM yyyy", CultureInfo.CurrentCulture))
            .ToList();

        // Each series has one entry per month from GetMonthsInRange, sorted in date order.
        return new MonthlyReturnTrendResponseCombined { DATrend = assessmentTrends, PAYETrend = PAYEReturnTrend, WithHoldingTrend = withHoldingTrend };
    }

    /// <summary>
    /// Lists each (year, month) pair from the start date's month up to and including the month of
    /// dateTo, stepping from the first day of each month. A start on the 15th and an end on the 2nd
    /// of the month two months later gives three months. An end before the first day of the start
    /// month gives an empty list.
    /// </summary>
    private List<(int Year, int Month)> GetMonthsInRange(DateTime dateFrom, DateTime dateTo)
    {
        var months = new List<(int Year, int Month)>();
        for (DateTime date = new DateTime(dateFrom.Year, dateFrom.Month, 1); date <= dateTo; date = date.AddMonths(1))
        {
            months.Add((date.Year, date.Month));
        }
        return months;
    }

    /// <summary>
    /// Picks the data source: the cache table if it has any row, else the distributed cache entry,
    /// else the live view. The filter applies on every path. On the first two paths the archive
    /// filter also removes rows; on the live path it only decides which rows get office details.
    /// </summary>
    public async Task<IEnumerable<TaxReturnDto>> TaxReturnsAsync(TaxReturnFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        // A single row is enough to switch reads to the cache table, whether or not the copy is
        // complete.
        var taxReturnCacheInDB = await _taxReturnCaches.FirstOrDefaultAsync();

        if (taxReturnCacheInDB is null)
        {
            // Check if the cache is here
            var taxReturns = await _cacheService.GetAsync<IEnumerable<TaxReturnDto>>(cacheGKey);

            if (taxReturns == null)
            {
                // Cache not available. Proceed with filtering data from the db
#pragma warning disable CS4014
                var query = AllTaxReturnFilterRecords(filter);
                
#pragma warning restore CS4014
                // Runs the query once just to collect agent UTINs; the projection below runs it a
                // second time.
                var usernames = await query.Result.Select(x => x.TaxAgentUtin).ToListAsync();
                // Archives for the agents found in the result, passed as a set so each UTIN
                // appears once.
                var _regArchive2 = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = usernames.ToHashSet() });
                // Archives matching the caller's filter, obtained by blocking on Result.
                var _regArchive = _taxpayerPayerRegArchives.GetFilteredTaxPayerArchivesAsync(taxPayerArchiveFilter, false).Result.ToList();

                // Keeps only the caller-filter archives that also belong to agents in the result,
                // matched by Id.
                var intersectResults = _regArchive.Where(archive1 => _regArchive2.Any(archive2 => archive2.Id == archive1.Id)).ToList();

                var revenueOffices = intersectResults.Where(x => !String.IsNullOrEmpty(x.RevenueOfficeName))
                    .ToDictionary(k => k.Id.Value, v => new MyOffice()
                    {
                        Id = v.RevenueOfficeId,
                        Name = v.RevenueOfficeName.Trim(),
                        LgaID = v.LgaId,
                        LgaName = v.LgaName
                    });
                // Only a null UTIN uses the "~" key. An agent with no entry keeps null office and
                // LGA fields, and its row is still returned.
                var filteredTaxReturns = query.Result.Select(cr => new TaxReturnDto
                {
                    TaxReturnId = cr.TaxReturnId,
                    RevenueOfficeId = revenueOffices.ContainsKey(cr.TaxAgentUtin ?? "~") ? revenueOffices[cr.TaxAgentUtin ?? "~"].Id :
                    null,
                    RevenueOfficeName = revenueOffices.ContainsKey(cr.TaxAgentUtin ?? "~") ? revenueOffices[cr.TaxAgentUtin ?? "~"].Name : null,
                    LgaId = revenueOffices.ContainsKey(cr.TaxAgentUtin ?? "~") ? revenueOffices[cr.TaxAgentUtin ?? "~"].LgaID : null,
                    LgaName = revenueOffices.ContainsKey(cr.TaxAgentUtin ?? "~") ? revenueOffices[cr.TaxAgentUtin ?? "~"].LgaName : null,
                    AgencyCode = cr.AgencyCode,
                    AgencyName = cr.AgencyName,
                    TaxType = cr.TaxType,
                    TaxPayerID = cr.TaxPayerID,
                    TaxPayerName = cr.TaxPayerName,
                    InstitutionID = cr.InstitutionID,
                    TaxAgentUtin = cr.TaxAgentUtin,
                    TaxAgentReferenceNumber = cr.TaxAgentReferenceNumber,
                    TaxYear = cr.TaxYear,
                    PeriodId = cr.PeriodId,
                    CreatedOn = cr.CreatedOn,
                    ReturnType = cr.ReturnType,
                    FiscalPeriodPeriodId = cr.FiscalPeriodPeriodId,
                    ClassOfEmployee = cr.ClassOfEmployee,
                    WorkedOn = cr.WorkedOn,
                    IsDeleted = cr.IsDeleted,
                    TotalTax = cr.TotalTax,
                    TotalTaxPayable = cr.TotalTaxPayable

                }).ToList();


                return filteredTaxReturns;
            }
            else
            {
                // AsQueryable over the cached list keeps the filtering in memory.
                var response = FilterCacheResult(taxReturns.AsQueryable(), filter, taxPayerArchiveFilter);
                return response;
            }
        }
        else
        {
            // Cache-table rows are mapped without TaxReturnId or the LGA fields.
            var filteredTaxReturns = (await FilterTableCacheResult(filter, taxPayerArchiveFilter)).Select(a => new TaxReturnDto()
            {
                RevenueOfficeId = a.RevenueOfficeId,
                RevenueOfficeName = a.RevenueOfficeName,
                AgencyCode = a.AgencyCode,
                AgencyName = a.AgencyName,
                TaxType = a.TaxType,
                TaxPayerID = a.TaxPayerID,
                TaxPayerName = a.TaxPayerName,
                InstitutionID = a.InstitutionID,
                TaxAgentUtin = a.TaxAgentUtin,
                TaxAgentReferenceNumber = a.TaxAgentReferenceNumber,
                TaxYear = a.TaxYear,
                PeriodId = a.PeriodId,
                CreatedOn = a.CreatedOn,
                ReturnType = a.ReturnType,
                FiscalPeriodPeriodId = a.FiscalPeriodPeriodId,
                ClassOfEmployee = a.ClassOfEmployee,
                WorkedOn = a.WorkedOn,
                IsDeleted = a.IsDeleted,
                TotalTax = a.TotalTax,
                TotalTaxPayable = a.TotalTaxPayable
            });
            return filteredTaxReturns.ToList();
        }

    }

    /// <summary>
    /// Holds one archive's office and LGA; it is the value type of the office dictionaries above.
    /// </summary>
    private class MyOffice
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string LgaID { get; set; }
        public string LgaName { get; set; }
    }
}
