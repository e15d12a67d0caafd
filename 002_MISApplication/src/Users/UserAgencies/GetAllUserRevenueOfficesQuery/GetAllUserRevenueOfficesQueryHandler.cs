/*
 * Handles the parameterless user-revenue-office query by awaiting GetAllUserRevenueOfficesAsync
 * and returning the sequence in a Result rather than throwing. Both outcomes follow the same two
 * steps: first a Result is built with a value, a success flag and an Error, then SetMessage is
 * called with text for the caller.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetAllUserRevenueOfficesQuery
{
    internal sealed class GetAllUserRevenueOfficesQueryHandler : IQueryHandler<GetAllUserRevenueOfficesQuery, IEnumerable<UserRevenueOfficeDto>>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyService;

        public GetAllUserRevenueOfficesQueryHandler(IUserAgencyLocationMappingService userAgencyService)
        {
            _userAgencyService = userAgencyService;
        }

        public async Task<Result<IEnumerable<UserRevenueOfficeDto>>> Handle(GetAllUserRevenueOfficesQuery query, CancellationToken cancellationToken)
        {
            Result<IEnumerable<UserRevenueOfficeDto>> result = new Result<IEnumerable<UserRevenueOfficeDto>>(null, false, new Error("UserAgencyLocationMapping.GetAllUserRevenueOfficesAsync", "Unable to retrieve all user revenue offices"));
            try
            {
                // The cancellation token is forwarded so the service can stop early. Whatever
                // sequence the service returns is stored unchanged.
                result = new Result<IEnumerable<UserRevenueOfficeDto>>(await _userAgencyService.GetAllUserRevenueOfficesAsync(cancellationToken), true, new Error("", ""));
                result.SetMessage("All User Revenue Offices retrieved successfully");
            }
            catch (Exception ex)
            {
                // A failure result has a null value and keeps the same error code as the initial
                // result. The exception message is used both for the Error and for SetMessage.
                result = new Result<IEnumerable<UserRevenueOfficeDto>>(null, false, new Error("UserAgencyLocationMapping.GetAllUserRevenueOfficesAsync", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
