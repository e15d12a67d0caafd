/*
 * Builds budget-versus-actual revenue figures by joining budget rows, collection reports, taxpayer
 * archive records and revenue offices. Results come per revenue office, per revenue code, as a
 * monthly trend and as overall and remittance summaries. GetRevenueDetailsAsync is the base: the
 * fiscal-year GetRevenueSummaryAsync totals its rows. GetRevenueRemittancesAsync uses those totals
 * for the outstanding amount, and both remittance-style summaries are built on it. Collections are
 * tied to an office only through a taxpayer archive record whose Id equals the collection's
 * payment reference. The months map is the only state shared between calls and is filled once in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using MIS.Application.Collections;
using MIS.Application.PayerRegistration;
using MIS.Application.RevenueAndBudget;
using MIS.Application.RevenueAndBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.RevenueOffice.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Users;
using MIS.Application.Abstractions.Data;
using MIS.Application.Dashboard.DTOs;

namespace MIS.Infrastructure.Services
{
    public class RevenueAndBudgetService : IRevenueAndBudgetService
    {
        private readonly IRevenueBudgetTaxOfficeMonthlyRepository _revenueBudgetTaxOfficeMonthlyRepository;
        private readonly ICollectionService _collectionService;
        private readonly IPayerService _payerService;
        private readonly IRevenueOfficeRepository _revenueOfficeRepository;
        private readonly IUserRepository _userRepository;
        private readonly ISqlConnectionFactory _sqlConnectionFactory;
        /// <summary>
        /// Maps month numbers 1 to 12 to English names for both trend series; a month number
        /// outside that range has no entry.
        /// </summary>
        private Dictionary<int, string> months;

        public RevenueAndBudgetService(
            IRevenueBudgetTaxOfficeMonthlyRepository revenueBudgetTaxOfficeMonthlyRepository,
            ICollectionService collectionService,
            IRevenueOfficeRepository revenueOfficeRepository,
            IPayerService payerService,
            IUserRepository userRepository,
            ISqlConnectionFactory sqlConnectionFactory)
        {
            _userRepository = userRepository;
            _sqlConnectionFactory = sqlConnectionFactory;
            _revenueBudgetTaxOfficeMonthlyRepository = revenueBudgetTaxOfficeMonthlyRepository;
            _collectionService = collectionService;
            _revenueOfficeRepository = revenueOfficeRepository;
            _payerService = payerService;
            months = new Dictionary<int, string>
            {
                { 1, "January" },
                { 2, "February" },
                { 3, "March" },
                { 4, "April" },
                { 5, "May" },
                { 6, "June" },
                { 7, "July" },
                { 8, "August" },
                { 9, "September" },
                { 10, "October" },
                { 11, "November" },
                { 12, "December" }
            };
        }

        /// <summary>
        /// Applies no fiscal-year filter, so it returns every year present in budget rows for the
        /// given agencies and locations, each once. Years come back as strings sorted as text,
        /// which matches numeric order for four-digit years.
        /// </summary>
        public async Task<List<string>> GetFiscalYearsAsync(string[] agencyCodes, string[] agencyLocations)
        {
            var budgets = await _revenueBudgetTaxOfficeMonthlyRepository
                .GetFiltrableAllQAsync(new BudgetFilter
                {
                    AgencyCodes = agencyCodes,
                    AgencyLocations = agencyLocations
                });

            return budgets
                .Select(b => b.FiscalYear)
                .Distinct()
                .OrderBy(year => year)
                .ToList();
        }

        /// <summary>
        /// Uses an empty filter, so it covers all collections, asking for distinct combinations of
        /// revenue code, agency code and the payment date's year as text.
        /// </summary>
        private async Task<List<AgencyYearInfo>> GetDistinctAgencyCodesAndYearsAsync()
        {
            var collections = await _collectionService.GetCollectionReportsIQueriableAsync(new CollectionFilter());

            return collections
                .Select(c => new AgencyYearInfo
                {
                    RevenueCode = c.RevenueCode,
                    AgencyCode = c.AgencyCode,
                    Year = c.PaymentDate.Year.ToString()
                })
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Calls the repository's setup once per combination, one after another, so a failure part
        /// way leaves the earlier combinations already set up.
        /// </summary>
        public async Task SetupRevenueOfficeBudget()
        {
            foreach (var info in await GetDistinctAgencyCodesAndYearsAsync())
            {
                await _revenueBudgetTaxOfficeMonthlyRepository.SetupRevenueOfficeBudget(info.AgencyCode, info.RevenueCode, info.Year);
            }
        }

        /// <summary>
        /// Totals the per-office rows from GetRevenueDetailsAsync, so it only counts collections
        /// that were linked to an office. For example, budget 200 and actual 150 give variance -50
        /// and "75%". A third gives "33.33%" because the format keeps at most two decimals. A zero
        /// budget yields "0%" instead of dividing by zero.
        /// </summary>
        public async Task<RevenueSummary> GetRevenueSummaryAsync(
            int fiscalYear,
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyCodes,
            string[] agencyLocations)
        {
            var revenueDetails = await GetRevenueDetailsAsync(fiscalYear, startDate, endDate, agencyCodes, agencyLocations);

            var totalBudgeted = revenueDetails.Sum(rd => rd.BudgetedAmount);
            var totalActual = revenueDetails.Sum(rd => rd.ActualRevenue);
            var variance = totalActual - totalBudgeted;
            var utilization = totalBudgeted > 0
                ? $"{(totalActual / totalBudgeted) * 100:0.##}%"
                : "0%";

            return new RevenueSummary
            {
                TotalBudgetedRevenue = totalBudgeted,
                TotalActualRevenue = totalActual,
                BudgetUtilization = utilization,
                Variance = variance
            };
        }

        /// <summary>
        /// The two series are fetched one after the other and are not aligned: the budget list has
        /// one entry per budget row, while the actual list always has twelve entries.
        /// </summary>
        public async Task<ActualBudgetedRevenueResponse> GetRevenueTrendDataAsync(
            int fiscalYear,
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyCodes,
            string[] agencyLocations)
        {
            var response = new ActualBudgetedRevenueResponse();
            response.BudgetedRevenue = await GetBudgetedRevenue(fiscalYear, startDate, endDate, agencyCodes, agencyLocations);
            response.ActualRevenue = await ActualRevenue(fiscalYear, startDate, endDate, agencyCodes, agencyLocations);
            return response;
        }

        /// <summary>
        /// Emits one entry per budget row without summing, so several offices or revenue codes
        /// budgeted for the same month give several entries with the same month name. The stored
        /// month is converted to a number first, e.g. "3" becomes "March".
        /// </summary>
        private async Task<List<MonthlyRevenue>> GetBudgetedRevenue(
            int fiscalYear,
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyCodes,
            string[] agencyLocations)
        {
            var budgetedRevenue = await _revenueBudgetTaxOfficeMonthlyRepository
                .GetFiltrableAllQAsync(new BudgetFilter
                {
                    AgencyCodes = agencyCodes,
                    AgencyLocations = agencyLocations,
                    FiscalYear = fiscalYear
                });

            return await budgetedRevenue
                .Select(x => new MonthlyRevenue
                {
                    Amount = x.ProjectedRevenue,
                    Month = months[(int)Convert.ToInt16(x.Month)]
                })
                .ToListAsync();
        }

        /// <summary>
        /// Filters collections by agency codes, dates and fiscal year, then spreads their amounts
        /// over a fixed January-to-December list.
        /// </summary>
        private async Task<List<MonthlyRevenue>> ActualRevenue(
            int fiscalYear,
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyCodes,
            string[] agencyLocations)
        {
            var collections = await _collectionService.GetCollectionReportsIQueriableAsync(
                new CollectionFilter
                {
                    AgencyCodes = agencyCodes,
                    StartDate = startDate,
                    EndDate = endDate,
                    Year = fiscalYear
                });

            _ = _payerService.GetFilteredTaxPayerArchivesAsync(
                new TaxPayerArchiveFilter
                {
                    AgencyLocations = agencyCodes
                }, false);

            // Pre-filling all twelve months with zero means months without collections still
            // appear, in calendar order.
            var allMonths = new List<MonthlyRevenue>();
            for (int month = 1; month <= 12; month++)
            {
                allMonths.Add(new MonthlyRevenue
                {
                    Month = months[month],
                    Amount = 0m
                });
            }

            // The query is run once here. A collection in month 3 is added to index 2, "March",
            // and months outside 1 to 12 are skipped.
            foreach (var collection in collections.ToList())
            {
                var month = collection.Month;
                if (month >= 1 && month <= 12)
                {
                    allMonths[month - 1].Amount += collection.Amount;
                }
            }

            return allMonths;
        }

        /// <summary>
        /// Gathers offices, collections, budgets and taxpayers with the same filters, then reports
        /// each office's budget against the collections traced to it.
        /// </summary>
        public async Task<List<RevenueDetail>> GetRevenueDetailsAsync(
            int fiscalYear, 
            DateTime? startDate, 
            DateTime? endDate, 
            string[] agencyCodes, 
            string[] agencyLocations)
        {
            // Get revenue offices
            var revenueOffices = await _revenueOfficeRepository.GetFilterableAllQAsync(
                new RevenueOfficeFilter 
                { 
                    RevenueOfficeCodes = agencyLocations 
                });
            
            // Get collections
            var collections = await _collectionService.GetCollectionReportsIQueriableAsync(
                new CollectionFilter 
                { 
                    AgencyCodes = agencyCodes, 
                    StartDate = startDate, 
                    EndDate = endDate, 
                    Year = fiscalYear 
                });
            
            // Get budgets
            var budgets = await _revenueBudgetTaxOfficeMonthlyRepository
                .GetFiltrableAllQAsync(new BudgetFilter
                {
                    AgencyCodes = agencyCodes,
                    AgencyLocations = agencyLocations,
                    FiscalYear = fiscalYear
                });
            
            // Get taxpayer data
            var taxpayers = await _payerService.GetFilteredTaxPayerArchivesAsync(
                new TaxPayerArchiveFilter
                {
                    AgencyLocations = agencyLocations
                }, true);
            
            // Get collections with payment refs
            var paymentRefs = collections
                .Select(a => new { a.PaymentRefNumber, a.Amount })
                .ToList();
            
            // Keys taxpayers by Id, using "NA" when the Id is null. Two taxpayers sharing an Id,
            // or more than one without an Id, make ToDictionary throw.
            var taxpayerDict = taxpayers.ToDictionary(t => t.Id == null ? "NA" : t.Id.Value);
            
            // Link collections to revenue offices
            var collectionsWithOffices = new List<CollectionReportDto>();
            foreach (var collection in paymentRefs)
            {
                // A null payment reference matches no taxpayer. Collections with no matching
                // taxpayer are dropped and count towards no office's actual revenue.
                if (collection.PaymentRefNumber != null && taxpayerDict.TryGetValue(collection.PaymentRefNumber, out var taxpayer))
                {
                    // The office id is stored as a string so it compares directly with the office
                    // id strings used in the loop below.
                    collectionsWithOffices.Add(new CollectionReportDto
                    {
                        RevenueOfficeId = taxpayer.RevenueOfficeId.ToString(),
                        Amount = collection.Amount
                    });
                }
            }
            
            // Every office returned by the filter gets a row, even one with no budget or
            // collections; such a row shows zeros and "0%".
            var offices = await revenueOffices.ToListAsync();
            var revenueDetails = new List<RevenueDetail>();
            
            foreach (var office in offices)
            {
                // Budget rows belong to an office when their RevenueOfficeCode equals the office
                // id as text. Since budgets is still a query, this sum runs once per office.
                var budgetedAmount = budgets
                    .Where(b => b.RevenueOfficeCode == office.Id.Value.ToString())
                    .Sum(b => b.ProjectedRevenue);
                
                // Sums the in-memory linked collections for this office; a negative variance below
                // means collections fell short of budget.
                var actualAmount = collectionsWithOffices
                    .Where(c => c.RevenueOfficeId == office.Id.Value.ToString())
                    .Sum(c => c.Amount);
                
                var variance = actualAmount - budgetedAmount;
                // For example, budget 1,000 and actual 1,250 give variance 250 and "125%"; a zero
                // or negative budget gives "0%".
                var percentage = budgetedAmount > 0 
                    ? $"{(actualAmount / budgetedAmount) * 100:0.##}%" 
                    : "0%";
                
                revenueDetails.Add(new RevenueDetail
                {
                    RevenueOfficeCode = office.Id.Value.ToString(),
                    RevenueOffice = office.RevenueOfficeName,
                    BudgetedAmount = budgetedAmount,
                    ActualRevenue = actualAmount,
                    Variance = variance,
                    Percentage = percentage
                });
            }
            
            // Budget rows whose office code matches none of the returned offices are left out of
            // every row.
            return revenueDetails;
        }

        /// <summary>
        /// Get revenue details by revenue source
        /// Shows budgeted vs actual by revenue stream
        /// </summary>
        public async Task<List<RevenueDetailByRevenue>> GetRevenueDetailsByRevenueAsync(
            int fiscalYear, 
            DateTime? startDate, 
            DateTime? endDate, 
            string[] agencyCodes, 
            string[] agencyLocations)
        {
            // Get actual collections grouped by revenue
            var collections = await _collectionService.GetCollectionReportsIQueriableAsync(
                new CollectionFilter 
                { 
                    AgencyCodes = agencyCodes, 
                    StartDate = startDate, 
                    EndDate = endDate, 
                    Year = fiscalYear 
                });
            
            // Get budgeted amounts by revenue
            var budgets = await _revenueBudgetTaxOfficeMonthlyRepository
                .GetFiltrableAllQAsync(new BudgetFilter
                {
                    AgencyCodes = agencyCodes,
                    AgencyLocations = agencyLocations,
                    FiscalYear = fiscalYear
                });
            
            // Groups collections by revenue code; the display name is taken from the first row in
            // each group.
            var collectionsByRevenue = collections
                .GroupBy(a => a.RevenueCode)
                .Select(g => new 
                {
                    RevenueCode = g.Key,
                    Revenue = g.FirstOrDefault()!.RevenueName,
                    ActualRevenue = g.Sum(a => a.Amount)
                })
                .ToList();
            
            // Each revenue code appears once after grouping, so the dictionary built from this
            // cannot hit a duplicate key.
            var budgetsByRevenue = budgets
                .GroupBy(b => b.RevenueCode)
                .Select(g => new 
                {
                    RevenueCode = g.Key,
                    BudgetedAmount = g.Sum(b => b.ProjectedRevenue)
                });
            
            // Merge data
            var budgetDict = budgetsByRevenue.ToDictionary(b => b.RevenueCode, b => b.BudgetedAmount);
            
            // Driven by the collection groups only, so a revenue code that has a budget but no
            // collections does not appear in the result.
            var result = collectionsByRevenue
                .Select(c => 
                {
                    // A revenue code with collections but no budget gets a budget of 0, a variance
                    // equal to its actual amount and "0%".
                    var budgetedAmount = budgetDict.TryGetValue(c.RevenueCode, out var budget) 
                        ? budget 
                        : 0m;
                    
                    var variance = c.ActualRevenue - budgetedAmount;
                    var percentage = budgetedAmount > 0 
                        ? (c.ActualRevenue / budgetedAmount) * 100 
                        : 0;
                    
                    return new RevenueDetailByRevenue
                    {
                        RevenueCode = c.RevenueCode,
                        Revenue = c.Revenue,
                        BudgetedAmount = budgetedAmount,
                        ActualRevenue = c.ActualRevenue,
                        Variance = variance,
                        Percentage = $"{percentage:0.##}%"
                    };
                })
                .ToList();
            
            return result;
        }

        /// <summary>
        /// Returns the repository query unexecuted, so callers can add filters before it reaches
        /// the database.
        /// </summary>
        public async Task<IQueryable<RevenueBudgetTaxOfficeMonthly>> GetFiltrableAllQAsync(BudgetFilter budgetFilter)
        {
            return await _revenueBudgetTaxOfficeMonthlyRepository.GetFiltrableAllQAsync(budgetFilter);
        }

        /// <summary>
        /// Holds one agency, revenue code and year combination, with the year kept as text.
        /// </summary>
        private class AgencyYearInfo
        {
            public string AgencyCode { get; set; }
            public string RevenueCode { get; set; }
            public string Year { get; set; }
        }
    
        /// <summary>
        /// Counts distinct agency codes and distinct payer ids among collections in the period. The
        /// staff count is every user from the repository, not limited by dates, agencies or
        /// locations. The null-forgiving operator on agencyCodes only silences the compiler
        /// warning.
        /// </summary>
        public async Task<TotalAccessedTaxpayersDto> GetTotalAccessedTaxpayersAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations)
        {
            // Agencies and taxpayers that paid in the period; the staff are the program's users.
            var collections = await _collectionService.GetCollectionsAsync(startDate, endDate, agencyCodes!, agencyLocations);
            return new TotalAccessedTaxpayersDto
            {
                Agencies = collections.Select(c => c.AgencyCode).Distinct().Count(),
                Taxpayers = collections.Select(c => c.PayerID).Distinct().Count(),
                Staffs = (await _userRepository.GetUsersAsync()).Count()
            };
        }

        /// <summary>
        /// Uses the current time as the end date, so the same start date gives growing totals on
        /// later calls.
        /// </summary>
        public Task<RevenueRemittanceSummary> GetRevenueSummary(DateTime startDate, string?[] agencyCodes, string[] agencyLocations)
            => GetRevenueRemittancesAsync(startDate, DateTime.Now, agencyCodes, agencyLocations);

        /// <summary>
        /// TotalRemitted adds the collection-agent and IGR shares, which cover the same remitted
        /// set split by whether a bank code is present.
        /// </summary>
        public async Task<RevenueSummaryDTO> GetRevenueSummaryAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations)
        {
            var summary = await GetRevenueRemittancesAsync(startDate, endDate, agencyCodes, agencyLocations);
            return new RevenueSummaryDTO
            {
                TotalGenerated = summary.RevenueGenerated,
                TotalOutstanding = summary.Outstanding,
                TotalRemitted = summary.RevenueRemittedByCollectionAgent + summary.RevenueRemittedByIGR,
                TotalRemittanceRejected = summary.RevenueRemittanceRejected,
                TotalRemittancePending = summary.PendingRemittances
            };
        }

        /// <summary>
        /// Hands back whatever the factory creates; nothing in this class disposes it, so the
        /// caller must.
        /// </summary>
        public System.Data.IDbConnection CreateConnection() => _sqlConnectionFactory.CreateConnection();

        /// <summary>
        /// The fiscal year for the budget side is the start date's year; a period from January 2024
        /// to March 2025 is compared against the 2024 budget.
        /// </summary>
        private async Task<RevenueRemittanceSummary> GetRevenueRemittancesAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations)
        {
            var collections = await _collectionService.GetCollectionsAsync(startDate, endDate, agencyCodes!, agencyLocations);
            var budget = await GetRevenueSummaryAsync(startDate.Year, startDate, endDate, agencyCodes!, agencyLocations);

            // Reversed payments and returned cheques are rejected; a cheque whose value date is still
            // ahead is pending. The rest is remitted: by the collecting bank (collection agent) where a
            // bank is named, else straight into the IGR account.
            var rejected = collections.Where(c => c.IsReversed || c.DateChequeReturned != null).ToList();
            // Pending is judged against the time of the call, so a cheque counted as pending now
            // moves to remitted once its value date passes.
            var pending = collections.Except(rejected).Where(c => c.ChequeValueDate > DateTime.Now).ToList();
            var remitted = collections.Except(rejected).Except(pending).ToList();
            // Outstanding is budget minus actual floored at zero: budget 500 and actual 300 give
            // 200, while actual 650 gives 0.
            return new RevenueRemittanceSummary
            {
                RevenueGenerated = collections.Sum(c => c.Amount),
                Outstanding = Math.Max(0, budget.TotalBudgetedRevenue - budget.TotalActualRevenue),
                RevenueRemittedByCollectionAgent = remitted.Where(c => !string.IsNullOrEmpty(c.BankCode)).Sum(c => c.Amount),
                RevenueRemittedByIGR = remitted.Where(c => string.IsNullOrEmpty(c.BankCode)).Sum(c => c.Amount),
                RevenueRemittanceRejected = rejected.Sum(c => c.Amount),
                PendingRemittances = pending.Sum(c => c.Amount)
            };
        }
    }
}
