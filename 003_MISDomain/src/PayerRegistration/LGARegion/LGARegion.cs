/*
 * Links an LGA, held as a plain int rather than the LgaId type, to a Region object. Both are set
 * by the full constructor or left unset by the parameterless one.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.Region;

namespace MIS.Domain.PayerRegistration.LGARegion
{
    public class LGARegion : Entity<LgaRegionId>
    {
        public int LgaId { get; private set; }
        public Region.Region Region { get; private set; }

        public LGARegion(LgaRegionId id, int lgaId, Region.Region region) : base(id)
        {
            LgaId = lgaId;
            Region = region;
        }

        public LGARegion()
        { }
    }
}
