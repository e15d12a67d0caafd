/*
 * Command naming one menu permission by ID; its declared result is a bool.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.MenuPermission.DeleteMenuPermission;

public sealed record DeleteMenuPermissionCommand(
    int MenuPermissionID
) : ICommand<bool>;
