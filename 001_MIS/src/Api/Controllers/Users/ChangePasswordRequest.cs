/*
 * Immutable positional record carrying the current password, a new password and its confirmation.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record ChangePasswordRequest(
        string CurrentPassword,
        string NewPassword,
        string ConfirmNewPassword
    );
}
