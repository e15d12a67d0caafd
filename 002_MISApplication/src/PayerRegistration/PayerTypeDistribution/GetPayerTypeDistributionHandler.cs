/*
 * Answers the payer-type-distribution query: the date range and the user's location codes go to
 * the payer service, and its DTO comes back inside a successful Result carrying an empty error.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.PayerTypeDistribution;
public class GetPayerTypeDistributionHandler : IQueryHandler<GetPayerTypeDistributionQuery, PayerTypeDistributionDTO>
{
    private readonly IPayerService _payerService;
    private readonly IUserContext _userContext;

    public GetPayerTypeDistributionHandler(IPayerService payerService, IUserContext userContext)
    {
        _payerService = payerService;
        _userContext = userContext; 
    }

    public async Task<Result<PayerTypeDistributionDTO>> Handle(GetPayerTypeDistributionQuery request, CancellationToken cancellationToken)
    {
        try
        {
            var data = await _payerService.GetPayerTypeDistributionAsync(request.StartDate, request.EndDate, _userContext.UserLocationCodes());
            return new Result<PayerTypeDistributionDTO>(data, true,new Error("",""));
        }
        catch (Exception ex)
        {
            // Catching here means service exceptions never reach the caller; they come back as a
            // failed Result with null data and the exception message.
            return new Result<PayerTypeDistributionDTO>(null,false,new Error("PayerTypeDistribution.Error", ex.Message));
        }       
    }
}
