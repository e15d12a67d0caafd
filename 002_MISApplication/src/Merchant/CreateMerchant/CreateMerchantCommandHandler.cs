/*
 * Creates a merchant from a create command and returns its response. The handler wraps the code
 * and the name in their value types, passes the remaining fields through as they are, adds the
 * entity and saves through the unit of work. It then builds a MerchantResponse from that entity.
 * Any exception, including one thrown while building the entity, becomes a failure Result with the
 * code "Merchant.Create" and the exception's message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;

namespace MIS.Application.Merchant.CreateMerchant
{
    internal sealed class CreateMerchantCommandHandler(
    IMerchantRepository merchantRepository,
    IUnitOfWork unitOfWork)
    : ICommandHandler<CreateMerchantCommand, MerchantResponse>
    {
        private readonly IMerchantRepository _merchantRepository = merchantRepository;
        private readonly IUnitOfWork _unitOfWork = unitOfWork;

        public async Task<Result<MerchantResponse>> Handle(
        CreateMerchantCommand request,
        CancellationToken cancellationToken)
        {
            try
            {
                // Create the Merchant entity
                var merchant = new Domain.Merchant.Merchant(
                    new MerchantCode(request.Code),              // Wrapped MerchantCode
                    new MerchantName(request.Name),              // Wrapped MerchantName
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

                // The cancellation token is forwarded to both the add and the save.
                await _merchantRepository.AddAsync(merchant, cancellationToken);

                // If the save throws, control jumps to the catch, and no response is built for an
                // unsaved merchant.
                await _unitOfWork.SaveChangesAsync(cancellationToken);

                // Build and return the response
                var response = new MerchantResponse(merchant) ;

                // The response is created from the same entity instance that was added and saved.
                return Result.Success(response);
            }
            catch (Exception ex)
            {
                // Unlike the menu handlers, this failure sets no separate message and carries only
                // the error.
                return Result.Failure<MerchantResponse>(new Error("Merchant.Create", ex.Message));
            }
        }
    }
}
