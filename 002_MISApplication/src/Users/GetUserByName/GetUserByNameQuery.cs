using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Users.GetUserByName;

/// <summary>
/// The user name is the e-mail address.
/// </summary>
public sealed record GetUserByNameQuery(string Email) : IQuery<UserResponse>;
