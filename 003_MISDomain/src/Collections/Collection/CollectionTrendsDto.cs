/*
 * One collection total for a year, optionally broken down by month name and number.
 */
namespace MIS.Domain.Collections.Collection;

public class CollectionTrendsDto
{
    public string Year { get; set; } = null!;
    /// <summary>
    /// Month and NumericMonth are both nullable, so a yearly total can leave both unset.
    /// </summary>
    public string? Month { get; set; }
    public int? NumericMonth { get; set; }
    public decimal CollectionAmount { get; set; }
}
