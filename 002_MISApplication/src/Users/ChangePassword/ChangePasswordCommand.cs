using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Users.ChangePassword;

/// <summary>
/// userIdentity is the caller's Identity id, taken from the signed-in user rather than the request.
/// </summary>
public sealed record ChangePasswordCommand(
    string userIdentity,
    string CurrentPassword,
    string NewPassword,
    string ConfirmNewPassword) : ICommand<bool>;
