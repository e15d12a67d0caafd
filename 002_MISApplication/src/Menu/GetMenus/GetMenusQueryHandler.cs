/*
 * Builds the menu tree for the signed-in user. The user's identity id and roles come from the user
 * context. Their menus are fetched by role ids and user id, then passed through MenuBuilder. A
 * missing identity id, or one that is not a Guid, returns the prepared "User does not exist"
 * failure. An empty menu list returns that same failure object with its message changed to "Menus
 * not available". Exceptions become failures carrying the exception's message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Application.Menu.GetMenus;

internal sealed class GetMenusQueryHandler : IQueryHandler<GetMenusQuery, IEnumerable<MenuResponse>>
{
    private readonly IMenuRepository _menuRepository;
    private readonly IUserContext _userContext;

    public GetMenusQueryHandler(
        IMenuRepository menuRepository,
        IUserContext userContext
        )
    {
        _menuRepository = menuRepository;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<MenuResponse>>> Handle(GetMenusQuery request, CancellationToken cancellationToken)
    {
        var errorCode = "Menu.GetMenus";
        Result<IEnumerable<MenuResponse>> result = new Result<IEnumerable<MenuResponse>>(
            null,
            false,
            new Error(
                errorCode,
                "User does not exist"));
        result.SetMessage("User does not exist");


        try
        {
            string? identityId = _userContext.IdentityId;
            // Roles are read before the identity checks, so an exception thrown here goes to the
            // catch block, not to the "User does not exist" result.
            IEnumerable<RoleId> userRoles = _userContext.GetUserRoles();

            if (identityId == null)
                return result;

            // The identity id must parse as a Guid; for example, a value such as "abc" returns the
            // same failure as a missing id.
            if (!Guid.TryParse(identityId, out var parsedIdentityId))
                return result;
            IEnumerable<Domain.Menu.Menu> menus = await _menuRepository.GetMenusByRoleIdsAndUserIdAsync(userRoles, new UserId(parsedIdentityId));

            // An empty sequence never reaches MenuBuilder; the caller gets a failure, not an empty
            // success.
            if (menus.Any())
            {
                var menuHierarchies = MenuBuilder.BuildMenuHierarchy(menus);
                Result<IEnumerable<MenuResponse>> result1 = Result.Success(menuHierarchies);
                result1.SetMessage(result1.IsSuccess ? "User menus were retrived successfully" : result1.Error.Name);
                return result1;
            }
            else
            {
                // Only the message is replaced; the failure status and Error set at the top stay
                // as they were.
                result.SetMessage("Menus not available");
                return result;
            }
        }
        catch (Exception ex)
        {
            Result<IEnumerable<MenuResponse>> result1 = new Result<IEnumerable<MenuResponse>>(
                    null,
                    false,
                    new Error(
                        errorCode,
                        ex.Message));
            result1.SetMessage(ex.Message);
            return result1;
        }
    }
}
