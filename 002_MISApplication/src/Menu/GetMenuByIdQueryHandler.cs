/*
 * Fetches a single menu by its numeric id, which is first wrapped in a MenuId, and returns it as a
 * flat MenuResponse. A failure Result saying "Menus not available" is prepared up front and
 * returned when the repository yields null. A found menu is copied into a fresh response and
 * wrapped with Result.Success. Exceptions become failures that carry the exception's message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.Menu;

internal sealed class GetMenuByIdQueryHandler : IQueryHandler<GetMenuById.GetMenuById, MenuResponse>
{
    private readonly IMenuRepository _menuRepository;
    private readonly IUserContext _userContext;

    public GetMenuByIdQueryHandler(
        IMenuRepository menuRepository,
        IUserContext userContext)
    {
        _menuRepository = menuRepository;
        _userContext = userContext;
    }

    public async Task<Result<MenuResponse>> Handle(GetMenuById.GetMenuById command, CancellationToken cancellationToken)
    {
        var errorCode = "Menu.GetMenuById";
        Result<MenuResponse> result = new Result<MenuResponse>(
            null,
            false,
            new Error(errorCode, "Menus not available"));
        result.SetMessage("Menus not available");

        try
        {
            // The raw integer from the query is wrapped in MenuId because the repository looks
            // menus up by that type.
            var menu = await _menuRepository.GetByIdAsync(new MenuId(command.MenuId));

            if (menu != null)
            {
                var response = new MenuResponse();
                response.CopyFrom(menu);
                Result<MenuResponse> result1 = Result.Success(response);
                result1.SetMessage(result1.IsSuccess ? "Mneu was retrived successfully" : result1.Error.Name);
                return result1;
            }
            // Reached only when no menu has that id.
            return result;
        }
        catch (Exception ex)
        {
            Result<MenuResponse> result1 = new Result<MenuResponse>(
              null,
              false,
              new Error(errorCode, ex.Message));
            result1.SetMessage(ex.Message);
            return result1;
        }
    }
}
