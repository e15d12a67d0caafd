/*
 * Names one user by string id and answers with a UserResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Users.GetUserById;

public sealed record GetUserByIdQuery(string UserId) : IQuery<UserResponse>;
