namespace MIS.Domain.Collections.Collection.DTOs;

/// <summary>
/// Narrows the collection agencies; null or empty codes mean every agency.
/// </summary>
public class CollectionAgencyFilter
{
    public string[]? AgencyCodes { get; set; }
}
