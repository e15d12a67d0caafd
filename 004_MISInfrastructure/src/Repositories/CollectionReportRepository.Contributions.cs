/*
 * Builds revenue totals from collection records filtered by agency codes, a date range and
 * taxpayer locations. Both methods give CollectionReportsLocal a collection filter, a location
 * filter and a projection, then group the projected rows and sum their amounts. One groups per
 * agency and the other per revenue code and agency pair. Each materializes its rows with ToList
 * before returning.
 */
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.Extensions.Options;


namespace MIS.Infrastructure.Repositories
{
    internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>, ICollectionReportRepository
    {
        public async Task<RevenueContributionsResponse> GetTapStatement(string[] agencyCodes, DateTime? fromDate, DateTime? toDate, string[] locationCodes)
        {
            // Nullable dates pass into the filter unchanged.
            var filter = new CollectionFilter { AgencyCodes = agencyCodes, StartDate = fromDate, EndDate = toDate };
            // Location codes go in a separate taxpayer archive filter, not the collection filter.
            var taxPayerfilter = new TaxPayerArchiveFilter { AgencyLocations = locationCodes };
            var bir = _appSettings.Value.BIRCode;
            // Grouping uses only AgencyCode, so each category's label is the agency name on the
            // first row of its group.
            var contributions = CollectionReportsLocal(filter, taxPayerfilter, x => new { x.AgencyCode, x.AgencyName, x.Amount })
                .GroupBy(x => new { x.AgencyCode })
                .Select(g => new RevenueContribution
                {
                    Category = g.FirstOrDefault().AgencyName,
                    Amount = g.Sum(x => x.Amount)
                })
                .ToList();
            return new RevenueContributionsResponse { Contributions = contributions };
        }

        public async Task<IQueryable<CollectionByRevenueTypeReportDto>> GetCollectionByRevenueType(DateTime startDate, DateTime endDate, string? agencyCode, string[] agencyCodes, string[] agencyLocations)
        {
            var filter = new CollectionFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCode == null ? agencyCodes : new[] { agencyCode },
            };
            var taxPayerfilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };
            // TotalCount counts projected rows per revenue code and agency pair, not distinct
            // payments.
            var contributions = CollectionReportsLocal(filter, taxPayerfilter, x => new
                {
                    x.AgencyCode,
                    x.AgencyName,
                    x.RevenueCode,
                    x.RevenueName,
                    x.Amount,
                })
                .GroupBy(r => new
                {
                    r.RevenueCode,
                    r.AgencyCode
                })
                .Select(group => new CollectionByRevenueTypeReportDto
                {
                    RevenueCode = group.Key.RevenueCode,
                    RevenueName = group.FirstOrDefault().RevenueName,
                    AgencyCode = group.Key.AgencyCode,
                    AgencyName = group.FirstOrDefault().AgencyName,
                    TotalAmount = (decimal?)group.Sum(x => x.Amount),
                    TotalCount = (int?)group.Count()
                })
                .ToList()
                .AsQueryable();
            // Because ToList ran before AsQueryable, any operators the caller adds run in memory
            // over these grouped rows.
            return contributions;
        }
    }
}
