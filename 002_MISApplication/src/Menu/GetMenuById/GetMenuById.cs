/*
 * Queries a single menu by its integer id and yields a MenuResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Menu.GetMenuById;
public sealed record GetMenuById(int MenuId) : IQuery<MenuResponse>;
