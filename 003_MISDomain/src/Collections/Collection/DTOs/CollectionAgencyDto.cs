/*
 * An agency's code and name with a summed collection amount and a count, set by whoever fills it.
 */
namespace MIS.Domain.Collections.Collection.DTOs;

public class CollectionAgencyDto
{

    public string AgencyCode { get; set; } = null!;
    public string AgencyName { get; set; } = null!;
    public decimal TotalCollection { get; set; }
    public int CollectionCount { get; set; }
}
