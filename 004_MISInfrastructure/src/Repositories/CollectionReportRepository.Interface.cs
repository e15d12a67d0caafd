using Microsoft.EntityFrameworkCore;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;

namespace MIS.Infrastructure.Repositories;

/// <summary>
/// The interface members whose bodies stand in the pieces under older names (.TrendsAndAgencies, .Contributions).
/// </summary>
internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>, ICollectionReportRepository
{
    /// <summary>
    /// The cancellation token is not passed on.
    /// </summary>
    public Task<IQueryable<CollectionAgencyDto>> GetCollectionsAgencySummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
        => GetCollectionByAgency(startDate, endDate, agencyCodes, agencyLocations);

    /// <summary>
    /// Null arrays pass through unchanged; the ! only silences the compiler. In the call,
    /// locationCodes moves to the last position.
    /// </summary>
    public Task<RevenueContributionsResponse> GetRevenueContributionsByMDAsAsync(string[]? agencyCodes, string[]? locationCodes, DateTime? fromDate, DateTime? toDate)
        => GetTapStatement(agencyCodes!, fromDate, toDate, locationCodes!);

    /// <summary>
    /// In the call, agencyCode moves ahead of agencyCodes and agencyLocations.
    /// </summary>
    public Task<IQueryable<CollectionByRevenueTypeReportDto>> GetRevenueTypeTransactionsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken)
        => GetCollectionByRevenueType(startDate, endDate, agencyCode, agencyCodes, agencyLocations);

    /// <summary>
    /// The yearly budgets of the agencies spread evenly over the months of the range, one entry per
    /// month (a year's projection / 12 each).
    /// </summary>
    private async Task<List<MonthlyRevenue>> GetBudgetedRevenue(DateTime startDate, DateTime endDate, string[] agencyCodes)
    {
        var budgets = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            AgencyCodes = agencyCodes,
            FromYear = startDate.Year,
            ToYear = endDate.Year
        });
        // The totals are per fiscal year, across all the chosen agencies together.
        var yearly = await budgets
            .GroupBy(b => b.FiscalYear)
            .Select(g => new { Year = g.Key, Amount = g.Sum(b => b.ProjectedRevenue) })
            .ToDictionaryAsync(x => x.Year, x => x.Amount);

        var months = new List<MonthlyRevenue>();
        // This covers every month whose first day is on or before endDate. For 15 Jan to 10 Mar
        // 2024 with a 2024 total of 1,200,000, it gives Jan, Feb and Mar at 100,000 each. A year
        // with no budget gives 0 per month.
        for (var month = new DateTime(startDate.Year, startDate.Month, 1); month <= endDate; month = month.AddMonths(1))
        {
            months.Add(new MonthlyRevenue
            {
                Year = month.Year,
                Month = month.ToString("MMM yyyy"),
                Amount = yearly.TryGetValue(month.Year, out var amount) ? amount / 12 : 0
            });
        }
        return months;
    }
}
