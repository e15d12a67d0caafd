/*
 * Builds the dashboard metrics by calling the payer, collection, assessment and revenue budget
 * services and reshaping their results into response objects. Most methods turn agency codes,
 * location codes and an optional date range into service filters, then group and sum the returned
 * rows. The trend methods fill every month of each year in range, so charts get a series with no
 * gaps. The revenue and payer registration methods mostly pass their arguments straight to a
 * service and wrap its result. The methods share no mutable state beyond the injected services and
 * settings, so they can be called in any order.
 */
using MIS.Application.Assessments;
using MIS.Application.Collections;
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.CombinedMetrics;
using MIS.Application.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Application.Performance;
using MIS.Application.Receivables;
using MIS.Application.Reports;
using MIS.Application.TaxCertificateService;
using MIS.Application.Taxreturns;
using MIS.Application.WithholdingsReturn;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Dashboard;
using MIS.Domain.Modules.Identity.Entities;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Helpers;
using MIS.Infrastructure.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Quartz.Util;
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TrendData = MIS.Application.Dashboard.TrendData;


namespace MIS.Infrastructure.Repositories
{
        /// <summary>
        /// Implements IMetricsRepository by combining several domain services; it holds no caching
        /// or state between calls.
        /// </summary>
        public class MetricsRepository : IMetricsRepository
        {
            private readonly ApiService _apiService;
            private readonly IPayerService _taxpayerPayerService;
            private readonly ICollectionService _collectionService;
            private readonly IAssessmentService _assessmentService;
            private readonly IWithholdingReturnService _withholdingReturnService;
            private readonly ITaxReturnService _taxReturnService;
            private readonly ITaxCertificateService _taxCertificateService;
            private readonly MIS.Domain.Budgets.RevenueBudget.IRevenueBudgetService _revenueBudgetService;
            /// <summary>
            /// Supplies the BIRCode setting that GetRevenueContributionsAsync uses to split
            /// collections into two categories.
            /// </summary>
            private readonly IOptions<AppSettings> _appSettings;
            /// <summary>
            /// Stores each injected dependency as given, with no checks, for use by the metric
            /// methods.
            /// </summary>
            public MetricsRepository(ApiService apiService, IPayerService taxpayerPayerService, ICollectionService collectionService, 
                IAssessmentService assessmentService,
                IWithholdingReturnService withholdingReturnService,
                ITaxReturnService taxReturnService,
                ITaxCertificateService taxCertificateService,
                MIS.Domain.Budgets.RevenueBudget.IRevenueBudgetService revenueBudgetService
                , IOptions<AppSettings> appSettings)
            {
            _appSettings = appSettings;
                _apiService = apiService;
                _taxpayerPayerService = taxpayerPayerService;
                _collectionService = collectionService;
                _assessmentService = assessmentService;
                _withholdingReturnService = withholdingReturnService;
                _taxReturnService = taxReturnService;
                _taxCertificateService = taxCertificateService;
            _revenueBudgetService = revenueBudgetService;
        }

            private readonly string OtherPath = "";




