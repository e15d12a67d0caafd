using MIS.Domain.Users;

namespace MIS.Infrastructure.Authentication.Models;

/// <summary>
/// The identity-store view of a domain user: the e-mail address is the user name.
/// </summary>
public sealed record UserRepresentationModel(string UserName, string Email, bool EmailConfirmed)
{
    public static UserRepresentationModel FromUser(User user) =>
        new(user.Email.Value, user.Email.Value, user.EmailConfirmed);
}
