/*
 * Builds revenue dashboard figures for a date range: overall assessment totals, month-by-month
 * trends of assessments and collections, revenue offices ranked by amount or count, per-office
 * assessment and collection details, and raw row lists for one office. Each public method builds
 * an assessment or collection filter from the dates and agency codes, plus a taxpayer archive
 * filter from the agency locations. It then loads rows through the assessment or collection report
 * repository and aggregates them in memory with LINQ. The trend methods share GetMonthsInRange, so
 * every month in the range gets an entry even when it has no rows. The summary and combined-trend
 * methods filter on the BIRCode from AppSettings instead of the caller's agency codes.
 */
using System.Globalization;
using MIS.Application.InternalRevenue;
using MIS.Application.InternalRevenue.DTOs;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Application.Abstractions.Authentication;
using Microsoft.Extensions.Localization;
using MIS.Domain.Abstractions;
using MIS.Infrastructure.Helpers;
using Microsoft.Extensions.Options;
using MIS.Application.PayerRegistration;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Application.Abstractions.Caching;

namespace MIS.Infrastructure.Services
{
    public class InternalRevenueService : IInternalRevenueService
    {
        private readonly IAssessmentRepository _assessmentRepo;
        private readonly ICollectionReportRepository _collectionReportRepo;

        private readonly IUserContext _userContext;
        private readonly IPayerService _payerService;
        private readonly ICacheService _cacheService;
        /// <summary>
        /// Read on each call in the methods that filter by the configured BIRCode.
        /// </summary>
        private readonly IOptions<AppSettings> _appSettings;


        public InternalRevenueService(
            IOptions<AppSettings> appSettings
            , IAssessmentRepository assessmentRepo
            , ICollectionReportRepository collectionReportRepo

            , IUserContext userContext
            , IPayerService payerService
            , ICacheService cacheService

            )
        {
            _assessmentRepo = assessmentRepo;
            _collectionReportRepo = collectionReportRepo;

            _userContext = userContext;
            _payerService = payerService;
            _cacheService = cacheService;
            _appSettings = appSettings;
        }

