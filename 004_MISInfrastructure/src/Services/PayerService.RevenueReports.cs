/*
 * Builds revenue and compliance report data for the payer service from collection records. Each
 * report method picks a payer type ("Ind", or "org" for agents or when isAgent is set) and fetches
 * filtered records through GetCollectionReports. It then passes them to a Compute helper that
 * groups the rows, sums Amount, works out each group's share of the grand total and sorts the
 * groups by amount, largest first. The compliance report instead counts distinct payers and
 * compares them with the tax-return summary. The shared percentage helpers return zero when the
 * total is zero.
 */
using MIS.Application.PayerRegistration;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Common.Interfaces;
using MIS.Domain.DTOs;
using MIS.Domain.PayerRegistration.PayerType;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxReturns;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using MIS.Domain.KPI;
using MIS.Domain.DTO;
using MIS.Application.DTOs;
using System.Threading.Tasks;
using MIS.Application.Collection;
using MIS.Domain.Common.Enum;
using MIS.Application.Common.Extentions;
using MIS.Application.DTOs.DSR.Request;
using MIS.Application.Taxreturns;
using DocumentFormat.OpenXml.Office2016.Excel;
using static System.Formats.Asn1.AsnWriter;
using System;
using MIS.Application.Abstractions.ExternalServices.Identity;
using static QuestPDF.Helpers.Colors;
using MIS.Domain.Abstractions;

namespace MIS.Infrastructure.Services;

public partial class PayerService : IPayerService
{
    public async Task<PayerRegistrationTrendsCompare> PayerRegistrationYearTrend(int year, string[] agencyLocations)
    {
        int currentYear = year;
        string[] payerType = { "Don’t know", "Govt Employee", "Individual", "Organisation" };
        // Loads archive payer records for the given locations and keeps only those created in the
        // requested year or the year before it.
        var archiveTaxpayerDetails = (await _taxpayerPayerRegArchiveRepository.GetAllTaxpayerPayerDetails(agencyLocations, "Archive"))
            .Where(a => a.DateCreated.Year >= currentYear - 1 && a.DateCreated.Year <= currentYear);

        // Both counts read the same filtered set, so each record falls into at most one of the two
        // years.
        var currentYearTotal = archiveTaxpayerDetails.Where(a => a.DateCreated.Year == currentYear).Count();
        var previousYearTotal = archiveTaxpayerDetails.Where(a => a.DateCreated.Year == currentYear - 1).Count();
        
        return new PayerRegistrationTrendsCompare();
    }


