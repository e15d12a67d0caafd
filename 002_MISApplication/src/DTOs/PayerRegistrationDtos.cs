/*
 * Plain data carriers for payer registration figures: totals over a period, counts per LGA, splits
 * by payer type and location, monthly registration series and payer contact details. They hold no
 * logic, only values set by whoever builds them.
 */
namespace MIS.Application.DTOs;

/// <summary>
/// Payer registration counts over the archive for a period.
/// </summary>
public class SummaryDTO
{
    public int TotalIndividalRegisteredPayers { get; set; }
    public int TotalAgentRegisteredPayers { get; set; }
    public int TotalRegisteredPayers { get; set; }
    public int ActivePayers { get; set; }
    public int NewRegistrations { get; set; }
}

/// <summary>
/// Registration counts of one LGA.
/// </summary>
public class LgaSummaryDTO
{
    /// <summary>
    /// Both LGA fields are nullable, so a row may have no LGA id or name.
    /// </summary>
    public int? LgaId { get; set; }
    public string? LgaName { get; set; }
    public int TotalPayers { get; set; }
    public int TotalAgentRegisteredPayers { get; set; }
    public int TotalIndividalRegisteredPayers { get; set; }
    public int TotalNewRegisteredPayers { get; set; }
    public int TotalActivePayers { get; set; }
}

public class PayerTypeDistributionDTO
{
    public int Individuals { get; set; }
    public int Organizations { get; set; }
    /// <summary>
    /// LgaId is text here and defaults to empty, while LgaSummaryDTO and
    /// PayerLocationDistributionDTO hold it as a nullable int, so matching these rows needs a
    /// conversion.
    /// </summary>
    public string LgaId { get; set; } = string.Empty;
    public string LgaName { get; set; } = string.Empty;
}

public class PayerLocationDistributionDTO
{
    public int? LgaId { get; set; }
    public string? LgaName { get; set; }
    public int TotalPayers { get; set; }
    /// <summary>
    /// The revenue office fields are nullable, so a row may name an LGA without an office.
    /// </summary>
    public int? RevenueOfficeId { get; set; }
    public string? RevenueOfficeName { get; set; }
}

/// <summary>
/// Registrations per month, keyed "yyyy-MM".
/// </summary>
public class RegistrationHistoryDTO
{
    /// <summary>
    /// Starts empty, so a period without registrations serializes as an empty object rather than
    /// null.
    /// </summary>
    public Dictionary<string, int> Payers { get; set; } = [];
}

public class PayerDetailDTO
{
    /// <summary>
    /// PayerId defaults to empty and is never null; the contact fields below may be null.
    /// </summary>
    public string PayerId { get; set; } = string.Empty;
    public string? Name { get; set; }
    public string? Address { get; set; }
    public string? Email { get; set; }
    public string? TelephoneNumber { get; set; }
}

/// <summary>
/// Registrations per month, keyed "yyyy-MM".
/// </summary>
public class PayerRegistrationTrendDTO
{
    public string LgaId { get; set; } = string.Empty;
    public string LgaName { get; set; } = string.Empty;
    /// <summary>
    /// Starts empty, so a trend for an LGA with no data still carries a map.
    /// </summary>
    public Dictionary<string, int> MonthlyRegistrationTrend { get; set; } = [];
}

/// <summary>
/// Comparison of registrations between years.
/// </summary>
public class PayerRegistrationTrendsCompare
{
}