        /// <summary>
        /// Returns a one-element list so callers receive the same collection shape as the other
        /// endpoints; assessments are filtered by the configured BIRCode.
        /// </summary>
        public async Task<IEnumerable<SummaryDto>> GetSummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
        {
            var birCode = _appSettings.Value.BIRCode;

            var assessmentFilter = new AssessmentFilter
            {
                AgencyCodes = new[] { birCode },
                StartDate = startDate,
                EndDate = endDate
            };
            var collectionFilter = new CollectionFilter
            {
                AgencyCodes = new[] { birCode },
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            // Grouping every row under the constant key 1 yields a single group, so Sum and Count
            // run over the whole result. With no rows there is no group, SingleOrDefault returns
            // null, and the zero-filled fallback is used. The fallback compiles only because its
            // property names, types and order match the projection (decimal, decimal, int, int).
            // Nullable sums skip nulls: amounts 100, null, 50 with paid 0, 30, 50 give raised 150,
            // paid 80, count 3 and paid count 2.
            var revenueSummary = (await _assessmentRepo.AssessmentsAsync(taxPayerFilter, assessmentFilter))
                .GroupBy(p => 1) // "Virtual" grouping to use LINQ summary operations
                .Select(x => new
                {
                    AssessmentRaised = x.Sum(a => a.Amount) ?? 0,
                    AssessmentPaid = x.Sum(a => a.AmountPaid) ?? 0,
                    AssessmentCount = x.Count(),
                    AssessmentPaidCount = x.Count(a => a.AmountPaid > 0)

                })
                .SingleOrDefault() ?? new
                    {
                        AssessmentRaised = 0m,
                        AssessmentPaid = 0m,
                        AssessmentCount = 0,
                        AssessmentPaidCount = 0
                    };

            // TotalAssessments and AssessmentRaisedCount both carry the same row count.
            var summary = new SummaryDto
            {
                TotalAssessments = revenueSummary.AssessmentCount,
                AssessmentRaised = revenueSummary.AssessmentRaised,
                AssessmentPaid = revenueSummary.AssessmentPaid,
                AssessmentPaidCount = revenueSummary.AssessmentPaidCount,
                AssessmentRaisedCount = revenueSummary.AssessmentCount
            };

            return new List<SummaryDto> { summary };
        }

        /// <summary>
        /// Emits one TrendDataDto per calendar month in the range, in ascending order. Amount and
        /// TotalCount cover the collections whose PaymentDate falls in that month, and months
        /// without payments get 0 for both. The full collection list is scanned once per month.
        /// </summary>
        public async Task<IEnumerable<TrendDataDto>> GetCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
        {
            var collectionFilter = new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var collections = await _collectionReportRepo.CollectionReportsAsync(collectionFilter, taxPayerFilter);


            // The "MMM yyyy" label uses the invariant culture, so month abbreviations stay English
            // whatever the server culture.
            return GetMonthsInRange(startDate, endDate)
                .Select(month => new TrendDataDto
                {
                    Date = month.ToString("MMM yyyy", CultureInfo.InvariantCulture),
                    Amount = collections
                        .Where(c => c.PaymentDate.Date.Year == month.Year && c.PaymentDate.Date.Month == month.Month)
                        .Sum(c => c.Amount),
                    TotalCount = collections.Count(c => c.PaymentDate.Date.Year == month.Year && c.PaymentDate.Date.Month == month.Month)
                })
                .ToList();
        }

        /// <summary>
        /// Same monthly shape as the collection trends, but keyed on DateCreated. Assessments with
        /// no DateCreated never match any month and drop out entirely. An assessment whose Amount
        /// is null adds 0 to the sum but is still counted in TotalCount.
        /// </summary>
        public async Task<IEnumerable<TrendDataDto>> GetAssessmentTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
        {
            var assessmentFilter = new AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var assessments = await _assessmentRepo.AssessmentsAsync(taxPayerFilter, assessmentFilter);

            return GetMonthsInRange(startDate, endDate)
                .Select(month => new TrendDataDto
                {
                    Date = month.ToString("MMM yyyy", CultureInfo.InvariantCulture),
                    Amount = assessments
                        .Where(a => (a.DateCreated.HasValue? a.DateCreated.Value.Year == month.Year && a.DateCreated.Value.Month == month.Month : false))
                        .Sum(a => a.Amount ?? 0),
                    TotalCount = assessments.Count(a => (a.DateCreated.HasValue ? a.DateCreated.Value.Year == month.Year && a.DateCreated.Value.Month == month.Month : false))
                })
                .ToList();
        }
        /// <summary>
        /// Produces the assessment and collection series side by side. Both come from the same
        /// months list, so the two lists have equal length and their entries line up index by index
        /// with matching Date labels. Both repositories are filtered by the configured BIRCode.
        /// </summary>
        public async Task<CollectionAssessmentTrendResponse> GetAssessmentCollectionTrendsAsync(
    DateTime startDate,
    DateTime endDate,
    string[] agencyCodes,
    string[] agencyLocations)
        {
            var birCode = _appSettings.Value.BIRCode;

            var assessmentFilter = new AssessmentFilter
            {
                AgencyCodes = new[] { birCode },
                StartDate = startDate,
                EndDate = endDate
            };
            var collectionFilter = new CollectionFilter
            {
                AgencyCodes = new[] { birCode },
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var assessments = await _assessmentRepo.AssessmentsAsync(taxPayerFilter, assessmentFilter).ConfigureAwait(false);
            var collections = await _collectionReportRepo.CollectionReportsAsync(collectionFilter, taxPayerFilter).ConfigureAwait(false);

            // Computed once and reused for both series so their month entries stay aligned.
            var months = GetMonthsInRange(startDate, endDate);

            // Process collections data
            var collectionTrends = months
                .Select(month => new TrendDataDto
                {
                    Date = month.ToString("MMM yyyy", CultureInfo.InvariantCulture),
                    Amount = collections
                        .Where(c => c.PaymentDate.Date.Year == month.Year && c.PaymentDate.Date.Month == month.Month)
                        .Sum(c => c.Amount),
                    TotalCount = collections
                        .Count(c => c.PaymentDate.Date.Year == month.Year && c.PaymentDate.Date.Month == month.Month)
                })
                .ToList();

            // Process assessments data
            var assessmentTrends = months
                .Select(month => new TrendDataDto
                {
                    Date = month.ToString("MMM yyyy", CultureInfo.InvariantCulture),
                    Amount = assessments
                        .Where(a => a.DateCreated.HasValue && a.DateCreated.Value.Year == month.Year && a.DateCreated.Value.Month == month.Month)
                        .Sum(a => a.Amount ?? 0),
                    TotalCount = assessments
                        .Count(a => a.DateCreated.HasValue && a.DateCreated.Value.Year == month.Year && a.DateCreated.Value.Month == month.Month)
                })
                .ToList();

            // Combine results
            var combinedResponse = new CollectionAssessmentTrendResponse
            {
                Assessments = assessmentTrends,
                Collections = collectionTrends
            };

            return combinedResponse;
        }





        /// <summary>
        /// Starts at the first day of startDate's month and steps one month at a time while the
        /// value is not after endDate. For example, a start on the 15th of a month and an end on
        /// the 3rd of the month two later yield the first days of three consecutive months. If
        /// endDate is before the first day of startDate's month, the list is empty and the trend
        /// methods return no entries.
        /// </summary>
        private List<DateTime> GetMonthsInRange(DateTime startDate, DateTime endDate)
        {
            var months = new List<DateTime>();

            // Normalize startMonth to the first day of the month

            var normalizedDate = new DateTime(startDate.Year, startDate.Month, 1); ;

            // The comparison includes endDate's time of day, so an endDate at midnight on the
            // first of a month still includes that month.
            while (normalizedDate <= endDate)
            {
                months.Add(normalizedDate);
                normalizedDate = normalizedDate.AddMonths(1);
            }

            months.Sort();
            return months;
        }



        /// <summary>
        /// Groups assessments by revenue office and returns at most twenty offices. orderBy must
        /// not be null because ToLower is called on it; the match ignores case.
        /// </summary>
        public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetTop20RevenueOfficeAssessmentsAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations,
            string orderBy = "amount"
        )
        {
            var assessments = new AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };

            await _assessmentRepo.GetFiterableAllAsync(new AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            });

