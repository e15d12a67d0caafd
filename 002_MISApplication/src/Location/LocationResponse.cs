/*
 * Carries location data back to callers. It is filled either from a domain Location through the
 * mapping constructor or property by property through the parameterless one.
 */
namespace MIS.Application.Location;

using MIS.Domain.Agency;

public class LocationResponse
{
    public string Code { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? CreatedDate { get; set; }

    public LocationResponse(Location location)
    {
        Code = location.Code.Value;
        Name = location.Name.Value;
        IsActive = location.IsActive;
        CreatedBy = location.CreatedBy;
        CreatedDate = location.CreatedDate;
    }

    public LocationResponse() { }
}
