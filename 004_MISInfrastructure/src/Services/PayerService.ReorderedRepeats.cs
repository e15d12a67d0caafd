/*
 * Builds four registration dashboard summaries from archived payer registration records. Each
 * method packs the agency locations and optional date range into a TaxPayerArchiveFilter and gets
 * the filtered records from the shared archive repository. It then groups those records by one
 * field and counts each group. The methods share no state besides that repository, so they can be
 * called in any order.
 */
namespace MIS.Infrastructure.Services;

using MIS.Application.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Application.Services.Identity;
using MIS.Domain.Paye;
using MIS.Domain.PayerRegistration.CompanyInformation;
using MIS.Domain.PayerRegistration.CompanyInformation.DTOs;
using MIS.Domain.PayerRegistration.ComputerSoftwareProviderInformation;
using MIS.Domain.PayerRegistration.ComputerSoftwareProviderInformation.DTOs;
using MIS.Domain.PayerRegistration.Dependant;
using MIS.Domain.PayerRegistration.EmploymentInformation;
using MIS.Domain.PayerRegistration.EmploymentInformation.DTOs;
using MIS.Domain.PayerRegistration.Finance;
using MIS.Domain.PayerRegistration.FinancialInformation;
using MIS.Domain.PayerRegistration.FinancialInformation.DTOs;
using MIS.Domain.PayerRegistration.FinancialInstitutionInformation;
using MIS.Domain.PayerRegistration.FinancialInstitutionInformation.DTOs;
using MIS.Domain.PayerRegistration.Kin;
using MIS.Domain.PayerRegistration.Reg;
using MIS.Domain.PayerRegistration.Reg.DTOs;
using MIS.Domain.PayerRegistration.RegistrationWorkFlow;
using MIS.Domain.PayerRegistration.TaxAgentInformation;
using MIS.Domain.PayerRegistration.TaxClassInformation;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Returns;
using MIS.Domain.SchemeRegistration.PensionFundFinancialInformation;
using MIS.Domain.SchemeRegistration.PensionFundInformation;
using MIS.Domain.SchemeRegistration.SchemeRegistration;
using MIS.Domain.SchemeRegistration.SchemeRegistration.DTOs;
using System.Linq;

public partial class PayerService : IPayerService
{
    public async Task<List<LgaSummaryDTO>> GetLGASummaryAsync(string[] agencyLocations, DateTime? startDate, DateTime? endDate)
    {
        // The arguments go to the repository unchanged. Whatever filtering the locations and dates
        // cause happens there.
        var filter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };

        // Fetch the IQueryable from the repository
        var query = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);

        // Groups are ordered by the name on the first row of each group. ToList runs the query
        // before the DTO projection, so the projection runs in memory. A null LgaId becomes 0 and
        // a null name becomes "No Lga". For example, three rows with LgaId 5 named "Central" give
        // one entry: 5, "Central", 3.
        var lgaSummaries = query
            .GroupBy(t => new { t.LgaId })
            .OrderBy(x => x.FirstOrDefault().LgaName)
            .ToList()
            .Select(g => new LgaSummaryDTO
            {
                LgaId = g.Key.LgaId ?? 0,
                LgaName = g.FirstOrDefault().LgaName ?? "No Lga",
                Count = g.Count()
            })
            .ToList();

        return lgaSummaries;
    }

    public async Task<PayerLocationDistributionDTO> GetPayerLocationDistributionAsync(string[] agencyLocations, DateTime? startDate, DateTime? endDate)
    {
        var filter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };

        // Fetch the IQueryable from the repository
        var query = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);


        // Each distinct Address value becomes one dictionary key. Rows with no address are
        // reported under "No Address", since ToDictionary cannot take a null key.
        var result = query
            .GroupBy(t => t.Address)
            .Select(g => new { Location = g.Key ?? "No Address", Count = g.Count() })
            .ToList();

        // The dictionary maps each address label to its count.
        var dto = new PayerLocationDistributionDTO()
        {
            Distribution = result.ToDictionary(pl => pl.Location, pl => pl.Count)
        };

        return dto;
    }

    public async Task<PayerTypeDistributionDTO> GetPayerTypeDistributionAsync(string[] agencyLocations, DateTime? startDate, DateTime? endDate)
    {
        var filter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };

        // Fetch the IQueryable from the repository
        var query = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);


        // Keys are relabelled after grouping. "Ind" becomes the individual label, "org" becomes
        // the agent label and null becomes "No Payer Type". Any other value is kept as it is. For
        // example, ten "Ind" rows and four "org" rows give two entries with counts 10 and 4.
        var result = query
            .GroupBy(t => t.PayerType)
            .Select(g => new { PayerType = g.Key == "Ind" ? "Individual Payers Registered" : g.Key == "org" ? "Agent Payers Registered" : g.Key ?? "No Payer Type", Count = g.Count() })
            .ToList();

        var dto = new PayerTypeDistributionDTO()
        {
            Distribution = result.ToDictionary(pt => pt.PayerType, pt => pt.Count)
        };

        return dto;
    }

    public async Task<RegistrationHistoryDTO> GetRegistrationHistoryAsync(string[] agencyLocations, DateTime? startDate, DateTime? endDate)
    {
        var filter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
            StartDate = startDate,
            EndDate = endDate
        };

        // Fetch the IQueryable from the repository
        var query = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesFullAsync(filter);


        // A null DateCreated is replaced with 1 January of year 1 before grouping, so undated
        // records are counted under year 1. For example, dates in March 2021, July 2021 and one
        // null give 2021 with 2 and year 1 with 1. Groups are sorted by ascending year before they
        // go into the dictionary.
        var result = query
            .Select(t => new { DateCreated = t.DateCreated ?? new DateTime(1, 1, 1) })
            .GroupBy(t => t.DateCreated.Year)
            .Select(g => new { Year = g.Key, Count = g.Count() })
            .OrderBy(g => g.Year)
            .ToList();

        // History is keyed by the integer year, with one entry for each year found in the records.
        var dto = new RegistrationHistoryDTO()
        {
            History = result.ToDictionary(rh => rh.Year, rh => rh.Count)
        };

        return dto;
    }
}
