/*
 * Requests deletion of one menu by its integer id and yields a DeleteResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Menu.DeleteMenu;

namespace MIS.Application.Menu.GetMenuById;
public sealed record DeleteMenuCommand(int MenuId) : ICommand<DeleteResponse>;
