/*
 * Takes no parameters and answers with a list of UserResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Users.GetAllUsers;

public sealed record GetAllUsersQuery() : IQuery<List<UserResponse>>;
