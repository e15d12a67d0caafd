/*
 * Answers a summary query by asking the payer service for a summary between the query's start and
 * end dates, limited to the current user's location codes. The outcome is wrapped in a Result.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions; 

namespace MIS.Application.PayerRegistration.Summary
{
    public class GetSummaryHandler : IQueryHandler<GetSummaryQuery, SummaryDTO>
    {
        private readonly IPayerService _payerService;
        private readonly IUserContext _userContext;
        public GetSummaryHandler(IPayerService payerService,
                                 IUserContext userContext)
        {
            _payerService = payerService;
            _userContext = userContext;
        }

        public async Task<Result<SummaryDTO>> Handle(GetSummaryQuery request, CancellationToken cancellationToken)
        {
            try
            {
                // Exceptions from reading the user's location codes or from the service both fall
                // through to the catch below.
                return new Result<SummaryDTO>(await _payerService.GetSummaryAsync(request.StartDate, request.EndDate,
                    _userContext.UserLocationCodes()), true, new Error("", ""));
            }
            catch (Exception ex)
            {
                // No summary is returned on failure, only the exception message under a fixed
                // error code.
                return new Result<SummaryDTO>(null!, false, new Error("Summary.Error", ex.Message));
            }

        }
    }
}
