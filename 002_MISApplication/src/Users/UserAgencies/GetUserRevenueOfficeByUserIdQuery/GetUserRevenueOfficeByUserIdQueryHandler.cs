/*
 * Fetches the revenue offices mapped to one user from the agency-location mapping service.
 * Whatever the service returns becomes a success, and any exception becomes a failure whose error
 * and message both hold the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetUserRevenueOfficeByUserIdQuery
{
    /// <summary>
    /// Lists a user's revenue offices by user id and wraps the service outcome in a Result instead
    /// of throwing.
    /// </summary>
    internal sealed class GetUserRevenueOfficeByUserIdQueryHandler : IQueryHandler<GetUserRevenueOfficeByUserIdQuery, IEnumerable<UserRevenueOfficeDto>>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyService;

        public GetUserRevenueOfficeByUserIdQueryHandler(IUserAgencyLocationMappingService userAgencyService)
        {
            _userAgencyService = userAgencyService;
        }

        public async Task<Result<IEnumerable<UserRevenueOfficeDto>>> Handle(GetUserRevenueOfficeByUserIdQuery query, CancellationToken cancellationToken)
        {
            // This failure is replaced on both paths below, so it is only the value the variable
            // holds before the call completes.
            Result<IEnumerable<UserRevenueOfficeDto>> result = new Result<IEnumerable<UserRevenueOfficeDto>>(null, false, new Error("UserAgencyLocationMapping.GetUserRevenueOfficesByUserIdAsync", "Unable to retrieve User Revenue Offices by User Id"));
            try
            {
                // The service's sequence is wrapped as a success as it stands, so an empty
                // sequence, e.g. for a user with no offices, is a success too.
                result = new Result<IEnumerable<UserRevenueOfficeDto>>(await _userAgencyService.GetUserRevenueOfficesByUserIdAsync(query.UserId, cancellationToken), true, new Error("", ""));
                result.SetMessage("User Revenue Offices retrieved successfully");
            }
            catch (Exception ex)
            {
                result = new Result<IEnumerable<UserRevenueOfficeDto>>(null, false, new Error("UserAgencyLocationMapping.GetUserRevenueOfficesByUserIdAsync", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
