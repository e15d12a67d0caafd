/*
 * Declares a parameterless query whose handler answers with a sequence of menu responses.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using System.Collections.Generic;

namespace MIS.Application.Menu.GetAllMenus;

using MIS.Domain.Abstractions;

public sealed record GetAllMenusQuery() : IQuery<IEnumerable<MenuResponse>>;
