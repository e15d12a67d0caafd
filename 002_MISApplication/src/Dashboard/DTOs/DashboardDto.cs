using MIS.Application.PayerRegistration;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.Dashboard.DTOs;

/// <summary>
/// All dashboard figures for one period, as GetDashboardDataAsync gathers them.
/// </summary>
public class DashboardDto
{
    public decimal RevenueGenerated { get; set; }
    public decimal AssessmentsGenerated { get; set; }
    public decimal RevenueCollection { get; set; }
    public int Agencies { get; set; }
    public int Staffs { get; set; }
    public int Taxpayers { get; set; }
    public TaxpayerComplianceDto TaxpayerCompliance { get; set; }
    public TaxAgentComplianceDto TaxAgentCompliance { get; set; }
    public decimal TaxAgentComplianceRate { get; set; }
    public AssessmentSummaryDto AssessmentSummary { get; set; }
    public PaymentRemittancesDto PaymentRemittances { get; set; }
    public List<CertificateDetails> CertificateSummary { get; set; } = new();
    public decimal TotalRevenueThisYear { get; set; }
    public decimal TotalRevenueThisMonth { get; set; }
    public decimal TotalRevenueToday { get; set; }
    public List<RevenueGeneratedDto> TopFivePerformingLgas { get; set; } = new();
    public decimal RevenueByAgency { get; set; }
}

public class RevenueGeneratedDto
{
    public string LgaName { get; set; }
    public string LgaCode { get; set; }
    public decimal RevenueThisYear { get; set; }
}

public class PaymentRemittancesDto
{
    public decimal TotalRevenueGenerated { get; set; }
    public decimal TotalOutstanding { get; set; }
    public decimal TotalRemitted { get; set; }
    public decimal TotalPending { get; set; }
    public decimal TotalRejected { get; set; }
}

public class RevenueSummaryDTO
{
    public decimal TotalGenerated { get; set; }
    public decimal TotalOutstanding { get; set; }
    public decimal TotalRemitted { get; set; }
    public decimal TotalRemittanceRejected { get; set; }
    public decimal TotalRemittancePending { get; set; }
    public List<ChannelRevenueSummaryDTO> ChannelRevenueSummary { get; set; } = new();
    public List<LgaRevenueDTO> TopTenLgaRevenueSummary { get; set; } = new();
}

public class ChannelRevenueSummaryDTO
{
    public string Code { get; set; }
    public decimal AmountPaid { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
}

public class LgaRevenueDTO
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal AmountPaid { get; set; }
}
