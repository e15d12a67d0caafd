/*
 * Handles a lookup of one merchant by id: it loads the entity from the repository, maps it into a
 * MerchantResponse and wraps it in a Result. A missing merchant and any thrown exception both come
 * back as failed Results with code Merchant.GetById, so callers check the Result rather than
 * catching exceptions.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;

namespace MIS.Application.Merchant.GetMerchantById;

public class GetMerchantByIdQueryHandler : IQueryHandler<GetMerchantByIdQuery, MerchantResponse>
{
    private readonly IMerchantRepository _merchantRepository;

    public GetMerchantByIdQueryHandler(IMerchantRepository merchantRepository)
    {
        _merchantRepository = merchantRepository;
    }

    public async Task<Result<MerchantResponse>> Handle(
        GetMerchantByIdQuery request,
        CancellationToken cancellationToken)
    {
        string errorCode = "Merchant.GetById";        
        var response = new Result<MerchantResponse>(null!, false, new Error(errorCode, "Merchant could not be retrieved"));
        response.SetMessage("Merchant could not be retrieved");

        try
        {
            var user = await _merchantRepository.GetByIdAsync(request.Id, cancellationToken);
            // A missing merchant counts as a failure with the message "Merchant not found" and no
            // value.
            if (user is null)
            {
                var errorResponse = new Result<MerchantResponse>(null!,false, new Error(errorCode, "Merchant not found"));
                errorResponse.SetMessage("Merchant not found");
                return errorResponse;
            }
            // The true flag marks success; the Error built from two empty strings stands for "no
            // error".
            response = new Result<MerchantResponse>(new MerchantResponse(user), true, new Error("", ""));
            response.SetMessage("Merchant retrieved successfully");
            return response;
        }
        catch (Exception ex)
        {
            // Any exception from the repository or the mapping becomes a failed Result whose error
            // name and message are both the exception text.
            var errorResponse = new Result<MerchantResponse>(null!, false, new Error(errorCode, ex.Message));
            errorResponse.SetMessage(ex.Message);
            return errorResponse;
        }
    }
}
