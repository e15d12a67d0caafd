/*
 * Loads every menu from the repository, turns the flat list into a parent/child tree through
 * MenuBuilder, and wraps the root menus in a successful Result. Any exception is turned into a
 * failed Result with a null value, the error code "Menu.GetAllMenus" and the exception's message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.Menu;

internal sealed class GetAllMenusQueryHandler : IQueryHandler<GetAllMenus.GetAllMenusQuery, IEnumerable<MenuResponse>>
{
    private readonly IMenuRepository _menuRepository;
    private readonly IUserContext _userContext;

    public GetAllMenusQueryHandler(
        IMenuRepository menuRepository,
        IUserContext userContext
        )
    {
        _menuRepository = menuRepository;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<MenuResponse>>> Handle(GetAllMenus.GetAllMenusQuery request, CancellationToken cancellationToken)
    {
        var errorCode = "Menu.GetAllMenus";
        try
        {
            // The result is built directly as a success, with an Error of two empty strings, so
            // the success message below is the one set.
            Result<IEnumerable<MenuResponse>> result1 =  new Result<IEnumerable<MenuResponse>>(
                MenuBuilder.BuildMenuHierarchy(await _menuRepository.GetAllAsync()),
                    true,
                    new Error("", ""));
            result1.SetMessage(result1.IsSuccess ? "User menus were retrived successfully" : result1.Error.Name);
            return result1;
        }
        catch (Exception ex)
        {
            // Exceptions from the repository call or from building the hierarchy end up here,
            // including duplicate menu ids rejected by ToDictionary.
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
