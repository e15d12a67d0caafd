/*
 * Produces dashboard figures from collection records: an overall summary, a breakdown by payment
 * method, and each agency's share of revenue. The summary and breakdown build a CollectionFilter
 * holding the date range and agency codes and a TaxPayerArchiveFilter holding agency locations.
 * They pass both to CollectionReportsLocal with a projection that keeps only PaymentMethod and
 * Amount, then group the rows in memory. The summary and contribution results also carry a budget
 * total, which is the Amount sum of the rows GetBudgetedRevenue returns for the same dates and
 * agencies.
 */
using MIS.Domain.Budgets.Budget.DTOs;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.COP.OfficialProfile;
using MIS.Domain.Identity;
using MIS.Domain.IntergratedLoss;
using MIS.Domain.Params.Agency;
using MIS.Domain.PayerRegistration.Payer;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.PayerRegistration.TaxPayerProfile;
using MIS.Domain.Penalty.PenaltyCalculationArchive;
using MIS.Domain.Penalty.OutStandingPenalty;
using MIS.Domain.Taxation.AssessmentNotice;
using MIS.Domain.Taxation.AssessmentNoticeTracking;
using MIS.Domain.Taxation.ReturnsAssessments;
using Microsoft.EntityFrameworkCore;
using MIS.Infrastructure.Repositories;
using static MIS.Infrastructure.Repositories.GenericRepository;

namespace MIS.Infrastructure.Repositories;

partial class CollectionReportRepository(ApplicationDbContext context) : Repository<CollectionsReportArchive, PaymentId>(context), ICollectionReportRepository
{
    /// <summary>
    /// Returns one summary object: collection total, row count, number of distinct payment methods
    /// and the budget total.
    /// </summary>
    public async Task<CollectionsSummaryDto> GetCollectionsSummaryAsync(
    DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
    {
        // Fetch revenue budget to sum
        var filter = new CollectionFilter
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes
        };
        var taxpayerFilter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations
        };
        var budgetFilter = new MIS.Domain.Budgets.TaxOffice.DTO.BudgetFilter
        {
            AgencyCodes = agencyCodes
        };
        var revenueBudget = await GetBudgetedRevenue(startDate, endDate, agencyCodes);
        var revenueBudgetSum = revenueBudget.Sum(x => x.Amount);
        // Grouping on a constant puts every row into one group, so the sum, the count and the
        // distinct-method count come from one pass. For example, rows of Card 100, Card 50 and
        // Transfer 25 give 175, 3 and 2. With no rows there is no group, and FirstOrDefault
        // returns null.
        var statistics = CollectionReportsLocal(filter, taxpayerFilter, cr => new
        {
            cr.PaymentMethod,
            cr.Amount
        })
            .GroupBy(cr => 1) // Dummy key to calculate overall stats
            .Select(g => new CollectionsSummaryDto
            {
                TotalCollections = g.Sum(cr => cr.Amount),
                TotalCollectionCount = g.Count(),
                PaymentTypeCount = g.GroupBy(cr => cr.PaymentMethod).Count(),
                TotalBudgetAmount = revenueBudgetSum
            }).FirstOrDefault();
        if (statistics == null)
        {
            // With no matching collections the budget total still reports revenueBudgetSum.
            statistics = new CollectionsSummaryDto()
            {
                TotalCollections = 0,
                TotalCollectionCount = 0,
                PaymentTypeCount = 0,
                TotalBudgetAmount = revenueBudgetSum
            };
        }
        return statistics;
    }
    /// <summary>
    /// Returns one row per payment method, each holding the summed amount and the number of
    /// collections for that method.
    /// </summary>
    public async Task<IQueryable<PaymentTypeDistributionDto>> GetPaymentTypeDistributionAsync(
       DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
    {
        // Build the collection filter and call CollectionReports
        var filter = new CollectionFilter
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes
        };
        var taxpayerFilter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = agencyLocations
        };

        // Rows whose PaymentMethod is null form their own group under the label "Unknown Payment
        // Method". For example, Card 100, null 40 and Card 60 give Card with 160 and a count of 2,
        // and Unknown with 40 and a count of 1.
        var _payTyperesults = CollectionReportsLocal(filter, taxpayerFilter, cr => new
        {
            cr.PaymentMethod,
            cr.Amount
        })
                    .GroupBy(cr => cr.PaymentMethod) // Group by PaymentMethod
                    .Select(g => new PaymentTypeDistributionDto
                    {
                        PaymentMethod = g.Key ?? "Unknown Payment Method", // Default for null values
                        Amount = g.Sum(x => x.Amount), // Sum of amounts for the group
                        Count = g.Count() // Count of records in the group
                    }).AsQueryable();
        return _payTyperesults;
    }
    /// <summary>
    /// Pairs each agency's collected amount with its percentage of all collections, and adds the
    /// budget total for the date range.
    /// </summary>
    public async Task<RevenueContributionsResponse> GetRevenueContributionsAsync(
      string[] agencyCodes, DateTime? fromDate, DateTime? toDate, string[] locationCodes)
    {
        // This call receives only the agency codes and the location filter. The dates in this
        // method reach only the budget lookup.
        var contributions = await GetRevenueContributionsLocalAsync( agencyCodes,taxPayerFilter: new() { 
           AgencyLocations = locationCodes,
            
        }); // Existing method to fetch data
                       // Fetch revenue budget to sum
        var filter = new CollectionFilter
        {
            StartDate = fromDate,
            EndDate = toDate,
            AgencyCodes = agencyCodes
        };
        var taxpayerFilter = new TaxPayerArchiveFilter()
        {
            AgencyLocations = locationCodes
        };
        var budgetFilter = new MIS.Domain.Budgets.TaxOffice.DTO.BudgetFilter
        {
            AgencyCodes = agencyCodes
        };
        // Both fromDate and toDate must be set here, because Value on a null DateTime? throws
        // InvalidOperationException.
        var revenueBudget = await GetBudgetedRevenue(fromDate.Value, toDate.Value, agencyCodes);
        var revenueBudgetSum = revenueBudget.Sum(x => x.Amount);

        // Calculate percentage contributions and add revenue sum
        var totalCollections = contributions.Sum(x => x.Amount);
        // Each percentage is the agency's amount divided by the overall total, times 100, rounded
        // to two places. For example, amounts of 200 and 50 give a total of 250, then 80.00 and
        // 20.00. When the total is zero, every percentage is set to 0 so that no division by zero
        // occurs.
        var response = new RevenueContributionsResponse
        {
            TotalCollections = totalCollections,
            RevenueBudgetSum = revenueBudgetSum,
            Contributions = contributions.Select(x => new RevenueContributionDto
            {
                AgencyCode = x.AgencyCode,
                AgencyName = x.AgencyName,
                Amount = x.Amount,
                Percentage = totalCollections > 0 ? Math.Round(x.Amount / totalCollections * 100, 2) : 0
            }).ToList()
        };

        return response;
    }
}
