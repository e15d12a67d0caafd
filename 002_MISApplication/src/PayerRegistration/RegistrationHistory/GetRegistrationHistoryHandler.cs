/*
 * Answers a registration-history query by asking the payer service for the history between the
 * query's start and end dates, limited to the current user's location codes, and wraps the data in
 * a Result. Any exception from the user context or the service is caught and returned as a failed
 * Result rather than thrown.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions; 

namespace MIS.Application.PayerRegistration.RegistrationHistory
{
    public class GetRegistrationHistoryHandler : IQueryHandler<GetRegistrationHistoryQuery, RegistrationHistoryDTO>
    {
        private readonly IPayerService _payerService;
        private readonly IUserContext _userContext;
        public GetRegistrationHistoryHandler(IPayerService payerService,
                                 IUserContext userContext)
        {
            _payerService = payerService;
            _userContext = userContext;
        }

        public async Task<Result<RegistrationHistoryDTO>> Handle(GetRegistrationHistoryQuery request, CancellationToken cancellationToken)
        {
            try
            {
                // Location codes are read on every call, so the same query can return different
                // data for different users.
                return new Result<RegistrationHistoryDTO>(await _payerService.GetRegistrationHistoryAsync(request.StartDate, request.EndDate,
                    _userContext.UserLocationCodes()), true, new Error("", ""));
            }
            catch (Exception ex)
            {
                // A failed result carries no data; the service's exception message becomes the
                // error text under a fixed error code.
                return new Result<RegistrationHistoryDTO>(null!, false, new Error("RegistrationHistory.Error", ex.Message));
            }

        }
    }
}
