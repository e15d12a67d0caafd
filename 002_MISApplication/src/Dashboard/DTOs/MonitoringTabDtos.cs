/*
 * Holds the data shapes for the dashboard's monitoring tabs: operational efficiency, assessments,
 * certificates and budget performance. Each tab class only holds lists of row classes. Every one
 * of those lists starts out empty, so a tab with no rows still carries an empty list rather than
 * null. The row classes are plain get/set holders. The certificate rows hold counts and sums by
 * quarter, revenue type and agency, while B2 holds a single dated amount with its revenue,
 * currency, payer and agency fields. Nothing here computes a value, so whatever fills a row must
 * set every figure.
 */
namespace MIS.Application.Dashboard.DTOs;

public class OperationalEfficiencyTabDto
{
    public List<TaxpayerSupportDto> TaxpayerSupport { get; set; } = new();
}

/// <summary>
/// One taxpayer support entry; the list is still always empty.
/// </summary>
public class TaxpayerSupportDto
{
}

public class AssessmentsMonitoringTabDto
{
    public List<AssessmentsByRevenueTypeDto> AssessmentsByRevenueType { get; set; } = new();
    public List<OverduePaymentsByAgenciesDto> OverduePaymentsByAgencies { get; set; } = new();
}

public class AssessmentsByRevenueTypeDto
{
    /// <summary>
    /// The string fields have no initializer, so a row built without them carries null rather than
    /// an empty string.
    /// </summary>
    public string RevenueType { get; set; }
    public int QuantityRaised { get; set; }
    public decimal ValueRaised { get; set; }
    public decimal PaymentMade { get; set; }
}

public class OverduePaymentsByAgenciesDto
{
    public string Agency { get; set; }
    public int QuantityRaised { get; set; }
    public decimal ValueRaised { get; set; }
    public decimal PaymentMade { get; set; }
}

public class CertificatesMonitoringTabDto
{
    public List<CertificatesTrendQuarterlyDto> CertificatesTrendQuarterly { get; set; } = new();
    /// <summary>
    /// The property is named for certificates issued by type, but its rows are
    /// CertificatesByRevenueTypeDto, which carry a QuantityIssued count and a ValueRaised sum.
    /// </summary>
    public List<CertificatesByRevenueTypeDto> CertificatesIssuedByType { get; set; } = new();
    public List<CertificatesValueIssuedPerAgencyDto> CertificatesValueIssuedPerAgency { get; set; } = new();
}

/// <summary>
/// A 'WHT' assessment row read as a certificate.
/// </summary>
public class B2
{
    public long AssessmentGeneratedId { get; set; }
    /// <summary>
    /// TotalAmount is the only nullable amount in this file, so a B2 row may carry no amount at
    /// all.
    /// </summary>
    public decimal? TotalAmount { get; set; }
    public DateTime CreatedAt { get; set; }
    public string RevenueName { get; set; }
    public string RevenueCode { get; set; }
    public string CurrencyCode { get; set; }
    public string PayerType { get; set; }
    public string AgencyCode { get; set; }
    public string AgencyName { get; set; }
}

public class CertificatesByRevenueTypeDto
{
    public string RevenueType { get; set; }
    public int QuantityIssued { get; set; }
    public decimal ValueRaised { get; set; }
}

public class CertificatesTrendQuarterlyDto
{
    public string Quarter { get; set; }
    public string RevenueType { get; set; }
    public int Quantity { get; set; }
}

public class CertificatesValueIssuedPerAgencyDto
{
    public string AgencyCode { get; set; }
    public string Agency { get; set; }
    public decimal ValueIssued { get; set; }
}

public class BudgetPerformanceDto
{
    public List<RevenueVsBudgetAgenciesDto> RevenueVsBudgetAgencies { get; set; } = new();
    public List<RevenueVsBudgetTypeDto> RevenueVsBudgetTypes { get; set; } = new();
}

public class RevenueVsBudgetTypeDto
{
    public string RevenueType { get; set; }
    public decimal Revenue { get; set; }
    public decimal Budget { get; set; }
    /// <summary>
    /// Performance is stored next to Revenue and Budget and is not derived from them here, so it
    /// can disagree with them if it is set separately.
    /// </summary>
    public decimal Performance { get; set; }
}
