/*
 * Holds a collection agency's identity, merchant code, creation audit data and optional flags,
 * keyed by AgencyId. Every property has a public setter, so callers can change any value after
 * construction. The string properties start empty rather than null, while the optional flags start
 * null.
 */
namespace MIS.Domain.Collections.Collection;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

public class CollectionAgency : Entity<AgencyId>
{
    public string AgencyCode { get; set; } = string.Empty;

    public string AgencyName { get; set; } = string.Empty;

    public string MerchantCode { get; set; } = string.Empty;

    public string CreatedBy { get; set; } = string.Empty;

    public DateTime CreatedDate { get; set; }

    public bool IsActive { get; set; }

    public string? ShortName { get; set; } = null;

    /// <summary>
    /// The three nullable flags use null to mean "not set", which is distinct from false; the
    /// constructor keeps them null unless values are passed.
    /// </summary>
    public bool? IsBIR { get; set; } = null;

    public bool? IsInternal { get; set; } = null;

    public bool? IsDepartmentEnabled { get; set; } = null;

    // Parameterless constructor for EF Core
    public CollectionAgency() { }

    /// <summary>
    /// Passes the id to the Entity base constructor and copies every argument as given, with no
    /// validation.
    /// </summary>
    public CollectionAgency(AgencyId id, string agencyCode, string agencyName, string merchantCode, string createdBy, DateTime createdDate, bool isActive, string? shortName = null, bool? isBIR = null, bool? isInternal = null, bool? isDepartmentEnabled = null)
        : base(id)
    {
        AgencyCode = agencyCode;
        AgencyName = agencyName;
        MerchantCode = merchantCode;
        CreatedBy = createdBy;
        CreatedDate = createdDate;
        IsActive = isActive;
        ShortName = shortName;
        IsBIR = isBIR;
        IsInternal = isInternal;
        IsDepartmentEnabled = isDepartmentEnabled;
    }
}
