/*
 * Answers the parameterless revenue-office query by awaiting the injected mapping service and
 * wrapping the returned sequence in a Result. Handle keeps no state between calls. Each outcome is
 * built as a new Result and then given a readable message through SetMessage.
 */
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetAllRevenueOfficesQuery
{
    internal class GetAllRevenueOfficesQueryHandler : IQueryHandler<GetAllRevenueOfficesQuery, IEnumerable<RevenueOfficeDto>>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyLocationMappingService;

        public GetAllRevenueOfficesQueryHandler(IUserAgencyLocationMappingService userAgencyLocationMappingService)
        {
            _userAgencyLocationMappingService = userAgencyLocationMappingService;
        }

        public async Task<Result<IEnumerable<RevenueOfficeDto>>> Handle(GetAllRevenueOfficesQuery query, CancellationToken cancellationToken)
        {
            Result<IEnumerable<RevenueOfficeDto>> result = new Result<IEnumerable<RevenueOfficeDto>>(null, false, new Error("UserAgencyLocationMapping.GetAllRevenueOffices", "Unable to retrieve revenue offices"));
            try
            {
                // The service's sequence is passed through unchanged and flagged successful,
                // paired with an Error whose code and message are both empty.
                result = new Result<IEnumerable<RevenueOfficeDto>>(await _userAgencyLocationMappingService.GetAllRevenueOfficesAsync(cancellationToken), true, new Error("", ""));
                result.SetMessage("Revenue offices retrieved successfully");
            }
            catch (Exception ex)
            {
                // Any exception from the service call, including cancellation through the token,
                // becomes a failed result instead of propagating. Both its Error and its message
                // carry the exception text.
                result = new Result<IEnumerable<RevenueOfficeDto>>(null, false, new Error("UserAgencyLocationMapping.GetAllRevenueOffices", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
