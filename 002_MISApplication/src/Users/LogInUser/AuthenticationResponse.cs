/*
 * Holds a token-based authentication result: token type, access and refresh tokens, lifetime, the
 * user, and the user's menu permissions.
 */
using MIS.Application.MenuPermission;
using System.Collections.Generic;

namespace MIS.Application.Users.LogInUser;
public class AuthenticationResponse
{
    public string? token_type { get; set; }
    public string? access_token { get; set; }
    public int expires_in { get; set; }
    public string? refresh_token { get; set; }
    public UserResponse? user { get; set; }
    public List<MenuPermissionResponse>? MenuPermissions { get; set; }
}
