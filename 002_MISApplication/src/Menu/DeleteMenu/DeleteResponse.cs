/*
 * Declares an empty, sealed result record that carries no values.
 */
namespace MIS.Application.Menu.DeleteMenu;

public sealed record DeleteResponse();
