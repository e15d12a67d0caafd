/*
 * Query keyed by a string user ID, typed to return a sequence of MenuPermissionResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.MenuPermission.GetMenuPermissionsByUserId;

public sealed record GetMenuPermissionsByUserIdQuery(
    string UserID
) : IQuery<IEnumerable<MenuPermissionResponse>>;
