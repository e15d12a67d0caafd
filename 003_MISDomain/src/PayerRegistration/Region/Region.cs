/*
 * Describes a region identified by a RegionId, with its RegionName and the integer id of its
 * state, both fixed after construction.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Domain.PayerRegistration.Region;

public class Region : Entity<RegionId>
{
    public RegionName RegionName { get; private set; }

    public int StateId { get; private set; }

    public Region(RegionId id, RegionName regionName, int stateId) : base(id)
    {
        RegionName = regionName;
        StateId = stateId;
    }

    public Region()
    {

    }

}
