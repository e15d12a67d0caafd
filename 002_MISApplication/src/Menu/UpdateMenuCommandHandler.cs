/*
 * Updates an existing menu from an update command and returns the reloaded menu. The menu is
 * loaded by id, and command values are copied onto it with CopyFrom and UpdateDetails. Then each
 * optional field that the command supplies is applied through its own setter. The repository
 * update and the unit-of-work save follow, and after that the menu is read again to build the
 * response. A menu that is not found, a MenuId of zero or below, a failed reload, and any
 * exception all produce failures with the error code "Menu.UpdateMenu".
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.Menu;

internal sealed class UpdateMenuCommandHandler : ICommandHandler<GetMenuById.UpdateMenuCommand, MenuResponse>
{
    private readonly IMenuRepository _menuRepository;
    private readonly IUserContext _userContext;
    private readonly IUnitOfWork _unitOfWork;

    public UpdateMenuCommandHandler(
        IMenuRepository menuRepository,
        IUserContext userContext,
        IUnitOfWork unitOfWork)
    {
        _menuRepository = menuRepository;
        _userContext = userContext;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<MenuResponse>> Handle(GetMenuById.UpdateMenuCommand command, CancellationToken cancellationToken)
    {
        var errorCode = "Menu.UpdateMenu";
        // Default failure, returned when no menu has the given id and also after a save when
        // MenuId is zero or negative.
        Result<MenuResponse> result = Result.Failure<MenuResponse>(new Error(errorCode, "Menu not available"));
        result.SetMessage("Menu could not be updated");
        try
        {
            var menu = await _menuRepository.GetByIdAsync(new MenuId(command.MenuId));
            if (menu != null)
            {
                // CopyFrom runs first, so the explicit setters below, which run after it, decide
                // the final value of every field they touch.
                menu.CopyFrom(command);
                // MenuName is passed for three of the parameters, and the Url value object is
                // built from command.Url at this point.
                menu.UpdateDetails(command.MenuName,
                                    command.MenuClientID,
                                    command.ParentMenuClientID,
                                    command.MenuName,
                                    command.MenuName,
                                    new Url(command.Url));
                // A ParentId that is null, zero or negative skips SetParent, leaving the parent as
                // the earlier copy steps set it.
                if (command.ParentId is not null && command.ParentId > 0)
                    menu.SetParent(new MenuId(command.ParentId.Value));
                // Each optional field below is applied only when the command supplies it; a null
                // leaves the value already on the entity.
                if (command.StartDate.HasValue)
                    menu.SetStartDate(command.StartDate);
                if (command.EndDate.HasValue)
                    menu.SetEndDate(command.EndDate);
                if (command.RefreshInterval is not null)
                    menu.SetRefreshInterval(command.RefreshInterval);
                // Empty or whitespace-only page head text is ignored rather than written.
                if (!string.IsNullOrWhiteSpace(command.PageHeadText))
                    menu.SetPageHeadText(command.PageHeadText);
                if (command.IsSecure != null)
                    menu.SetIsSecure(command.IsSecure.Value
                        );
                if (command.PermanentRedirect != null)
                    menu.SetPermanentRedirect(command.PermanentRedirect.Value);
                if (command.DisableLink != null)
                    menu.SetDisableLink(command.DisableLink);
                if (command.IsVisible != null)
                    menu.SetIsVisible(new IsVisible(command.IsVisible.Value));
                if (command.Level != null)
                    menu.SetLevel(command.Level.Value);
                if (command.Url != null)
                    menu.SetUrl(command.Url);
                if (command.IconClass != null)
                    menu.SetIconClass(command.IconClass);
                if (command.Description != null)
                    menu.SetDescription(command.Description);

                // The entity is handed to the repository before the unit of work saves it, with
                // the request's cancellation token passed only to the save.
                await _menuRepository.UpdateAsync(menu);
                await _unitOfWork.SaveChangesAsync(cancellationToken);

                // The id is captured because the menu variable is reassigned by the reload below.
                var menuid = menu.Id.Value;
                // With MenuId zero or below, the save has already happened but the default failure
                // is returned.
                if (command.MenuId > 0)
                {
                    // Reading the menu again builds the response from the entity as the repository
                    // returns it after the save.
                    menu = await _menuRepository.GetByIdAsync(new MenuId(menuid));
                    if (menu != null)
                    {
                        var menuResult = new MenuResponse();
                        menuResult.CopyFrom(menu);
                        // MenuId and Level are set explicitly after CopyFrom so that they match
                        // the reloaded entity.
                        menuResult.MenuId = menuid;
                        menuResult.Level = menu.Level;

                        Result<MenuResponse> result1 = Result.Success(menuResult);
                        result1.SetMessage(result1.IsSuccess ? "Menu was updated successfully" : result1.Error.Name);
                        return result1;
                    }
                    else
                    {
                        // The update was saved, but the reload found nothing, so a failure is
                        // reported with its own message.
                        result = Result.Failure<MenuResponse>(new Error(errorCode, "Menu not available"));
                        result.SetMessage("Menu was updated but could not be retrieved this moment");
                        return result;
                    }
                }
                return result;
            }
            return result;
        }
        catch (Exception ex)
        {
            // An exception during the reload lands here after the save has already gone through;
            // the result message is the exception's, while the error text stays "Menu not
            // available".
            Result<MenuResponse> result1 = Result.Failure<MenuResponse>(new Error(errorCode, "Menu not available"));
            result1.SetMessage(ex.Message);
            return result1;
        }
    }
}
