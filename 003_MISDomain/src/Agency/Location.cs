using MIS.Domain.Abstractions;

namespace MIS.Domain.Agency;

/// <summary>
/// A location (table Location), keyed by its code.
/// </summary>
public class Location : Entity<LocationId>
{
    public LocationCode Code { get; private set; }

    public LocationName Name { get; private set; }

    public bool IsActive { get; private set; }

    public string CreatedBy { get; private set; }

    public DateTime? CreatedDate { get; private set; }

    public Location(LocationCode code, LocationName name, bool isActive, string createdBy, DateTime createdDate)
    {
        Code = code;
        Name = name;
        IsActive = isActive;
        CreatedBy = createdBy;
        CreatedDate = createdDate;
    }

    // Parameterless constructor for EF Core
    private Location() { }

    /// <summary>
    /// A null name keeps the current one. The table has no modification audit columns, so
    /// performedBy and dateTime are not stored.
    /// </summary>
    public void Update(LocationName? name, bool isActive, string? performedBy, DateTime? dateTime)
    {
        if (name is not null)
        {
            Name = name;
        }
        IsActive = isActive;
    }
}
