using MIS.Domain.Abstractions;

namespace MIS.Domain.Agency;

/// <summary>
/// An agency of the program's own database, keyed by its code (table Agency).
/// </summary>
public class Agency : Entity<AgencyCode>
{
    public AgencyName Name { get; private set; }

    public string? ShortName { get; private set; }

    public bool IsActive { get; private set; }

    public string CreatedBy { get; private set; }

    public DateTime CreatedDate { get; private set; }

    public Agency(AgencyCode code, AgencyName name, bool isActive, string createdBy, DateTime createdDate, string? shortName = null)
        : base(code)
    {
        Name = name;
        IsActive = isActive;
        CreatedBy = createdBy;
        CreatedDate = createdDate;
        ShortName = shortName;
    }

    // Parameterless constructor for EF Core
    private Agency() { }

    public void Update(AgencyName name, bool isActive)
    {
        Name = name;
        IsActive = isActive;
    }
}