            // Group assessments by revenue office
            var assessmentDictionary = (await _assessmentRepo.AssessmentsAsync(taxPayerFilter, assessments))
                .GroupBy(a => new { a.RevenueOfficeId })
                .Select(g => new AssessmentRevenueOfficeSummaryDto
                {
                    RevenueOfficeId = g.Key.RevenueOfficeId,
                    RevenueOfficeName = g.FirstOrDefault().RevenueOfficeName,
                    AssessmentTotalAmount = g.Sum(a => a.Amount ?? 0),
                    AssessmentTotalCount = g.Count()
                });

            // Apply sorting
            if (orderBy.ToLower() == "amount")
            {
                // With "amount", offices with the larger total come first, and ties are broken by
                // the larger count.
                assessmentDictionary = assessmentDictionary.OrderByDescending(x => x.AssessmentTotalAmount)
                                  .ThenByDescending(x => x.AssessmentTotalCount);
            }
            else if (orderBy.ToLower() == "count")
            {
                // With "count" the keys are reversed. Any other orderBy value skips both branches
                // and keeps the grouping order.
                assessmentDictionary = assessmentDictionary.OrderByDescending(x => x.AssessmentTotalCount)
                                  .ThenByDescending(x => x.AssessmentTotalAmount);
            }

            // Take runs after sorting, so the cut keeps the top offices; fewer than twenty offices
            // returns them all. ToList runs the deferred query once.
            return assessmentDictionary.Take(20).ToList();
        }


