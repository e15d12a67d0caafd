using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : IRevenueBudgetService
{
    /// <summary>
    /// Returns one line per revenue code that has collections in the range. A code that is only
    /// budgeted gets no line. Null dates are passed on to both filters unchanged.
    /// </summary>
    public async Task<List<RevenueDetailByRevenue>> GetRevenueDetailByRevenueAsync(
         string[] agencyCodes,
         DateTime? startDate,
         DateTime? endDate,
         string[] agencyLocations)
    {
        // Get actual revenue
        var actualsQuery = (await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
            new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            })) as IQueryable<CollectionReportDto>;

        // Get budget data
        var budgetQuery = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            AgencyCodes = agencyCodes,
            FromYear = startDate?.Year,
            ToYear = endDate?.Year,
            AgencyLocations = agencyLocations
        });
        // Grouping and summing run over the repository's collections. The name comes from an
        // arbitrary row in the group, so if one code has several names, any of them may appear.
        // Every group has at least one row, so FirstOrDefault is not null here.
        var actuals = actualsQuery.GroupBy(a => a.RevenueCode)
        .Select(g => new
        {
            RevenueCode = g.Key,
            Revenue = g.FirstOrDefault()!.RevenueName,
            ActualRevenue = g.Sum(a => a.Amount)
        })
        .ToList();

        // Budgets are filtered by whole years, so March–June 2024 matches all of 2024's
        // projections. A null RevenueCode key makes ToDictionary throw.
        var budgets = budgetQuery.GroupBy(b => b.RevenueCode)
            .Select(g => new
            {
                RevenueCode = g.Key,
                BudgetedAmount = g.Sum(b => b.ProjectedRevenue)
            })
            .ToDictionary(b => b.RevenueCode, b => b.BudgetedAmount);

        var result = actuals.Select(a => new RevenueDetailByRevenue
        {
            RevenueCode = a.RevenueCode,
            Revenue = a.Revenue,
            ActualRevenue = a.ActualRevenue,
            BudgetedAmount = a.RevenueCode is null ? 0 : budgets.GetValueOrDefault(a.RevenueCode),
        })
        .ToList();
        return result;
    }
}
