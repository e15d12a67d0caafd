/*
 * Shapes certificate statistics for reporting: summary counts, per-office counts, and parallel
 * label and number arrays for trends, categories and expiry rates. TaxCertificateFilter carries
 * the query criteria and stretches its stored dates so that whole days are covered.
 */
using System;
using System.Collections.Generic;

namespace MIS.Domain.TaxCertificates.TaxCertificate.DTOs;
public class SummaryData
{
    public int TotalCertificatesIssued { get; set; }
    public int TotalTCCIssued { get; set; }
    public int TotalOtherCertificatesIssued { get; set; }
    public int CertificateTypes { get; set; }
    public int CertificatesExpiringSoon { get; set; }
    /// <summary>
    /// Unlike the other counts, CertificatesExpired is nullable, so null can mean no figure.
    /// </summary>
    public int? CertificatesExpired { get; set; }
}

public class CertificateData
{
    public long Id { get; set; }
    public string OfficeName { get; set; }
    public string Type { get; set; }
    public int Count { get; set; }
}

public class TrendsData
{
    public string[] Labels { get; set; }

    public int[] Data { get; set; }
}

public class CategoriesData
{
    public string[] Labels { get; set; }

    public int[] Data { get; set; }
}

public class ExpirationRatesData
{
    public string[] Labels { get; set; }
    public int[] Data { get; set; }
}
public class CertificateDetails
{
    public long Id { get; set; }
    public string OfficeName { get; set; }
    public string CertificateType { get; set; }
    public int Count { get; set; }

    public List<Detail> Details { get; set; }
}

public class TaxCertificateFilter
{
    private DateTime? _dateTo;
    private DateTime? _dateFrom;
    public DateTime? DateFrom
    {
        // Drops the time of day, so 14:30 on any day reads back as that day's midnight; null stays
        // null.
        get => _dateFrom?.Date;
        set => _dateFrom = value;
    }
    public DateTime? DateTo
    {
        // Moves to the last tick of the stored day, so 09:00 reads back as 23:59:59.9999999 of
        // that day and an inclusive bound covers it whole; null stays null.
        get => _dateTo?.Date.AddDays(1).AddTicks(-1);
        set => _dateTo = value;
    }
    public string[]? AgencyCodes { get; set; }
    public DateTime? LastDate { get; set; }
    public long? LastId { get; set; }

    public string? PayerType { get; set; }
}

/// <summary>
/// Has no members, so each Details entry carries no data.
/// </summary>
public class Detail
{
}
