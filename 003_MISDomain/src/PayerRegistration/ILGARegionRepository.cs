/*
 * Declares storage for LGA regions keyed by a string; AddAsync returns the stored entity and
 * CountAsync returns the record count. The type is written LGARegion.LGARegion because the
 * namespace and the class share a name.
 */
using MIS.Domain.PayerRegistration.LGARegion;

namespace MIS.Domain.PayerRegistration;

public interface ILGARegionRepository
{
    Task<LGARegion.LGARegion> GetByIdAsync(string id);
    Task<IEnumerable<LGARegion.LGARegion>> GetAllAsync();
    Task<LGARegion.LGARegion> AddAsync(LGARegion.LGARegion entity);
    Task UpdateAsync(LGARegion.LGARegion entity);
    Task DeleteAsync(string id);
    Task<int> CountAsync();
}
