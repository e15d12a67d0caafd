/*
 * Sealed record wrapping a single integer role identifier; instances compare by value.
 */
namespace MIS.Api.Controllers.Roles
{
    public sealed record GetRoleRequest(int RoleId);
}
