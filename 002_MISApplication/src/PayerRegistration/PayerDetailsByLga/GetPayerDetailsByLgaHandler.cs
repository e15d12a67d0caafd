/*
 * Answers the payer-details-by-Lga query by asking the payer service for details in the requested
 * LgaId and date range, limited to the caller's location codes, and wraps the outcome in a Result.
 * Failures from the service are caught and returned as an unsuccessful Result instead of being
 * thrown.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions;
using System.Collections.Generic;


namespace MIS.Application.PayerRegistration.PayerDetailsByLga;
public class GetPayerDetailsByLgaHandler : IQueryHandler<GetPayerDetailsByLgaQuery, IEnumerable<PayerDetailDTO>>
{
    private readonly IPayerService _payerService;
    private readonly IUserContext _userContext;

    public GetPayerDetailsByLgaHandler(IPayerService payerService, IUserContext userContext)
    {
        _payerService = payerService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<PayerDetailDTO>>> Handle(GetPayerDetailsByLgaQuery request, CancellationToken cancellationToken)
    {
        try
        {
            // The location codes come from the current user context, so the same query can return
            // different data for different callers.
            var data = await _payerService.GetPayerDetailsByLgaAsync(request.LgaId, request.StartDate, request.EndDate, _userContext.UserLocationCodes());
            return new Result<IEnumerable<PayerDetailDTO>>(data, true, new Error("",""));
        }
        catch (Exception ex)
        {
            return new Result<IEnumerable<PayerDetailDTO>>(null, false, new Error("PayerDetailsByLga.Error", ex.Message));
        }
       
    }
}
