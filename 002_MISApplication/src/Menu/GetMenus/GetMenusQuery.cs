/*
 * Declares a parameterless query whose handler answers with the current user's menu tree.
 */
using MIS.Application.Users.LogInUser;
using System.Collections.Generic;

namespace MIS.Application.Menu.GetMenus;

using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

public sealed record GetMenusQuery() : IQuery<IEnumerable<MenuResponse>>;
