/*
 * Looks up one menu by its client menu id and returns it as a flat MenuResponse with no children
 * filled in. A failure Result with the message "Menus not available" is prepared first and
 * returned unchanged when the repository finds nothing. Only a non-null menu produces a success.
 * Exceptions become a failure carrying the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.Menu;

internal sealed class GetMenuByClientIdQueryHandler : IQueryHandler<GetMenuByClientId.GetMenuByClientId, MenuResponse>
{
    private readonly IMenuRepository _menuRepository;
    private readonly IUserContext _userContext;

    public GetMenuByClientIdQueryHandler(
        IMenuRepository menuRepository,
        IUserContext userContext)
    {
        _menuRepository = menuRepository;
        _userContext = userContext;
    }

    public async Task<Result<MenuResponse>> Handle(GetMenuByClientId.GetMenuByClientId command, CancellationToken cancellationToken)
    {
        var errorCode = "Menu.GetMenuByClientId";
        // Default outcome, returned as-is when no menu matches the client id.
        Result<MenuResponse> result = new Result<MenuResponse>(
            null,
            false,
            new Error(errorCode, "Menus not available"));
        result.SetMessage("Menus not available");

        try
        {
            var menu = await _menuRepository.GetByClientIdAsync(command.ClientMenuId);

            if (menu != null)
            {
                var response = new MenuResponse();
                // CopyFrom from the helpers fills the response from the loaded entity; no
                // hierarchy is built here.
                response.CopyFrom(menu);
                Result<MenuResponse> result1 = Result.Success(response);
                result1.SetMessage(result1.IsSuccess ? "Menu was retrived successfully" : result1.Error.Name);
                return result1;
            }
            return result;
        }
        catch (Exception ex)
        {
            // Any exception from the lookup or the copy is reported with the same error code and
            // the exception message.
            Result<MenuResponse> result1 = new Result<MenuResponse>(
              null,
              false,
              new Error(errorCode, ex.Message));
            result1.SetMessage(ex.Message);
            return result1;
        }
    }
}
