/*
 * Deletes a merchant by id. The handler loads the merchant, deletes it by the loaded entity's own
 * id, and commits through the unit of work. A merchant that is not found yields value false with
 * the same second constructor flag, true, that the success path uses. Callers must therefore read
 * the bool value to tell "not found" from "deleted". An exception yields false and false, with the
 * exception's message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;

namespace MIS.Application.Merchant.DeleteMerchant;

internal sealed class DeleteMerchantCommandHandler(IMerchantRepository merchantRepository, IUnitOfWork unitOfWork)
    : ICommandHandler<DeleteMerchantCommand, bool>
{
    private readonly IMerchantRepository _merchantRepository = merchantRepository;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(DeleteMerchantCommand request, CancellationToken cancellationToken)
    {
        const string errorCode = "Merchant.Delete";

        var results= new Result<bool>(false, false, new Error(errorCode, "Merchant could not be deleted"));
        results.SetMessage("Merchant could not be deleted");
        try
        {
            // Attempt to retrieve the merchant
            var merchant = await _merchantRepository.GetByIdAsync(request.Id, cancellationToken);
            if (merchant is null)
            {
                // Not found is reported with value false, but with the flag set to true and an
                // error attached.
                var emptyMerchant = new Result<bool>(false, true, new Error(errorCode, "Merchant not found"));
                emptyMerchant.SetMessage("Merchant not found");
                return emptyMerchant;
            }

            // Perform the deletion
            await _merchantRepository.DeleteAsync(merchant.Id.Value, cancellationToken);
            await _unitOfWork.SaveChangesAsync(cancellationToken);
            // Success carries value true and an error whose code and name are both empty strings.
            var success = new Result<bool>(true, true, new Error("",""));
            success.SetMessage("Merchant was deleted successfully");

            // Return success response
            return success;
        }
        catch (Exception ex)
        {
            // Any exception from the lookup, the delete or the save becomes value false, with the
            // exception's text as both the error and the message.
            var failure = new Result<bool>(false, false, new Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
    }
}
