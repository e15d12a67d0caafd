/*
 * Builds one dashboard summary for a date range and optional agency codes and locations by
 * combining collections, assessments, tax certificates and revenue budgets, then formatting most
 * figures as display strings in a DashboardDto. A single projected collection query feeds the
 * total revenue, the year-on-year growth, both compliance percentages and the top tax office and
 * LGA. The shared CollectionFilter is given an excluded agency code only after every use of that
 * first query, and is then reused to total revenue from other agencies. Processing times and
 * enforcement cases are fixed values, not derived from data.
 */
using MIS.Application.Assessments;
using MIS.Application.Collections;
using MIS.Application.Configurations.Agency;
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.PayerRegistration.Interfaces;
using MIS.Application.Services.Budgets;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Infrastructure.Services
{
    public partial class MetricService : IMetricService
    {
        /// <summary>
        /// The agency codes narrow collections, assessments, certificates and budgets, while the
        /// locations reach only the collection and assessment queries through the taxpayer archive
        /// filter.
        /// </summary>
        public async Task<DashboardDto> GetDashboardMetrics(DateTime startDate, DateTime endDate,
              string[]? agencyCodes, string[]? agencyLocations)
        {
            var filter = new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            var taxPayerFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            // Only six fields are projected, and every collection metric down to the top LGA is
            // computed from this one query.
            var validatedPaymentQuery = _collectionService.CollectionReportsLocal(filter, taxPayerFilter,
                e => new
                {
                    e.PaymentStatus,
                    e.PayerType,
                    e.Amount,
                    e.PaymentDate,
                    e.RevenueOfficeName,
                    e.LgaName
                });
            // The "N" format adds group separators and two decimals, so 1234567.5 becomes
            // "1,234,567.50" in the current culture.
            var revenueCollected = validatedPaymentQuery
                .Sum(r => r.Amount)
                .ToString("N");

            // The years come from the system clock, not from startDate or endDate, so growth only
            // compares rows that the range already returned; a range inside a single calendar year
            // leaves the previous total at zero.
            var currentYear = DateTime.Now.Year;
            var previousYear = currentYear - 1;

            var currentStateAmount = validatedPaymentQuery
                .Where(x => x.PaymentDate.Year == currentYear)
                .Sum(x => x.Amount);

            var previousStateAmount = validatedPaymentQuery
                .Where(x => x.PaymentDate.Year == previousYear)
                .Sum(x => x.Amount);
            // Growth stays zero when the previous year has no revenue, which also avoids dividing
            // by zero.
            decimal percentageChangeInRevenue = 0;

            if (previousStateAmount != 0)
            {
                // For example, 150 this year against 100 last year gives (150 - 100) / 100 * 100 =
                // 50; a fall to 80 gives -20.
                percentageChangeInRevenue = ((currentStateAmount - previousStateAmount) / previousStateAmount) * 100;
            }

            // Payer Return and Payment Compliance 
            //payer with tin
            var ListvalidatedPaymentQuery = validatedPaymentQuery.ToList();

            // Every row with any payment status counts as a declared return.
            var DirectAssessmentReturn = ListvalidatedPaymentQuery.Where(e =>
            e.PaymentStatus != null ).ToList();

            // Payment rows drop the exact status "Unknown", the no-TIN status in any casing, and
            // any payer type containing "agency"; rows with a null or empty payer type are kept.
            var DirectAssessmentPayment= ListvalidatedPaymentQuery.Where(e =>
          e.PaymentStatus != null && e.PaymentStatus != "Unknown" && !String.Equals(e.PaymentStatus, "Unknown (Payer had no TIN)", StringComparison.OrdinalIgnoreCase) 
          &&( (String.IsNullOrEmpty(e.PayerType) || (!e.PayerType.Contains("agency", StringComparison.OrdinalIgnoreCase)) ))).ToList();

            var totalReturnDeclared= DirectAssessmentReturn.Count();
            var taxpayerReturnCompliance = "0%";
          
            
                if (totalReturnDeclared > 0)
                {
                    // Returns are valid unless the payer had no TIN, so 8 valid rows out of 10 are
                    // passed to CalculatePercentage as 8 and 10.
                    var validReturnDeclared = DirectAssessmentReturn
                        .Count(e => e.PaymentStatus.ToUpper() != "Unknown (Payer had no TIN)".ToUpper());
                     taxpayerReturnCompliance = CalculatePercentage(validReturnDeclared,totalReturnDeclared).ToString("N") + "%";
                }
                else
                {
                    taxpayerReturnCompliance = "0%"; // or some default value
                }


            var totalPaymentDeclared = DirectAssessmentPayment.Count();
            var taxpayerPaymentCompliance = "0%";
            
            if (totalPaymentDeclared <= 0)
            {
                taxpayerPaymentCompliance = "0%"; // or some default value
            }
            else
            {

                // A payment row is valid unless its status is "Returns", compared without regard
                // to case.
                var validPaymentDeclared = DirectAssessmentPayment.Count(e=>e.PaymentStatus.ToUpper() != "Returns".ToUpper());
                taxpayerPaymentCompliance = CalculatePercentage(validPaymentDeclared,totalPaymentDeclared).ToString("N") + "%";
            }


            // Enforcement Cases

        var enforcementBoj =  0;

            // Top Tax Office with the Highest Total Tax Revenue

            var RevenueoOfce = validatedPaymentQuery.GroupBy(r => r.RevenueOfficeName)
                .OrderByDescending(g => g.Sum(r => r.Amount))
                .Select(g => g.Key).FirstOrDefault() ?? "N/A";

            // The top office is the group whose amounts sum highest, or "N/A" when no rows exist
            // or that group's name is null.
            var topTaxOffice = RevenueoOfce;

            // Top LGA with the Highest Tax Revenue
            var LgaNames = validatedPaymentQuery.Where(x => x.LgaName != "Unknown LGA").GroupBy(r => r.LgaName)
                .OrderByDescending(g => g.Sum(r => r.Amount))
                .Select(g => g.Key).FirstOrDefault() ?? "N/A";
            // Rows labelled "Unknown LGA" are left out before grouping, so they can never be
            // reported as the top LGA.
            var topLga = LgaNames;

            // Assessments use the same range and agency codes, with locations supplied through
            // taxPayerFilter in the call below.
            var agencyFiltersAssessment = new AssessmentFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes
            };

            var assessmentsMonitoringResult = await _assessmentService.AssessmentsAsync(taxPayerFilter, agencyFiltersAssessment);


            // Only the count of matching certificates is used, and the "N" format turns 12 into
            // "12.00".
            var tccIssuedQuery = _taxCertificateService.GetAllTaxCertificateFilterable(new TaxCertificateFilter
            {
                AgencyCodes = agencyCodes,
                DateFrom = startDate,
                DateTo = endDate

            });

            //----------GovernmentTaxRevenue--------------------------
            var GovernmentTaxRevenueAgency = _appSettings.Value.BIRCode;
            // Excluding the configured BIR code here turns the same filter into a query for
            // revenue from all other agencies.
            filter.NotAgencyCodes = new[] { GovernmentTaxRevenueAgency };

            // Only the amount is projected, because only its sum is reported.
            var otherMDAAnalytics = _collectionService.CollectionReportsLocal(filter, taxPayerFilter, e => new
            {
                e.Amount
            });

            var budgetPerformance = await _revenueBudgetService.GetBudgetDetailsByAgencyAsync(startDate, endDate, agencyCodes);
            var totalActualRevenue = budgetPerformance.Sum(x => x.ActualRevenue);
            var totalProjectedRevenue = budgetPerformance.Sum(x => x.ProjectedRevenue);
            // An actual of 75 against a projection of 100 gives 75.00; a zero or negative
            // projection yields 0 instead of dividing.
            var performancePercentage =
                Math.Round(totalProjectedRevenue > 0 ? (totalActualRevenue / totalProjectedRevenue) * 100 : 0, 2);



            // Both agent compliance fields reuse the taxpayer payment compliance figure, and the
            // processing times are constant text.
            var dashboardReportQuery = new DashboardDto
            {
                RevenueOverview = new RevenueOverviewDto
                {
                    TotalRevenueCollected = "₦" + revenueCollected,
                    YearOnYearGrowth = percentageChangeInRevenue.ToString("N2") + "%"
                },
                TaxpayerCompliance = new TaxpayerComplianceDto
                {
                    ReturnsCompliance = taxpayerReturnCompliance,
                    PaymentsCompliance = taxpayerPaymentCompliance,
                    EnforcementBoj = enforcementBoj + " Cases"
                },
                TaxAgentCompliance = new TaxAgentComplianceDto()
                {
                    AgentReturnsCompliance = taxpayerPaymentCompliance,
                    AgentPaymentCompliance = taxpayerPaymentCompliance,
                },
                GeographicalInsights = new GeographicalInsightsDto
                {
                    TopTaxOffice = topTaxOffice,
                    TopLga = topLga,
                },
                OperationalEfficiency = new OperationalEfficiencyDto
                {
                    AverageProcessingTimeForTcc = "3 Days",
                    AverageProcessingTimeForReturns = "5 Days"
                },

                AssessmentsMonitoring = new AssessmentsMonitoringDto
                {

                    QuantityRaised = assessmentsMonitoringResult.Count().ToString(),

                    ValueRaised = ("₦") + assessmentsMonitoringResult.Sum(e => e.AmountRaised).ToString("N"),

                    PaymentsMade = "₦" + assessmentsMonitoringResult.Sum(e => e.Payment).ToString("N"),

                },
                CertificatesMonitoring = new CertificatesMonitoringDto
                {
                    QuantityIssued = tccIssuedQuery.Count().ToString("N") ?? "",
                },
                OtherMDAAnalytics = new OtherMDAAnalyticsDto
                {
                    RevenueCollected = "₦" + otherMDAAnalytics.Sum(x => x.Amount).ToString("N")
                },
                BudgetPerformance = new BudgetPerformanceSummaryDto
                {
                    PerformancePercentage = Math.Round(performancePercentage, 2),
                    TotalBudget = "₦" + totalProjectedRevenue.ToString("N"),
                    TotalRevenue = "₦" + totalActualRevenue.ToString("N")
                }
            };
            // Task.FromResult wraps the DTO that is already built, so this await finishes at once.
            return await Task.FromResult(dashboardReportQuery);
        }


    }


}
