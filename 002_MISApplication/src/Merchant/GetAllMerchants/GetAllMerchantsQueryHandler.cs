/*
 * Reads every merchant and maps each one to a MerchantResponse. If the repository returns null or
 * an empty sequence, the handler returns a success result holding an empty sequence and the
 * message "No merchants found", so the success path never carries a null list. An exception yields
 * a failure result with a null value and the exception's message.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;

namespace MIS.Application.Merchant.GetAllMerchants;

public class GetAllMerchantsQueryHandler(IMerchantRepository merchantRepository)
    : IQueryHandler<GetAllMerchantsQuery, IEnumerable<MerchantResponse>>
{
    private readonly IMerchantRepository _merchantRepository = merchantRepository;

    public async Task<Result<IEnumerable<MerchantResponse>>> Handle(GetAllMerchantsQuery request,
        CancellationToken cancellationToken)
    {
        const string errorCode = "Merchant.GetAll";
        var merchantResult = new Result<IEnumerable<MerchantResponse>>(null, false, new Error(errorCode, "Merchants could not be retrieved"));
        merchantResult.SetMessage("Merchants could not be retrieved");
        try
        {
            var merchants = await _merchantRepository.GetAllAsync(cancellationToken);

            // The null check runs before Any, so a null result from the repository never reaches
            // the enumeration.
            if (merchants is null || !merchants.Any())
            {
                var response = new Result<IEnumerable<MerchantResponse>>(
                    Enumerable.Empty<MerchantResponse>(),
                    true,
                    new Error("", "")) ;
                response.SetMessage("No merchants found");

                return response;
            }

            // ToList runs the mapping here, inside the try, so an exception raised while mapping
            // is caught below rather than surfacing later in the caller.
            var merchantResponses = merchants.Select(m => new MerchantResponse(m)).ToList();
            // Success results here carry an error whose code and name are both empty strings.
            var merchantresult = new Result<IEnumerable<MerchantResponse>>(merchantResponses, true, new Error("", ""));
            merchantresult.SetMessage("Merchants retrieved successfully");
            return merchantresult;

        }
        catch (Exception ex)
        {
            // The failure carries a null value, and the exception's text serves as both the error
            // name and the message.
            var result = new Result<IEnumerable<MerchantResponse>>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
