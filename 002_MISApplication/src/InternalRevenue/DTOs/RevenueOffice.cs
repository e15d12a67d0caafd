/*
 * Identifies a revenue office by a nullable id and a display name.
 */
namespace MIS.Application.InternalRevenue.DTOs;
public class RevenueOffice
{
    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }

    /// <summary>
    /// Equality and hashing use only RevenueOfficeId and ignore the name, so two offices with null
    /// ids count as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is RevenueOffice other)
        {
            return this.RevenueOfficeId == other.RevenueOfficeId;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return RevenueOfficeId.GetHashCode();
    }
}
