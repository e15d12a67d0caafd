namespace MIS.Application.LGARegion;

/// <summary>
/// Flat row pairing an LGA with its region name for lookups.
/// </summary>
public class LgaRegionDto
{

    public int LgaId { get; set; }

    public string RegionName { get; set; } = string.Empty;

    public string LgaName { get; set; } = string.Empty;
}
