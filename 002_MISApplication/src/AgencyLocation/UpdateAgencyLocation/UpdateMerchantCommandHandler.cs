/*
 * Updates an existing merchant from the command. It loads the merchant by id, applies the
 * request's fields through the entity's Update method, commits through the unit of work and
 * returns the merchant as a response. A missing merchant gives a failed result with a null value
 * and a not-found message. This differs from the not-found cases of the agency-location handlers,
 * which keep the success flag true. Exceptions from loading, updating or saving become a failed
 * result with the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Merchant;
using MIS.Application.Merchant.UpdateMerchant;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;

namespace MIS.Application.AgencyLocation.UpdateAgencyLocation;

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

    public async Task<Result<MerchantResponse>> Handle(
        UpdateMerchantCommand request,
        CancellationToken cancellationToken)
    {
        string errorCode = "Merchant.Update";

        try
        {
            var merchant = await _merchantRepository.GetByIdAsync(request.Id, cancellationToken);
            if (merchant is null)
            {
                var msg = new Result<MerchantResponse>(null, false, new Domain.Abstractions.Error(errorCode, "Merchant not found"));
                msg.SetMessage("Merchant not found");
                return msg;
            }

            // Every field of the request is passed on each call; how empty or null values are
            // treated is decided inside Update.
            merchant.Update(
                name: request.Name,
                uRL: request.URL,
                footer: request.Footer,
                site: request.Site,
                email: request.Email,
                phone: request.Phone,
                phone2: request.Phone2,
                address: request.Address,
                logo: request.Logo,
                logoImg: request.LogoImg);


            // Only SaveChangesAsync follows Update; no repository call is made between loading and
            // saving.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            var success = new Result<MerchantResponse>(new MerchantResponse( merchant), true, new Domain.Abstractions.Error(string.Empty, string.Empty));
            success.SetMessage("Merchant updated successfully");
            return success;
        }
        catch (Exception ex)
        {
            var failure = new Result<MerchantResponse>(null, false, new Domain.Abstractions.Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
    }
}
