/*
 * Applies an update command to an existing merchant: it loads the merchant by id, passes the new
 * field values to the entity's Update method, commits through the unit of work and returns the
 * saved state as a MerchantResponse. Not-found and exception cases come back as failed Results
 * with code Merchant.Update instead of propagating.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;

namespace MIS.Application.Merchant.UpdateMerchant;

internal sealed class UpdateMerchantCommandHandler : ICommandHandler<UpdateMerchantCommand, MerchantResponse>
{
    private readonly IMerchantRepository _merchantRepository;
    private readonly IUnitOfWork _unitOfWork;

    public UpdateMerchantCommandHandler(
        IMerchantRepository merchantRepository,
        IUnitOfWork unitOfWork)
    {
        _merchantRepository = merchantRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<MerchantResponse>> Handle(UpdateMerchantCommand request, CancellationToken cancellationToken)
    {
        string errorCode = "Merchant.Update";
        var response = new Result<MerchantResponse>(null!, false, new Error(errorCode, "Merchant could not be updated"));
        response.SetMessage("Merchant update failed");
        try
        {
            var merchant = await _merchantRepository.GetByIdAsync(request.Id, cancellationToken);
            if (merchant is null)
            {
                var errorResponse = new Result<MerchantResponse>(null!, false, new Error(errorCode, "Merchant not found"));
                errorResponse.SetMessage("Merchant not found");
                return errorResponse;
            }

            // Id and Code are not passed, so an update leaves the merchant's Code as it was; the
            // ten other fields go to Update in this order.
            merchant.Update(
                request.Name,
                request.URL,
                request.Footer,
                request.Site,
                request.Email,
                request.Phone,
                request.Phone2,
                request.Address,
                request.Logo,
                request.LogoImg
            );

            // The save goes through the unit of work, not the repository; if it throws, the catch
            // below returns a failure and no response is built from the in-memory changes.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // The response is built from the entity after saving, so it reflects the values just
            // written.
            response = new Result<MerchantResponse>(new MerchantResponse(merchant), true, new Error("", ""));
            response.SetMessage("Merchant updated successfully");
            return response;
        }
        catch (Exception ex)
        {
            // The exception text becomes both the error name and the message.
            var errorResponse = new Result<MerchantResponse>(null!, false, new Error(errorCode, ex.Message));
            errorResponse.SetMessage(ex.Message);
            return errorResponse;
        }
    }
}
