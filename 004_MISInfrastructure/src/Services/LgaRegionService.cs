/*
 * Pairs each local government area with its region name for one configured state, reading region
 * links from the main database and LGA records from a separate registration database.
 * GetLgaRegionsWithNamesAsync loads both sets, filters each by state in memory and joins them on
 * the LGA id. GetMdaLgaStations reshapes that list into station rows, one per LGA.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Application.LGARegion;
using MIS.Domain.PayerRegistration.LGA;
using MIS.Domain.PayerRegistration.LGARegion;
using MIS.Domain.PayerRegistration.Region;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Helpers;
using Microsoft.Extensions.Options;

namespace MIS.Infrastructure.Services
{
    public class LgaRegionService : ILgaRegionService
    {
        /// <summary>
        /// Region links and LGAs live in different contexts, so they are joined in memory rather
        /// than in one SQL query.
        /// </summary>
        private readonly DbSet<LGARegion> _regions;
        private readonly DbSet<LGA> _lGAs;
        private readonly IOptions<AppSettings> _appSettings;

        public LgaRegionService(ApplicationDbContext mainDbContext, RegistrationProviderDbContext externalLgaDbContext, IOptions<AppSettings> appSettings)
        {
            _regions = mainDbContext.Set<LGARegion>();
            _lGAs = externalLgaDbContext.Set<LGA>();
            _appSettings = appSettings;
        }

        public async Task<List<LgaRegionDto>> GetLgaRegionsWithNamesAsync()
        {
            // Include loads Region so that its StateId and RegionName can be read after the query
            // runs.
            var lgaRegions = await _regions.Include(lr => lr.Region).ToListAsync();

            string stateIdStr = _appSettings.Value.StateId;
            int stateId = 10;
            // A missing or non-numeric StateId setting, such as "abc", falls back to state 10.
            if (!int.TryParse(stateIdStr, out stateId))
                stateId = 10;

            lgaRegions = lgaRegions.Where(x => x.Region.StateId == stateId).ToList();

            var lgaDomains = await _lGAs.ToListAsync();
            // Apply secondary context filtering at memory level
            lgaDomains = lgaDomains.Where(x => x.StateId == stateId).ToList();
            
            // Inner join: a region link whose LgaId has no LGA in the state is dropped, and an LGA
            // linked to two regions gives two rows.
            var result = lgaRegions.Join(lgaDomains,
                lr => lr.LgaId,
                lga => lga.Id.Value,
                (lr, lga) => new LgaRegionDto
                {
                    RegionName = lr.Region.RegionName.Value,
                    LgaName = lga.LgaName.Value,
                    LgaId = lga.Id.Value
                })
                .ToList();

            return result;
        }

        public async Task<List<MdaLgaStationDto>> GetMdaLgaStations(string?[] agencyCodes)
        {
            // The LGA links are the same for every agency. A payment names its LGA only, so each
            // LGA keeps one station, its first region, and no payment is counted twice.
            return (await GetLgaRegionsWithNamesAsync())
                .DistinctBy(x => x.LgaId)
                .Select(x => new MdaLgaStationDto
                {
                    LgaCode = x.LgaId.ToString(),
                    LgaName = x.LgaName,
                    StationCode = x.RegionName,
                    StationName = x.RegionName
                })
                .ToList();
        }
    }
}