            /// <summary>
            /// Produces the headline dashboard figures: payer counts, collections, assessments
            /// (total and paid) and budgets. When fromDate is null, every year-based filter falls
            /// back to the current year, and toDate only affects the collection and assessment date
            /// ranges.
            /// </summary>
            public async Task<CombinedMetricsResponse> GetCombinedMetricsAsync(
                string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
            {
                // Define filters
                var payerFilter = new TaxPayerArchiveFilter
                {
                    AgencyLocations = locationCodes,
                    Year = fromDate?.Year ?? DateTime.Now.Year
                };

                // Matches archives whose year is at most the start year (LessThanOrEqualYear), so
                // payer counts are cumulative up to that year; the same filter also scopes
                // collections and assessments by location.
                var filterForHigherThanFromYear = new TaxPayerArchiveFilter
                {
                    AgencyLocations = locationCodes,
                    LessThanOrEqualYear = fromDate?.Year ?? DateTime.Now.Year
                };

                var collectionFilter = new MIS.Domain.Collections.Collection.DTOs.CollectionFilter
                {
                    AgencyCodes = agencyCodes,
                    StartDate = fromDate,
                    EndDate = toDate
                };

                var assessmentFilter = new MIS.Domain.Assessments.Assessment.DTOs.AssessmentFilter
                {
                    AgencyCodes = agencyCodes,
                    StartDate = fromDate,
                    EndDate = toDate,
                };

                // The fiscal year comes from fromDate alone, so a range spanning two years still
                // reads only the first year's budgets.
                var budgetFilter = new MIS.Domain.Budgets.TaxOffice.DTO.BudgetFilter
                {
                    FiscalYear = fromDate?.Year ?? DateTime.Now.Year,
                    AgencyCodes = agencyCodes,
                };

                // Query Registered Payers

                var registeredPayersDataQuery = await _taxpayerPayerService.GetFilteredTaxPayerArchivesAsync(filterForHigherThanFromYear,otherPropsNeeded: true);

                var registeredPayersQuery = await _taxpayerPayerService.GetFilteredTaxPayerArchivesAsync(payerFilter, otherPropsNeeded: true);
                
                var dataByType = registeredPayersDataQuery.GroupBy(x => x.TaxPayerType)
                        .Select(k => new
                        {
                            PayerType = k.Key,
                            Count = k.Count()
                        })
                        .ToList();

                // Counts payers created in the start year among the cumulative set. For example,
                // with fromDate 2023-03-01 only payers with DateCreated in 2023 are counted; rows
                // with no DateCreated are skipped.
                var activeRegisteredPayers = registeredPayersDataQuery
                    .Where(x => x.DateCreated.HasValue &&
                                x.DateCreated.Value.Year ==
                                (fromDate.HasValue ? fromDate.Value.Year : DateTime.Now.Year))
                    .Count();

                // The total includes every payer archived up to and including the start year, not
                // just those in the date range.
                var registeredPayersCount = registeredPayersDataQuery.Count();

                // Collections
                var collections = _collectionService
                    .CollectionReportsLocal(collectionFilter,filterForHigherThanFromYear);

                // Assessments
                var assessmentDataQuery = _assessmentService
                    .AssessmentsLocal(assessmentFilter, filterForHigherThanFromYear);

                // Budgets
                var budgetDataQuery = await _revenueBudgetService.RevenueBudgetsAsync(budgetFilter);

                // Grouping on a constant collapses all rows into one group so the sum and count
                // come from a single aggregate. With no rows there is no group, FirstOrDefault
                // yields null, and the fallback reports zeros with IsAmountAvailable false.
                var metricCollection = collections
                    .GroupBy(x => 1)
                    .Select(g => new MetricResponse
                    {
                        Amount = g.Sum(x => (float)x.Amount),
                        Count = g.Count(),
                        IsAmountAvailable= true
                    })
                    .FirstOrDefault() ?? new MetricResponse { Amount = 0, Count = 0,IsAmountAvailable=false };

                // A null Amount or AmountPaid counts as 0, and PaidCount only includes assessments
                // with a positive AmountPaid. The fallback anonymous object must match the
                // projected one in member names, types (0f for float) and order, or the ??
                // expression will not compile.
                var aggregated = assessmentDataQuery
                    .GroupBy(x => 1) // Groups everything into one group
                    .Select(g => new
                    {
                        
                        Amount = g.Sum(x => (float)(x.Amount ?? 0)),
                        AmountPaid = g.Sum(x => (float)(x.AmountPaid ?? 0)),
                        Count = g.Count(),
                        PaidCount = g.Count(x => x.AmountPaid != null && x.AmountPaid > 0),
                        IsAmountAvailable = true
                    })
                    .FirstOrDefault() ?? new
                    {
                        Amount = 0f,
                        AmountPaid = 0f,
                        Count = 0,
                        PaidCount = 0,
                        IsAmountAvailable = false
                    }; 

                // Sums ProjectedRevenue over all budgets for the fiscal year; an empty result
                // gives the zero fallback with IsAmountAvailable false.
                var metricBudgets = budgetDataQuery
                    .GroupBy(x => 1) // Groups everything into one group
                    .Select(g => new MetricResponse
                    {
                        Amount = g.Sum(x => (float)x.ProjectedRevenue),
                        Count = g.Count(),
                        IsAmountAvailable = true

                    })
                    .FirstOrDefault() ?? new MetricResponse { Amount = 0, Count = 0, IsAmountAvailable = false };

                // Combine results
                return new CombinedMetricsResponse
                {
                    RegisteredPayers = new MetricResponse { Count = registeredPayersCount ,IsAmountAvailable=false},
                    ActiveRegisteredPayers= new MetricResponse { Count = activeRegisteredPayers,IsAmountAvailable = false  },
                    Collections = metricCollection,
                    Assessments = new MetricResponse { Amount = aggregated.Amount, Count = aggregated.Count ,IsAmountAvailable = aggregated.IsAmountAvailable  },
                    AssessmentsPaid = new MetricResponse { Amount = aggregated.AmountPaid, Count = aggregated.PaidCount,IsAmountAvailable = aggregated.IsAmountAvailable },
                    Budgets = metricBudgets,
                    
                };
            }
            /// <summary>
            /// Splits collection totals into two categories. Rows whose AgencyCode equals the
            /// configured BIRCode go to one category and every other row goes to "Other MDAs". The
            /// result has at most two entries and is empty when there are no collections.
            /// </summary>
            public async Task<RevenueContributionsResponse> GetRevenueContributionsAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
            {

                var filter = new MIS.Domain.Collections.Collection.DTOs.CollectionFilter
                {
                    AgencyCodes = agencyCodes,
                    StartDate = fromDate,
                    EndDate = toDate
                };

                // This location filter carries no year, so collections from every archive year in
                // the given locations are included.
                var locationfilter = new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter
                {
                    AgencyLocations = locationCodes,
                };
                var collectionsQuery = _collectionService
                       .CollectionReportsLocal(filter, locationfilter);

                var contributions = collectionsQuery
                    .GroupBy(x => new
                    {
                        AgencyCode = x.AgencyCode == _appSettings.Value.BIRCode
                    ? "Board of Internal Revenue"
                    : "Other MDAs" // Fallback for unmatched AgencyCodes
                    })
                    .Select(g => new RevenueContribution
                    {
                        Category = g.Key.AgencyCode,
                        Amount = g.Sum(x => x.Amount)
                    })
                    .ToList();

                return new RevenueContributionsResponse
                {
                    Contributions = contributions
                };
            }


            /// <summary>
            /// Returns monthly assessment totals across every month of every year from the start
            /// year to the end year.
            /// </summary>
            public async Task<AssessmentTrendsResponse> GetAssessmentTrendsAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
        {
            // Determine the date range
            var filter = new MIS.Domain.Assessments.Assessment.DTOs.AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = fromDate,
                EndDate = toDate
            };

            var locationfilter = new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter
            {
                AgencyLocations = locationCodes,
            };
            // Query assessments grouped by year and month
            var assessmentTrends = (await _assessmentService.AssessmentsAsync(locationfilter, filter))
                .Where(x => x.DateCreated.HasValue && (fromDate == null || x.DateCreated >= fromDate) && (toDate == null || x.DateCreated <= toDate))
                .GroupBy(x => new { x.DateCreated.Value.Year, x.DateCreated.Value.Month })
                .Select(g => new
                {
                    g.Key.Year,
                    g.Key.Month,
                    Amount = g.Sum(x => x.Amount ?? 0)
                })
                .ToList();

        // Determine the range of years
        int fromYear = fromDate?.Year ?? DateTime.Now.Year;
        // A missing toDate defaults to the current year. For example, fromDate 2022-05-10 with no
        // toDate covers 2022 through the current year, and Jan–Apr 2022 appear with 0. If toDate's
        // year is earlier than fromDate's, the count passed to Enumerable.Range is negative and it
        // throws ArgumentOutOfRangeException.
        int toYear = toDate?.Year ?? DateTime.Now.Year;

        // Generate all year-month combinations
        var years = Enumerable.Range(fromYear, toYear - fromYear + 1).ToList();
        var allMonths = Enumerable.Range(1, 12).ToList();

        // Months come from the current culture's abbreviated names, and the sort parses them with
        // the same culture. Each year expands to twelve entries, so months without assessments
        // still appear with an amount of 0.
        var trends = years
            .SelectMany(year => allMonths.Select(month => new TrendData
            {
                Date = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month)} {year}",
                Amount = assessmentTrends.FirstOrDefault(x => x.Year == year && x.Month == month)?.Amount ?? 0
            }))
            .OrderBy(x => DateTime.ParseExact(x.Date, "MMM yyyy", CultureInfo.CurrentCulture))
            .ToList();

