namespace MIS.Application.Collections;

/// <summary>
/// The revenue overview tree: LGA, region, station, channel, revenue type, agency, year, month.
/// </summary>
public class LgaRevenueDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal Total { get; set; }
    public List<RegionRevenueDto> Regions { get; set; } = new();
}

public class RegionRevenueDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal RegionTotal { get; set; }
    public List<StationRevenueDto> Stations { get; set; } = new();
}

public class StationRevenueDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public List<ChannelRevenueDto> Channels { get; set; } = new();
}

public class ChannelRevenueDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public List<RevenueTypeDto> RevenueTypes { get; set; } = new();
}

public class RevenueTypeDto
{
    public string RevenueCode { get; set; }
    public string Name { get; set; }
    public List<AgencyRevenueDto> RevenueSummary { get; set; } = new();
}

public class AgencyRevenueDto
{
    public string AgencyCode { get; set; }
    public string Name { get; set; }
    public List<PaySummaryDto> PaySummary { get; set; } = new();
}

public class PaySummaryDto
{
    public int Year { get; set; }
    public List<YearlyTotalDto> YearlyTotals { get; set; } = new();
    /// <summary>
    /// Every payment of the year, from the monthly totals.
    /// </summary>
    public IEnumerable<RevenueOverviewDataImportantFields> AgencyRevenueDetails => YearlyTotals.SelectMany(m => m.AgencyRevenueDetails);
}

public class YearlyTotalDto
{
    public int Month { get; set; }
    public decimal TotalAmount { get; set; }
    public IEnumerable<RevenueOverviewDataImportantFields> AgencyRevenueDetails { get; set; } = [];
}

/// <summary>
/// One payment with its place (LGA, region, station), channel, revenue and agency.
/// </summary>
public class RevenueOverviewDataImportantFields
{
    public string LgaCode { get; set; }
    public string LgaName { get; set; }
    public string StationCode { get; set; }
    public string StationName { get; set; }
    public string RegionCode { get; set; }
    public string RegionName { get; set; }
    public string ChannelCode { get; set; }
    public string ChannelName { get; set; }
    public string RevenueCode { get; set; }
    public string RevenueName { get; set; }
    public string AgencyCode { get; set; }
    public string AgencyName { get; set; }
    public decimal AmountPaid { get; set; }
    public DateTime PaymentDate { get; set; }
    public int TaxYear { get; set; }
    public int TaxMonth { get; set; }
    public int TaxDay => PaymentDate.Day;
    public decimal Amount => AmountPaid;
}

/// <summary>
/// A collection row as the revenue overview reads it (ICollectionService.RevenueCollectionAsync).
/// </summary>
public class RevenueCollectionDto
{
    public string LgaCode { get; set; }
    public string RegionCode { get; set; }
    public string RegionName { get; set; }
    public string ChannelCode { get; set; }
    public string ChannelName { get; set; }
    public string RevenueCode { get; set; }
    public string RevenueName { get; set; }
    public string AgencyCode { get; set; }
    public string AgencyName { get; set; }
    public decimal AmountPaid { get; set; }
    public DateTime CreatedAt { get; set; }
}
