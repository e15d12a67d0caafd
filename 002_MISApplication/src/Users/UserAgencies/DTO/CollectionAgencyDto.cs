/*
 * Plain data for one collection agency. Its string properties start as empty strings rather than
 * null, and CreatedDate defaults to DateTime.MinValue.
 */
namespace MIS.Application.Users.UserAgencies.DTO;

using System;

public class CollectionAgencyDto
{
    public int Id { get; set; }
    public string AgencyCode { get; set; } = string.Empty;
    public string AgencyName { get; set; } = string.Empty;
    public string MerchantCode { get; set; } = string.Empty;
    public DateTime CreatedDate { get; set; }
    public bool IsActive { get; set; }
    public string CreatedBy { get; set; } = string.Empty;
}
