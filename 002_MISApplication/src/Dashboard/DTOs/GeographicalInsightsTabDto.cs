using MIS.Application.LGARegion;

namespace MIS.Application.Dashboard.DTOs;

/// <summary>
/// Geographical insights tab: revenue per LGA, region and station.
/// </summary>
public class GeographicalInsightsTabDto
{
    public List<LgaRegionStationDto> LgaRegionStation { get; set; } = new();
    public List<LgaRegionDto> LgaRegions { get; set; } = new();
    public List<Region> RegionalDistribution { get; set; } = new();
    public List<RevenueContributionDto> RevenueContributionPerLga { get; set; } = new();
    public List<LocationRevenueSummary> RevenueTrend { get; set; } = new();
}

public class Region
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string LgaCode { get; set; }
    public decimal AmountPaid { get; set; }
    public List<Station> Stations { get; set; } = new();
    public List<Region> Regions { get; set; } = new();
    public string FilterName { get; set; }
    public string FilterCode { get; set; }
}

public class Station
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal AmountPaid { get; set; }
    public List<Station> Stations { get; set; } = new();
}

public class LgaRegionStationDto
{
    public string Code { get; set; }
    public List<Station> Station { get; set; } = new();
}

public class RevenueContributionDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string Color { get; set; }
    public decimal Amount { get; set; }
    public decimal Percentage { get; set; }
}

public class LocationRevenueSummary
{
    public string Name { get; set; }
    public string Code { get; set; }
    public List<Region> Regions { get; set; } = new();
}

/// <summary>
/// Rows read by the geographical queries.
/// </summary>
public class LgaRevenueDTOs
{
    public string Name { get; set; }
    public string Code { get; set; }
    public decimal AmountPaid { get; set; }
}

public class RemittanceRegionStation
{
    public string LgaCode { get; set; }
    public string LgaName { get; set; }
    public string RegionCode { get; set; }
    public string RegionName { get; set; }
    public string StationCode { get; set; }
    public string StationName { get; set; }
    public decimal AmountPaid { get; set; }
}

public class StationReport
{
    public string LgaCode { get; set; }
    public string RegionCode { get; set; }
    public string StationCode { get; set; }
    public string StationName { get; set; }
}

public class LgaRegionReportView
{
    public string LgaCode { get; set; }
    public string LgaName { get; set; }
    public string RegionCode { get; set; }
    public string RegionName { get; set; }
}