            return new AssessmentTrendsResponse
            {
                Trends = trends
            };
        }


        /// <summary>
        /// Both dates are dereferenced with .Value, so a null fromDate or toDate throws
        /// InvalidOperationException. locationCodes is not used.
        /// </summary>
        public async Task<BudgetedRevenueResponse> GetBudgetedRevenueAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
        {
           

            var budgets = await _revenueBudgetService.GetBudgetedRevenue(fromDate.Value, toDate.Value, agencyCodes);


            return new BudgetedRevenueResponse
            {
                BudgetedRevenue = budgets
            };
        }
        /// <summary>
        /// Uses the same monthly trend call as GetActualAndBudetedRevenueAsync but keeps only the
        /// actual revenue series. Both dates must be non-null.
        /// </summary>
        public async Task<ActualRevenueResponse> GetActualRevenueAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
        {

            var actualRevenue  = await _revenueBudgetService.GetRevenueTrendMonthlyAsync(fromDate.Value, toDate.Value, agencyCodes);



            return new ActualRevenueResponse
            {
                ActualRevenue = actualRevenue.ActualRevenue
            };
        }
        /// <summary>
        /// Returns monthly collection totals by PaymentDate, with zero-filled months, using the
        /// same year expansion as GetAssessmentTrendsAsync.
        /// </summary>
        public async Task<CollectionTrendsResponse> GetCollectionTrendsAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
        {
            // Define filters
            var payerFilter = new MIS.Domain.Collections.Collection.DTOs.CollectionFilter
            {
                AgencyCodes = agencyCodes,

                StartDate = fromDate,
                EndDate = toDate
            };

            var locationfilter = new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter
            {
                AgencyLocations = locationCodes,
            };

            var collectionsQuery = _collectionService
               .CollectionReportsLocal(payerFilter, locationfilter);


            // Query collection trends grouped by year and month

            var collectionTrends = collectionsQuery
            .Where(x => (fromDate == null || x.PaymentDate >= fromDate) && (toDate == null || x.PaymentDate <= toDate))
            .GroupBy(x => new { Year = x.PaymentDate.Year, Month = x.PaymentDate.Month })
            .Select(g => new
            {
            Year = g.Key.Year,
            Month = g.Key.Month,
            Amount = g.Sum(x => x.Amount)
            })
            .ToList();

        // Determine the range of years
        int fromYear = fromDate?.Year ?? DateTime.Now.Year;
        // Same defaults and edge case as the assessment trends: a missing date uses the current
        // year, and an end year before the start year makes Enumerable.Range throw.
        int toYear = toDate?.Year ?? DateTime.Now.Year;

        // Generate all year-month combinations
        var years = Enumerable.Range(fromYear, toYear - fromYear + 1).ToList();
        var allMonths = Enumerable.Range(1, 12).ToList();

        // Labels are built with the current culture's month abbreviations and parsed back with the
        // current culture. The two must agree or ParseExact throws. Every month of every year in
        // the range is emitted, so the series has no gaps, and months with no payments show 0.
        var trends = years
            .SelectMany(year => allMonths.Select(month => new TrendData
            {
                Date = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month)} {year}",
                Amount = collectionTrends.FirstOrDefault(x => x.Year == year && x.Month == month)?.Amount ?? 0
            }))
            .OrderBy(x => DateTime.ParseExact(x.Date, "MMM yyyy", CultureInfo.CurrentCulture))
            .ToList();

            return new CollectionTrendsResponse
            {
                Trends = trends
            };
        }

        /// <summary>
        /// Returns the actual and budgeted monthly series from one service call, so both cover the
        /// same months. Both dates must be non-null.
        /// </summary>
        public async Task<ActualBudgetedRevenueResponse> GetActualAndBudetedRevenueAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
        {
            var actualAnBudgetedRevenue = await _revenueBudgetService.GetRevenueTrendMonthlyAsync(fromDate.Value, toDate.Value, agencyCodes);
            return new ActualBudgetedRevenueResponse
            {
                ActualRevenue = actualAnBudgetedRevenue.ActualRevenue,
                BudgetedRevenue = actualAnBudgetedRevenue.BudgetedRevenue
            };
        }

        /// <summary>
        /// Delegates the single-year registration trend to the payer service.
        /// </summary>
        public async Task<PayerRegistrationTrendDTO> PayerRegistrationTrend(int year, string[] agencyLocations) {


          return  await _taxpayerPayerService.PayerRegistrationTrend(year, agencyLocations);

        }
        /// <summary>
        /// Overload that delegates a date-range registration trend to the payer service.
        /// </summary>
        public async Task<PayerRegistrationTrendDTO> PayerRegistrationTrend(DateTime fromDate,DateTime toDate, string[] agencyLocations)
        {
            return await _taxpayerPayerService.PayerRegistrationTrend(fromDate,toDate,agencyLocations);
        }
        /// <summary>
        /// Delegates the year comparison of payer registrations to the payer service unchanged.
        /// </summary>
        public async Task<PayerRegistrationTrendsCompare> PayerRegistrationYearTrend(int year, string[] agencyLocations)
        {
            return await _taxpayerPayerService.PayerRegistrationYearTrend(year, agencyLocations);
        }
        /// <summary>
        /// Compares assessed and paid amounts over a five-year window ending at year, inclusive.
        /// For example, year 2024 gives FromYear 2020 and ToYear 2024.
        /// </summary>
        public async Task<AssessmentsTrendsCompareResponse> GetAssessmentYearlyTrendsAsync(string[] agencyCodes, string[] locationCodes, int year)
        {
            var fromYear = year - 4;
            var filter = new MIS.Domain.Assessments.Assessment.DTOs.AssessmentFilter
            {
                AgencyCodes = agencyCodes,
                FromYear = fromYear,
                ToYear  = year
            };

            var locationfilter = new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter
            {
                AgencyLocations = locationCodes,
            };
            // Query assessments grouped by year
            var assessmentTrends = (await _assessmentService.AssessmentsAsync(locationfilter, filter))
            .GroupBy(x => new { Year = x.DateCreated.HasValue ? x.DateCreated.Value.Year : DateTime.Now.Year })
            .Select(g => new
            {
                g.Key.Year,
                AssessmentAmount = g.Sum(x => x.Amount ?? 0),            // AssessmentAmount
                PaidAssessmentAmount = g.Sum(x => x.AmountPaid ?? 0)    // PaidAssessmentAmount
            })
            .ToList();

            // Both series are projected from the same grouped list, so their Date entries line up
            // one-to-one in the same order.
            var yearTrends = assessmentTrends.Select(x => new TrendData
            {
                Date = x.Year.ToString(),
                Amount = x.AssessmentAmount
            }).ToList();

            var paidYearTrends = assessmentTrends.Select(x => new TrendData
            {
                Date = x.Year.ToString(),
                Amount = x.PaidAssessmentAmount
            }).ToList();

            return new AssessmentsTrendsCompareResponse
            {
                AssessmentsTrend = yearTrends,
                PaidAssessmentsTrend = paidYearTrends
            };
        }
    }



}
