using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIS.Application.LGARegion;
/// <summary>
/// Supplies LGA regions along with their names.
/// </summary>
public interface ILgaRegionService
{
    Task<List<LgaRegionDto>> GetLgaRegionsWithNamesAsync();
    /// <summary>
    /// Every LGA with its stations (regions), for the revenue overview of the given agencies.
    /// </summary>
    Task<List<MdaLgaStationDto>> GetMdaLgaStations(string?[] agencyCodes);
}
