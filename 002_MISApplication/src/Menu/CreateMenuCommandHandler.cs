/*
 * Creates a menu from a create command, stores it, and reads it back to build the response. The
 * handler builds the Menu entity from the command's ids, name, visibility and level, then applies
 * each optional setting only when the command supplies it. It adds the entity through the
 * repository and commits through the unit of work. It then reloads the menu by its id and copies
 * it into a MenuResponse. Every outcome, including an exception, comes back as a Result with a
 * message rather than being thrown.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Menu.GetMenuById;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.Menu;

internal sealed class CreateMenuCommandHandler(IMenuRepository menuRepository,
IUserContext userContext,
IUnitOfWork unitOfWork) : ICommandHandler<CreateMenuCommand, MenuResponse>
{
    private readonly IMenuRepository _menuRepository = menuRepository;
    private readonly IUserContext _userContext = userContext;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<MenuResponse>> Handle(CreateMenuCommand command, CancellationToken cancellationToken)
    {
        // One error code is shared by every failure result below, so callers can tell which
        // operation failed.
        const string errorCode = "Menu.CreateMenu";

        // This starts as a failure result, and each return path below replaces it with its own
        // result before returning.
        var result = new Result<MenuResponse>(null, false, new Error(errorCode, "Menus not available"));
        result.SetMessage("Menu could not be created");

        try
        {
            // The order starts at zero, and the remaining optional settings are applied afterward
            // through setters rather than through the constructor.
            var menu = new Domain.Menu.Menu(
                command.MenuClientID, command.ParentMenuClientID,
                new MenuOrder(0), new MenuName(command.MenuName), new IsVisible(command.IsVisible), false, command.Level);

            menu.UpdateDetails(
                command.MenuName,
                command.MenuClientID,
                command.ParentMenuClientID, command.MenuName, command.MenuName,
                new Url(command.Url)
            );

            // A ParentId that is null, zero or negative leaves the menu without a parent; for
            // example, ParentId 0 skips this block.
            if (command.ParentId is not null && command.ParentId > 0)
            {
                menu.SetParent(new MenuId(command.ParentId.Value));
            }

            if (command.StartDate is not null)
            {
                menu.SetStartDate(command.StartDate);
            }

            if (command.EndDate is not null)
            {
                menu.SetEndDate(command.EndDate);
            }

            if (command.RefreshInterval is not null)
            {
                menu.SetRefreshInterval(command.RefreshInterval);
            }

            // Null, empty or whitespace-only head text is skipped, so it never overwrites the
            // entity's value.
            if (!string.IsNullOrWhiteSpace(command.PageHeadText))
            {
                menu.SetPageHeadText(command.PageHeadText);
            }

            if (command.IsSecure is not null)
            {
                menu.SetIsSecure(command.IsSecure.Value);
            }

            if (command.PermanentRedirect is not null)
            {
                menu.SetPermanentRedirect(command.PermanentRedirect.Value);
            }

            if (command.DisableLink is not null)
            {
                menu.SetDisableLink(command.DisableLink);
            }

            if (command.IsVisible is not null)
            {
                menu.SetIsVisible(new IsVisible(command.IsVisible.Value));
            }

            if (command.ParentId is not null && command.ParentId > 0)
            {
                menu.SetParent(new MenuId(command.ParentId.Value));
            }

            // The entity is added first and committed by SaveChangesAsync, and only after that is
            // its id read below.
            await _menuRepository.AddAsync(menu);

            await _unitOfWork.SaveChangesAsync();

            var menuid = menu.Id.Value;

            // An id of zero or less is treated as a menu that could not be confirmed, and a
            // failure result is returned.
            if (menuid > 0)
            {
                // The response is built from the menu as reloaded from the repository, not from
                // the instance created above.
                menu = await _menuRepository.GetByIdAsync(new MenuId(menuid));

                if (menu is not null)
                {
                    var cmr = new MenuResponse();

                    // MenuId and Level are assigned explicitly after the copy, so they hold the
                    // saved id and the entity's level whatever the copy sets.
                    ObjectExtensions.CopyFrom(cmr, menu);

                    cmr.MenuId = menuid;

                    cmr.Level = menu.Level;

                    result = Result.Success(cmr);
                    result.SetMessage(result.IsSuccess ? "Menu was created successfully" : result.Error.Name);
                    return result;
                }
                else
                {
                    // The save has already happened here, so this failure can be returned for a
                    // record that does exist.
                    result = Result.Failure<MenuResponse>(new Error(errorCode, "Menu not available"));
                    result.SetMessage("Menu was created but could not be retrived this moment");
                    return result;
                }

            }
            else
            {
                result = Result.Failure<MenuResponse>(new Error(errorCode, "Menu not available"));
                result.SetMessage("Menu was created but could not be retrived this moment");
                return result;
            }


        }

        catch (Exception ex)
        {

            // The exception's text becomes both the error name and the user-facing message.
            result = Result.Failure<MenuResponse>(new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
