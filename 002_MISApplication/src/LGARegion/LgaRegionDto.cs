/*
 * Carries LGA data: LgaRegionDto holds an LGA's id, names and code with a list of Region entries,
 * and MdaLgaStationDto flattens one LGA with one station.
 */
using MIS.Application.Dashboard.DTOs;

namespace MIS.Application.LGARegion;

public class LgaRegionDto
{

    public int LgaId { get; set; }

    public string RegionName { get; set; } = string.Empty;

    public string LgaName { get; set; } = string.Empty;

    public string Code { get; set; }

    /// <summary>
    /// Starts as an empty list, so callers can add regions without a null check.
    /// </summary>
    public List<Region> Region { get; set; } = new();
}

/// <summary>
/// An LGA with one of its stations.
/// </summary>
public class MdaLgaStationDto
{
    public string LgaCode { get; set; }
    public string LgaName { get; set; }
    public string StationCode { get; set; }
    public string StationName { get; set; }
}
