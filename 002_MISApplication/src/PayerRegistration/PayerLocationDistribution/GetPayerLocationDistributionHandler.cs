/*
 * Answers the payer-location-distribution query by passing its start and end dates plus the
 * current user's location codes to the payer service and wrapping the returned DTO in a Result.
 * Any exception is turned into a failed Result whose error carries the exception message, so
 * callers branch on success rather than catch.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions;


namespace MIS.Application.PayerRegistration.PayerLocationDistribution;
public class GetPayerLocationDistributionHandler : IQueryHandler<GetPayerLocationDistributionQuery, PayerLocationDistributionDTO>
{
    private readonly IPayerService _payerService;
    private readonly IUserContext _userContext;
    public GetPayerLocationDistributionHandler(IPayerService payerService, IUserContext userContext)
    {
        _payerService = payerService;
        _userContext = userContext;
    }

    public async Task<Result<PayerLocationDistributionDTO>> Handle(GetPayerLocationDistributionQuery request, CancellationToken cancellationToken)
    {
        try
        {
            var data = await _payerService.GetPayerLocationDistributionAsync(request.StartDate, request.EndDate, _userContext.UserLocationCodes());
            return new Result<PayerLocationDistributionDTO>(data, true, new Error("",""));
        }
        catch (Exception ex)
        {           
            // Data is null on failure; the code string identifies which query failed.
            return new Result<PayerLocationDistributionDTO>(null,false,new Error("PayerLocationDistribution.Error", ex.Message));
        }
    }
}
