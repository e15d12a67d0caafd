/*
 * Deletes a menu by id after first confirming that it exists, and commits the removal through the
 * unit of work. A missing menu and any exception both come back as failure Results with a message
 * rather than being thrown, and a successful delete returns a success Result with no payload.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Menu.DeleteMenu;
using MIS.Application.Menu.GetMenuById;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.Menu
{
    internal sealed class DeleteMenuCommandHandler(IMenuRepository menuRepository,
    IUserContext userContext,
    IUnitOfWork unitOfWork) : ICommandHandler<DeleteMenuCommand, DeleteResponse>
    {
        private readonly IMenuRepository _menuRepository = menuRepository;
        private readonly IUserContext _userContext = userContext;
        private readonly IUnitOfWork _unitOfWork = unitOfWork;

        public async Task<Result<DeleteResponse>> Handle(DeleteMenuCommand command, CancellationToken cancellationToken)
        {
            const string errorCode = "Menu.DeleteMenu";

            // This failure result is reused on the not-found path, where its message is replaced
            // with a more specific one.
            var resultEmpty = new Result<DeleteResponse>(null, false, new Error(errorCode, "Menus not deleted"));
            resultEmpty.SetMessage("Menu could not be delete");

            try
            {
                // Check if the menu exists
                var menu = await _menuRepository.GetByIdAsync(new MenuId(command.MenuId));
                // The existence check runs first, so an unknown id returns "could not be found"
                // and DeleteAsync is never called for it.
                if (menu is null)
                {
                    resultEmpty.SetMessage("Menu could not be found");
                    return resultEmpty;
                }

                // Delete the menu
                await _menuRepository.DeleteAsync(new MenuId(command.MenuId));

                // The deletion is only persisted by this save; the cancellation token is passed
                // here but not to the repository calls.
                await _unitOfWork.SaveChangesAsync(cancellationToken);

                // The success result carries a null payload, so callers rely on the success flag
                // and the message.
                var successResult = Result.Success<DeleteResponse>(null) ;
                successResult.SetMessage(successResult.IsSuccess ? "Menu was deleted successfully" : successResult.Error.Name);
                return successResult;
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, the delete or the save ends up here, and its
                // message is used as both the error and the message.
                var result = new Result<DeleteResponse>(null, false, new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
                return result;
            }
        }
    }
}
