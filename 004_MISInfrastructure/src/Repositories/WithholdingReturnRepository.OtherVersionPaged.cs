/*
 * Runs a paged Dapper SQL query that lists withholding-return filers for one citizen, together
 * with the sum of their withheld line-item amounts, and saves a batch of withholding-return cache
 * entities through EF Core. GetAllWHTAsync adds each optional filter predicate and its named
 * parameter together, so the two stay in step. It then joins SELECT, WHERE, GROUP BY, ORDER BY and
 * OFFSET/FETCH in that order. PersistAsync chooses insert or update for each entity and commits
 * the whole batch once through the unit of work.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using MIS.Application.Common.Extensions;
using MIS.Application.Consts;
using MIS.Domain.Backgroundjobs;
using MIS.Domain.CacheDBStrategy.PayerRegisteration;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Domain.Common;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using System.Linq.Expressions;

namespace MIS.Infrastructure.Repositories;

public partial class WithholdingReturnRepository : IWithholdingReturnRepository
{


    /// <summary>
    /// Returns at most 50 rows for the requested page, and every result is limited to the payers of
    /// the single citizen given in the filter.
    /// </summary>
    public async Task<List<WithholdingReturnDto>> GetAllWHTAsync(WTHFilter filter)
    {
        var connection = await _dbConnectionFactory.GetOpenConnectionAsync();
        // The LEFT JOIN to line items keeps returns that have no line items, and for those SUM
        // yields NULL as total_tax. Every non-aggregated column listed here must also appear in
        // groupByPart.
        var Query = $@"
                   SELECT                 
                  
						  wt.surNameLatin,
						  wt.firstNameLatin,
						  wt.middleNameLatin,
						  wt.VAT,
						  wt.taxpayerRegistrationNo,
						  wt.startDateFormatted,
						  wt.isWithholdingActive,
						  wt.payerId,
						  payer.legalName,
						  b.nameEn AS locationName,
						  SUM(whr.withheldAmount) AS total_tax

					FROM [dbo].[FilerWHTReturns] wt
					LEFT JOIN [dbo].[FilerWHTReturnLineItems] whr ON whr.whtReturnId = wt.Id

					INNER JOIN [dbo].[Payers] payer ON wt.PayerId = payer.Id
					LEFT JOIN [dbo].[PayerLocations] p ON p.id = payer.locationId
					LEFT JOIN [egov-adhr-vwls].[gap.SyncBranch3] b ON p.mofBranchid = b.branchNo";
        List<string> whereClauses = [];
        // The ordering is fixed and never empty, which SQL Server needs because OFFSET/FETCH is
        // only valid after an ORDER BY.
        List<string> orderBy = ["wt.payerId", "wt.taxpayerRegistrationNo", "wt.startDateFormatted"];
        var parameters = new DynamicParameters();
        // A missing or unparsable CitizenId throws, so whereClauses always holds at least this
        // predicate when it is joined later.
        if (!string.IsNullOrWhiteSpace(filter.CitizenId) && Guid.TryParse(filter.CitizenId, out var citizenId))
        {
            whereClauses.Add("payer.CitizenId= @CitizenId");
            parameters.Add("CitizenId", citizenId);
        }
        else
        {
            throw new Exception("Invalid CitizenId");
        }
        if (filter.BusinessActivityIds is not null && filter.BusinessActivityIds.Length > 0)
        {
            // Dapper expands the array parameter into the IN list. The EXISTS keeps payers with
            // several matching activities from multiplying the grouped rows.
            whereClauses.Add("EXISTS (SELECT 1 FROM [dbo].[PayerBusinessAtivities] pbAct WHERE payer.id=pbAct.PayerId AND  pbAct.BusinessActivityRefId in @BusinessActivityIds)");
            parameters.Add("BusinessActivityIds", filter.BusinessActivityIds);
        }
        if (filter.StartDate.HasValue)
        {
            whereClauses.Add("[EntityStartDate] >=@StartDate");
            parameters.Add("StartDate", filter.StartDate.Value);
        }
        if (filter.EndDate.HasValue)
        {
            whereClauses.Add("([EntityEndDate] <= @EndDate)");
            parameters.Add("EndDate", filter.EndDate);
        }
        if (filter.IsActive.HasValue)
        {
            whereClauses.Add("[IsActive]=@IsActive");
            parameters.Add("IsActive", filter.IsActive.Value);
        }
        if (filter.FromCreationDate.HasValue)
        {
            whereClauses.Add("payer.[EntityCreatedAt] >=@FromCreationDate");
            parameters.Add("FromCreationDate", filter.FromCreationDate.Value);
        }
        if (filter.ToCreationDate.HasValue)
        {
            whereClauses.Add("payer.[EntityCreatedAt] <= @ToCreationDate");
            parameters.Add("ToCreationDate", filter.ToCreationDate);
        }
        if (filter.LocationId.HasValue)
        {
            whereClauses.Add("payer.[LocationId]=@LocationId");
            parameters.Add("LocationId", filter.LocationId);
        }
        if (filter.PayerCategory.HasValue)
        {
            whereClauses.Add("payer.[Category]=@Category");
            parameters.Add("Category", filter.PayerCategory);
        }
        if (filter.PayerLegalType.HasValue)
        {
            whereClauses.Add("payer.[LegalType]=@LegalType");
            parameters.Add("LegalType", filter.PayerLegalType);
        }
        var groupByPart = @" GROUP BY
						
						  wt.surNameLatin,
						  wt.firstNameLatin,
						  wt.middleNameLatin,
						  wt.VAT,
						  wt.taxpayerRegistrationNo,
						  wt.startDateFormatted,
						  wt.isWithholdingActive,
						  wt.payerId,
						  payer.legalName,
						   b.nameEn";

        var filterQuery = string.Empty;
        // Because of the required CitizenId predicate, this branch is always taken.
        if (whereClauses.Count > 0)
        {
            var obj = String.Join(" AND ", whereClauses);
            filterQuery = " WHERE " + obj;
        }
        if (filter.Page < 1)
        {
            throw new Exception("Page number must be greater than or equal to one.");
        }
        var orderByClause = string.Empty;
        if (orderBy.Count > 0)
        {
            orderByClause = " ORDER BY " + String.Join(", ", orderBy);
        }
        var skipRows = 0;
        var maxRows = 50;
        // Page 1 skips 0 rows. For page 3, skipRows is 3*50-50 = 100, so rows 101 to 150 are
        // returned.
        if (filter.Page > 1)
        {
            skipRows = filter.Page * maxRows - maxRows;
        }
        var paginationQuery = $" OFFSET {skipRows} ROWS " + $" FETCH NEXT {maxRows} ROWS ONLY ";
        paginationQuery = String.Concat(orderByClause, paginationQuery);
        // The concatenation order must stay SELECT, WHERE, GROUP BY, ORDER BY, OFFSET/FETCH,
        // because SQL Server rejects any other order.
        Query = String.Concat(Query, filterQuery, groupByPart, paginationQuery, ";");
        // Allows the command up to 60 seconds before it times out.
        var DbResults = await connection.QueryAsync<WithholdingReturnDto>(Query, parameters, commandTimeout: 60);

        return DbResults.ToList();

    }

    public async Task PersistAsync(IEnumerable<WithholdingReturnCache> newData)
    {
        foreach (var entity in newData)
        {
            // Checks the database once per entity. AsNoTracking keeps this check from attaching a
            // copy of the row to the context.
            var exist = await _withholdingReturnCaches.AsNoTracking().AnyAsync(e => e.Id == entity.Id);
            if (exist)
            {
                // Local only searches entities this context already tracks. Copying the values
                // onto a tracked instance avoids attaching a second instance with the same key,
                // which EF Core would reject.
                var entityToUpdate = _withholdingReturnCaches.Local.FirstOrDefault(e => e.Id == entity.Id);
                if (entityToUpdate != null)
                {
                    _withholdingReturnCaches.Entry(entityToUpdate).CurrentValues.SetValues(entity);
                    _withholdingReturnCaches.Update(entityToUpdate);
                }
                else
                {
                    // When no instance is tracked, the incoming entity itself is attached and
                    // marked as modified.
                    _withholdingReturnCaches.Update(entity);
                }
            }
            else
            {
                await _withholdingReturnCaches.AddAsync(entity);
            }
        }

        // Nothing is written until this single save, so the inserts and updates for the whole
        // batch are committed together.
        await _unitOfWork.SaveChangesAsync();
    }

}
