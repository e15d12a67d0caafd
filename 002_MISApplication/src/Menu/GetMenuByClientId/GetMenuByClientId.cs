/*
 * Query record carrying a client menu id and expecting a MenuResponse result.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Menu.GetMenuByClientId;
public sealed record GetMenuByClientId(string ClientMenuId) : IQuery<MenuResponse>;
