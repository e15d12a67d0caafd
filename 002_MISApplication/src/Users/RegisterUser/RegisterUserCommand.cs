using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Users.RegisterUser;

/// <summary>
/// Registers a user with the role RoleId; the admin flags add the matching admin roles and
/// AutoConfirmMail confirms the e-mail address at once. The result is the new user's id.
/// </summary>
public sealed record RegisterUserCommand(
    string Email,
    string FirstName,
    string LastName,
    string Password,
    string? PhoneNumber,
    string BranchId,
    int RoleId,
    bool AutoConfirmMail,
    bool IsSuperAdmin,
    bool IsMinistryAdmin,
    bool IsBranchAdmin) : ICommand<Guid>;
