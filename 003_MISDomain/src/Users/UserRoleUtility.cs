namespace MIS.Domain.Users;

/// <summary>
/// Role names kept from callers: "Super User" is an internal role, and a super user is shown with
/// the Super Admin and Registered Users roles it implies instead.
/// </summary>
public static class UserRoleUtility
{
    public static readonly string[] ExcludedRoles = ["Super User"];
}
