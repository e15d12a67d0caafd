/*
 * Serves assessment figures by forwarding each call to the injected assessment repository, passing
 * its dates, agency codes and locations on unchanged. GetAssessmentTotalPaidAsync is the one
 * method with logic of its own: it pulls detail rows through the repository's AssessmentsAsync and
 * sums them into a single total. The class keeps no state beyond the repository reference.
 */
using MIS.Domain.Assessments.Assessment;
using MIS.Domain;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Application.Assessments;


namespace MIS.Infrastructure.Services;

public class AssessmentService : IAssessmentService
{
     /// <summary>
     /// Every method reads its data through this repository.
     /// </summary>
     private readonly IAssessmentRepository _assessments;

    public AssessmentService(IAssessmentRepository assessments)
    {
        _assessments = assessments;
    }

   /// <summary>
   /// Either date may be null, and the result may be null as the return type allows.
   /// </summary>
   public async Task<AssessmentSummaryDto?> GetAssessmentSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
     {
         return await _assessments.GetAssessmentSummaryAsync(dateFrom, dateTo,agencyCodes, agencyLocations);
     }
   /// <summary>
   /// Takes the same four filters as the summary; the shape and order of the trend rows come from
   /// the repository.
   /// </summary>
   public async Task<IEnumerable<AssessmentTrendDto>> GetAssessmentTrendsAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
     {
         return await _assessments.GetAssessmentTrendsAsync(dateFrom, dateTo,agencyCodes, agencyLocations);
     }

   /// <summary>
   /// Unlike the neighbouring methods, both dates are required here, so callers must supply a full
   /// range for the month comparison.
   /// </summary>
   public async Task<AssessmentMonthTrendsCompare> GetAssessmentMonthTrendsAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes, string[] agencyLocations)
     {
         return await _assessments.GetAssessmentMonthTrendsAsync(dateFrom, dateTo, agencyCodes, agencyLocations);
     }
   
    public async Task<IEnumerable<AssessmentTypeDto>> GetAssessmentTypesAsync(DateTime?   dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
     {
         return await _assessments.GetAssessmentTypesAsync(dateFrom,dateTo,agencyCodes, agencyLocations);
     }   
    
    public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
         return await _assessments.GetAssessmentRevenueOfficeSummaryAsync(dateFrom, dateTo, agencyCodes, agencyLocations);
    }

    /// <summary>
    /// revenueOfficeId narrows the rows within the same date and agency filters.
    /// </summary>
    public async Task<IEnumerable<AssessmentPayerDetailDto>> GetAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
     {
         return await _assessments.GetAssessmentPayerDetailsByRevenueOfficeIdAsync(revenueOfficeId, dateFrom, dateTo, agencyCodes, agencyLocations);
     }

     /// <summary>
     /// agentUtin is passed through as given, with no trimming or empty check here.
     /// </summary>
     public async Task<IEnumerable<AssessmentDetailDto>> GetAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
         return await _assessments.GetAssessmentDetailsByAgentUtinAsync(agentUtin, dateFrom, dateTo, agencyCodes, agencyLocations);
     }
     
     /// <summary>
     /// Hands back the repository's query without enumerating it, so callers can add further
     /// operators before it runs.
     /// </summary>
     public Task<IQueryable<Domain.Assessments.Assessment.Assessment>> GetFiterableAllAsync(AssessmentFilter filter)
    {
        return _assessments.GetFiterableAllAsync(filter);
    }
    
    /// <summary>
    /// Here the archive filter comes first, while AssessmentsLocal takes the assessment filter
    /// first.
    /// </summary>
    public Task<IEnumerable<AssessmentDetailDto>> AssessmentsAsync(TaxPayerArchiveFilter taxPayerArchiveFilter, AssessmentFilter filter)
    {
        return _assessments.AssessmentsAsync(taxPayerArchiveFilter, filter);
    }

    // BIR-specific aggregation

    public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetBIRAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        // The BIR and MDA variants below take the same arguments as the general versions above and
        // differ only in which repository method they call.
        return await _assessments.GetBIRAssessmentRevenueOfficeSummaryAsync(dateFrom, dateTo, agencyCodes, agencyLocations);
    }

    // MDA-specific aggregation

    public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetMDAAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        return await _assessments.GetMDAAssessmentRevenueOfficeSummaryAsync(dateFrom, dateTo, agencyCodes, agencyLocations);
    }

    // BIR-specific payer details

    public async Task<IEnumerable<AssessmentPayerDetailDto>> GetBIRAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        // Same drill-down by revenue office as the general version, routed to the BIR query.
        return await _assessments.GetBIRAssessmentPayerDetailsByRevenueOfficeIdAsync(revenueOfficeId, dateFrom, dateTo, agencyCodes, agencyLocations);
    }

    // MDA-specific payer details

    public async Task<IEnumerable<AssessmentPayerDetailDto>> GetMDAAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        return await _assessments.GetMDAAssessmentPayerDetailsByRevenueOfficeIdAsync(revenueOfficeId, dateFrom, dateTo, agencyCodes, agencyLocations);
    }

    // BIR-specific detail records

    public async Task<IEnumerable<AssessmentDetailDto>> GetBIRAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        // Same lookup by agentUtin as the general version, routed to the BIR query.
        return await _assessments.GetBIRAssessmentDetailsByAgentUtinAsync(agentUtin, dateFrom, dateTo, agencyCodes, agencyLocations);
    }

    // MDA-specific detail records

    public async Task<IEnumerable<AssessmentDetailDto>> GetMDAAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        return await _assessments.GetMDAAssessmentDetailsByAgentUtinAsync(agentUtin, dateFrom, dateTo, agencyCodes, agencyLocations);
    }

     /// <summary>
     /// The only synchronous member. taxPayerArchiveFilter may be null and is passed on as given.
     /// </summary>
     public IQueryable<AssessmentDetailDto> AssessmentsLocal(AssessmentFilter filter, TaxPayerArchiveFilter? taxPayerArchiveFilter)
     {
         return _assessments.AssessmentsLocal(filter, taxPayerArchiveFilter);
     }


    /// <summary>
    /// Builds the total from detail rows: it loads every assessment matching the dates and agency
    /// codes under a newly constructed archive filter. It always returns a one-element sequence,
    /// holding zeros when no rows match.
    /// </summary>
    public async Task<IEnumerable<AssessmentTotalPaidDto>> GetAssessmentTotalPaidAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes)
    {
        // The ! only silences the nullable warning, so null entries in agencyCodes reach the
        // filter as they are. Null Amount or AmountPaid count as 0: amounts 100, null, 50 with
        // paid 100, 0, null give TotalAmount 150 and AmountPaid 100.
        var assessments = await _assessments.AssessmentsAsync(new TaxPayerArchiveFilter(),
            new AssessmentFilter { StartDate = startDate, EndDate = endDate, AgencyCodes = agencyCodes! });

        // The assessment rows carry no currency: every assessment is raised in naira.
        return [new AssessmentTotalPaidDto
        {
            CurrencyCode = "NGN",
            TotalAmount = assessments.Sum(a => a.Amount ?? 0),
            AmountPaid = assessments.Sum(a => a.AmountPaid ?? 0)
        }];
    }
}