        /// <summary>
        /// Returns one row per revenue office found in either assessments or collections, merging
        /// the two sides' totals by office ID.
        /// </summary>
        public async Task<IEnumerable<RevenueOfficeDetailDto>> GetRevenueOfficeDetailsAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations)
        {
            var assessmentFilter = new AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };
            var collectionFilter = new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };


            var listAssessments = await _assessmentRepo.AssessmentsAsync(taxPayerFilter, assessmentFilter).ConfigureAwait(false);
            var listCollections = await _collectionReportRepo.CollectionReportsAsync(collectionFilter, taxPayerFilter).ConfigureAwait(false);

            // Orders offices by the name on the first row of each group. LastAssessmentDate is the
            // latest DateCreated in the group, with nulls ignored by Max.
            var rawAssessments = listAssessments
        .GroupBy(a => new
        {
            a.RevenueOfficeId  // Group by only
        })
        .OrderBy(t => t.FirstOrDefault().RevenueOfficeName)
        .Select(g => new
        {
            RevenueOfficeId = g.Key.RevenueOfficeId,
            RevenueOffice = g.FirstOrDefault().RevenueOfficeName,
            AssessmentAmount = g.Sum(a => a.Amount ?? 0),
            LastAssessmentDate = g.Max(a => a.DateCreated)
        })
        .ToList();

            // CollectionAmount is the sum of amounts; CollectedAmount subtracts each row's
            // PaymentBalance, treating null as 0. For example, amount 1000 with balance 250 plus
            // amount 500 with no balance gives 1500 and 1250.
            var rawCollections = listCollections
                .GroupBy(c => new
                {
                    c.RevenueOfficeId  // Group by only
                })
                .Select(g => new
                {
                    RevenueOffice = g.FirstOrDefault().RevenueOfficeName,
                    RevenueOfficeId = g.Key.RevenueOfficeId,
                    CollectionAmount = g.Sum(a => a.Amount),
                    CollectedAmount = g.Sum(c => c.Amount - (decimal)c.PaymentBalance.GetValueOrDefault())
                })
                .ToList();

            // Convert assessments & collections to Dictionaries for quick lookups
            var assessmentDictionary = rawAssessments.ToDictionary(a => a.RevenueOfficeId);
            // Each group key is unique, so ToDictionary cannot hit a duplicate. Collection keys
            // are strings, which is why the lookups below call ToString on the office ID.
            var collectionDictionary = rawCollections.ToDictionary(c => c.RevenueOfficeId);

            // Collection office IDs are converted to int so offices from both sides share one ID
            // type. That lets an office that has only assessments, or only collections, still
            // appear.
            var allRevenueOffices = rawAssessments
                .Select(a => new RevenueOffice { RevenueOfficeId = a.RevenueOfficeId, RevenueOfficeName = a.RevenueOffice })
                .Union(rawCollections.Select(c => new RevenueOffice { RevenueOfficeId = Convert.ToInt32(c.RevenueOfficeId), RevenueOfficeName = c.RevenueOffice }))
                .Distinct()
                .ToList();

            // A side with no data for an office contributes 0 to the amounts. An office without
            // assessments gets DateTime.MinValue as its LastAssessmentDate.
            var combinedResults = allRevenueOffices
                .Select(ro => new RevenueOfficeDetailDto
                {
                    RevenueOfficeId = ro.RevenueOfficeId.ToString(),
                    RevenueOffice = ro.RevenueOfficeName,
                    AssessmentAmount = assessmentDictionary.ContainsKey(ro.RevenueOfficeId) ? assessmentDictionary[ro.RevenueOfficeId].AssessmentAmount : 0,
                    CollectionAmount = collectionDictionary.ContainsKey(ro.RevenueOfficeId.ToString()) ? collectionDictionary[ro.RevenueOfficeId.ToString()].CollectionAmount : 0,
                    CollectedAmount = collectionDictionary.ContainsKey(ro.RevenueOfficeId.ToString()) ? collectionDictionary[ro.RevenueOfficeId.ToString()].CollectedAmount : 0,
                    LastAssessmentDate = assessmentDictionary.ContainsKey(ro.RevenueOfficeId.Value) ? assessmentDictionary[ro.RevenueOfficeId.Value].LastAssessmentDate.Value : DateTime.MinValue
                })
                .ToList();
            return combinedResults;
        }

        /// <summary>
        /// Convert.ToInt32 turns a null revenueOfficeId into 0 and throws FormatException for
        /// non-numeric text. The office is filtered through the taxpayer archive filter, not the
        /// assessment filter.
        /// </summary>
        public async Task<IEnumerable<AssessmentDetailDto>> GetIndividualAssessmentsAsync(string revenueOfficeId, DateTime startDate, DateTime endDate
            , string[] agencyCodes
            , string[] agencyLocations)
        {
            var assessmentFilter = new AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };


            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations,
                RevenueOfficeId = Convert.ToInt32(revenueOfficeId)
            };
            var assesments = (await _assessmentRepo.AssessmentsAsync(taxPayerFilter, assessmentFilter)).ToList();

            return assesments;
        }

        /// <summary>
        /// Mirrors GetIndividualAssessmentsAsync for collection report rows, with the same
        /// revenueOfficeId conversion rules.
        /// </summary>
        public async Task<IEnumerable<CollectionReportDto>> GetIndividualCollectionsAsync(string revenueOfficeId, DateTime startDate, DateTime endDate
            , string[] agencyCodes
            , string[] agencyLocations)
        {
            var collectionFilter = new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate
            };

            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations,
                RevenueOfficeId = Convert.ToInt32(revenueOfficeId)
            };
            var collections = (await _collectionReportRepo.CollectionReportsAsync(collectionFilter, taxPayerFilter)).ToList();

            return collections;
        }



    }
}
