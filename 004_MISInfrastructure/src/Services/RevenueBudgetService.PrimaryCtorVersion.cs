/*
 * Compares budgeted against collected revenue for one agency and fiscal year, using a budget
 * repository and a collection report repository. Each method loads the filtered budget rows and
 * collection rows, sums collected amounts in the database, then matches the sums to budget rows in
 * memory by revenue code and agency code. Results are built as in-memory lists and returned
 * through AsQueryable.
 */
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Services;

public class RevenueBudgetService(
    IRevenueBudgetRepository _revenueBudgetRepo,
    ICollectionReportRepository _collectionReportRepo
) : IRevenueBudgetService
{
    public async Task<IQueryable<RevenueBudgetsDto>> GetRevenueBudgetCurrentFiscalYearAsync(string agencyCode, int fiscalYear)
    {
        IQueryable<RevenueBudget> revenueBudgets = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            AgencyCodes = [agencyCode],
            FiscalYear = fiscalYear
        });

        IQueryable<CollectionReportDto> collectionReports = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
        {
            AgencyCodes = [agencyCode],
            Year = fiscalYear
        });

        // Budget rows are loaded into a list so the matching below runs in memory rather than as a
        // database query.
        var projectedRevenues = await revenueBudgets.Select(x => new
        {
            x.AgencyCode,
            x.RevenueCode,
            x.RevenueName,
            x.ProjectedRevenue
        }).ToListAsync();

        // Sums collection amounts per revenue code and agency pair. The name is taken from an
        // arbitrary row of each group, since only code and agency form the key.
        var collectionsSums = await collectionReports
         .GroupBy(c => new
         {
             c.RevenueCode,
             c.AgencyCode
         })
         .Select(g => new
         {
             g.Key.RevenueCode,
             g.FirstOrDefault()!.RevenueName,
             g.Key.AgencyCode,
             TotalAmount = g.Sum(c => c.Amount)
         }).ToListAsync();

        // A budget row with no matching sum gets ActualRevenue 0. If two budget rows share a code
        // pair, each receives the same full sum.
        List<RevenueBudgetsDto> revenueBudgetDto = projectedRevenues.Select(p => new RevenueBudgetsDto
        {
            AgencyCode = p.AgencyCode,
            RevenueCode = p.RevenueCode,
            RevenueName = p.RevenueName,
            ProjectedRevenue = p.ProjectedRevenue,
            ActualRevenue = collectionsSums.FirstOrDefault(c => c.RevenueCode == p.RevenueCode && c.AgencyCode == p.AgencyCode)?.TotalAmount ?? 0
        }).ToList();

        // Adds collected revenue that has no budget row, with ProjectedRevenue 0. Example: budget
        // A=100 and collections A=30, A=20, B=5 give A (100, 50) and B (0, 5).
        IEnumerable<RevenueBudgetsDto> collectionsNotInBudget = collectionsSums
         .Where(cs => !projectedRevenues.Any(p => p.RevenueCode == cs.RevenueCode && p.AgencyCode == cs.AgencyCode))
         .Select(cs => new RevenueBudgetsDto
         {
             AgencyCode = cs.AgencyCode,
             RevenueCode = cs.RevenueCode,
             RevenueName = cs.RevenueName,
             ProjectedRevenue = 0,
             ActualRevenue = cs.TotalAmount
         });

        // Materialized before AsQueryable, so the lazy Where above runs once against the already
        // loaded lists.
        return revenueBudgetDto.Concat(collectionsNotInBudget).ToList().AsQueryable();
    }



    public async Task<IQueryable<MonthlyRevenueBudgetByRevenueDto>> GetMonthlyRevenueBudgetReportByRevenueAsync(
     string revenueCode,
     string agencyCode,
     int fiscalYear)
    {
        IQueryable<RevenueBudget> revenueBudgets = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            AgencyCodes = [agencyCode],
            FiscalYear = fiscalYear,
        });

        IQueryable<CollectionReportDto> collectionReports = await _collectionReportRepo
            .GetCollectionReportsIQueriableAsync(new CollectionFilter
            {
                AgencyCodes = [agencyCode],
                Year = fiscalYear,
                RevenueCodes = [revenueCode]
            });

        // Both values come from the first budget row with this code. With no such row, the name is
        // null and the projected amount is 0.
        string? revenueName = await revenueBudgets.Where(x => x.RevenueCode == revenueCode).Select(x => x.RevenueName).FirstOrDefaultAsync();
        decimal projectedRevenue = await revenueBudgets.Where(x => x.RevenueCode == revenueCode).Select(x => x.ProjectedRevenue).FirstOrDefaultAsync();


        // Grouping adds Month, giving one sum per month.
        var collectionsSums = await collectionReports
             .GroupBy(c => new
             {
                 c.RevenueCode,
                 c.AgencyCode,
                 c.Month
             })
            .Select(g => new
            {
                g.Key.RevenueCode,
                g.Key.AgencyCode,
                g.Key.Month,
                TotalAmount = g.Sum(c => c.Amount)
            }).ToListAsync();

        // Always yields 12 rows, one per month. Each row repeats the same projected value, and a
        // month with no collections gets 0. Months outside 1–12 are dropped.
        IQueryable<MonthlyRevenueBudgetByRevenueDto> revenueBudgetDto = Enumerable.Range(1, 12)
            .Select(month => new MonthlyRevenueBudgetByRevenueDto
            {
                RevenueCode = revenueCode,
                RevenueName = revenueName ?? "",
                FiscalYear = fiscalYear,
                Month = month,
                ProjectedRevenue = projectedRevenue,
                ActualRevenue = collectionsSums.Where(s => s.Month == month).Sum(c => c.TotalAmount)
            })
            .ToList().AsQueryable();

        return revenueBudgetDto;
    }
}
