namespace MIS.Application.PayerRegistration;

/// <summary>
/// Rows of the taxpayer and tax agent compliance figures (TaxpayerComplianceDto, TaxAgentComplianceDto).
/// </summary>
public class ExistingProjection
{
    public string? IndividualId { get; set; }
    public string? AccountId { get; set; }
    public string? Name { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class ExistingTaxAgentProjection
{
    public string? TaxPayerType { get; set; }
    public string? RefId { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class NewPayersComplianceDto
{
    public string? TaxpayerId { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? PayerName { get; set; }
    public string? PayerType { get; set; }
}

/// <summary>
/// A remitted payment of a payer, with its revenue, place and agency.
/// </summary>
public class NewPayersCompliance
{
    public string? PayerName { get; set; }
    public decimal AmountPaid { get; set; }
    public string? PayerType { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? RevenueCode { get; set; }
    public string? RevenueName { get; set; }
    public string? LgaCode { get; set; }
    public string? LgaName { get; set; }
    public string? RegionCode { get; set; }
    public string? RegionName { get; set; }
    public string? StationCode { get; set; }
    public string? StationName { get; set; }
    public string? AgencyCode { get; set; }
    public string? AgencyName { get; set; }
}

public class IndividualComplianceDto
{
    public string? AccountId { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class PayerComplianceDto
{
    public string PayerName { get; set; } = "";
    public decimal AmountPaid { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? PayerType { get; set; }
}

/// <summary>
/// One tax agent's compliance; the list is still always empty.
/// </summary>
public class AgentComplianceDto
{
}