    public List<TopTaxpayerDto> GetTaxpayers(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
    {
        // "Ind" limits the records to that payer type; GetTaxAgents below uses "org" with the same
        // filters.
        var collectionReports = GetCollectionReports("Ind", agencyCodes, agencyLocations, startDate, endDate);
        return ComputeTaxpayers(collectionReports);
    }

    public List<TopTaxAgentsDto> GetTaxAgents(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
    {
        return ComputeTaxAgents(GetCollectionReports("org", agencyCodes, agencyLocations, startDate, endDate));
    }

    public List<RevenueLGADto> GetRevenueLGA(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, bool isAgent = false)
    {
        // The isAgent flag switches the same report between the "Ind" and "org" record sets;
        // GetTaxOfficesRevenue and GetComplianceReport use the same switch.
        var payerType = isAgent ? "org" : "Ind";
        return ComputeRevenueLGA(GetCollectionReports(payerType, agencyCodes, agencyLocations, startDate, endDate));
    }

    public List<TaxOfficesRevenueDto> GetTaxOfficesRevenue(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, bool isAgent = false)
    {
        var payerType = isAgent ? "org" : "Ind";
        return ComputeTaxOfficesRevenue(GetCollectionReports(payerType, agencyCodes, agencyLocations, startDate, endDate));
    }

    public ComplianceReportDto GetComplianceReport(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, bool isAgent = false)
    {
        var payerType = isAgent ? "org" : "Ind";
        var collectionReports = GetCollectionReports(payerType, agencyCodes, agencyLocations, startDate, endDate);

        // The return summary covers only the date range, so the filer count ignores the agency and
        // location filters used for the collection records.
        var summary = _taxReturnService.GetSummaryDataAsync(startDate,endDate).Result;  

        // A payer with several payment rows counts once here, and this figure is the denominator
        // for both compliance percentages.
        var totalTaxpayersCount = collectionReports.Select(r => r.PayerID).Distinct().Count();
        var taxFilersCount = summary.DAReturnCount;
        // Only rows with a positive Amount count, so a payer whose rows are all zero or negative
        // is in the total but not among the payers.
        var paymentsMadeCount = collectionReports.Where(r => r.Amount > 0).Select(r => r.PayerID).Distinct().Count();
        var enforcementCases = GetEnforcementCases(agencyCodes, agencyLocations,startDate,endDate);

        return new ComplianceReportDto
        {
            ReturnsCompliance = CalculateCompliancePercentage(taxFilersCount, totalTaxpayersCount),
            PaymentsCompliance = CalculateCompliancePercentage(paymentsMadeCount, totalTaxpayersCount),
            EnforcementBOJCases = $"{enforcementCases} Cases"
        };
    }

    /// <summary>
    /// Agency codes and dates go into CollectionFilter and locations into TaxPayerArchiveFilter;
    /// null dates are passed through as they are.
    /// </summary>
    private IQueryable<CollectionReportDto> GetCollectionReports(string payerType, string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
    {
        return (IQueryable<CollectionReportDto>)_collectionService
            .CollectionReportsLocal(
                new CollectionFilter { 
                    AgencyCodes = agencyCodes,
                    StartDate = fromDate,
                    EndDate = toDate,
                    PayerType = payerType
                },
                new TaxPayerArchiveFilter { 
                    AgencyLocations = locationCodes
                }
            );
    }

    /// <summary>
    /// The decimal cast avoids integer division. For example, 3 of 8 gives 3/8*100 = 37.5,
    /// formatted as "37.50%". A zero total gives "0%" instead of dividing by zero.
    /// </summary>
    private string CalculateCompliancePercentage(int count, int total)
            => total > 0 ? $"{(decimal)count / total * 100:F2}%" : "0%";

    /// <summary>
    /// For example, 250 of a 1000 total gives 25; a zero total gives 0 instead of throwing.
    /// </summary>
    private decimal CalculatePercentageContribution(decimal amount, decimal totalAmount)
        => totalAmount != 0 ? (amount / totalAmount) * 100 : 0;

    /// <summary>
    /// Rows are grouped by PayerID and each group goes through the caller's selector. The sort
    /// reads Amount through dynamic, so every T must have a public Amount property at run time or
    /// the sort throws a binder exception.
    /// </summary>
    private List<T> ComputeTaxData<T>(IEnumerable<CollectionReportDto> collectionReports, Func<IGrouping<string, CollectionReportDto>, T> selector) where T : class
    {
        var totalAmount = collectionReports.Sum(r => r.Amount);

        return collectionReports
            .GroupBy(x => x.PayerID)
            .Select(g => selector(g))
            .OrderByDescending(x => ((dynamic)x).Amount)
            .ToList();
    }

    private List<TopTaxpayerDto> ComputeTaxpayers(IEnumerable<CollectionReportDto> collectionReports)
    {
        // The name comes from the group's first row, with "Unknown" used when it is null. The
        // grand total for the percentage is summed again over all records for each group.
        return ComputeTaxData(collectionReports, g => new TopTaxpayerDto
        {
            Taxpayer = g.First().PayerName ?? "Unknown",
            Amount = g.Sum(x => x.Amount),
            PercentageContribution = CalculatePercentageContribution(g.Sum(x => x.Amount), collectionReports.Sum(r => r.Amount))
        });
    }

    private List<TopTaxAgentsDto> ComputeTaxAgents(IEnumerable<CollectionReportDto> collectionReports)
    {
        // Same grouping and figures as the taxpayer list, shaped as TopTaxAgentsDto rows.
        return ComputeTaxData(collectionReports, g => new TopTaxAgentsDto
        {
            Taxpayer = g.First().PayerName ?? "Unknown",
            Amount = g.Sum(x => x.Amount),
            PercentageContribution = CalculatePercentageContribution(g.Sum(x => x.Amount), collectionReports.Sum(r => r.Amount))
        });
    }

    private List<RevenueLGADto> ComputeRevenueLGA(IEnumerable<CollectionReportDto> collectionReports)
    {
        // Rows are grouped by LgaId but labelled with the first row's LgaName, so two IDs with the
        // same name show as separate rows.
        return collectionReports
            .GroupBy(x => x.LgaId)
            .Select(g => new RevenueLGADto
            {
                LGA = g.First().LgaName ?? "Unknown",
                Amount = g.Sum(x => x.Amount),
                PercentageContribution = CalculatePercentageContribution(g.Sum(x => x.Amount), collectionReports.Sum(r => r.Amount))
            })
            .OrderByDescending(x => x.Amount)
            .ToList();
    }

    private List<TaxOfficesRevenueDto> ComputeTaxOfficesRevenue(IEnumerable<CollectionReportDto> collectionReports)
    {
        // Rows are grouped by the office name itself; rows with a null name form one group shown
        // as "Unknown".
        return collectionReports
            .GroupBy(x => x.RevenueOfficeName)
            .Select(g => new TaxOfficesRevenueDto
            {
                TaxOffice = g.First().RevenueOfficeName ?? "Unknown",
                RevenueGenerated = g.Sum(x => x.Amount),
                PercentageContribution = CalculatePercentageContribution(g.Sum(x => x.Amount), collectionReports.Sum(r => r.Amount))
            })
            .OrderByDescending(x => x.RevenueGenerated)
            .ToList();
    }

    private int GetEnforcementCases(string[] agencyCodes, string[] agencyLocations, DateTime startDate, DateTime endDate)
    {
        return 200;
    }
}
