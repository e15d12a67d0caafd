/*
 * Fetches the agencies linked to the user given by the query's UserId, delegating to
 * GetUserAgenciesByUserIdAsync and returning the sequence inside a Result. Unlike the lookup by
 * Id, the result type is a sequence, so several agencies can come back for one user.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetUserAgencyByUserIdQuery
{
    internal sealed class GetUserAgencyByUserIdQueryHandler : IQueryHandler<GetUserAgencyByUserIdQuery, IEnumerable<UserAgencyDto>>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyService;

        public GetUserAgencyByUserIdQueryHandler(IUserAgencyLocationMappingService userAgencyService)
        {
            _userAgencyService = userAgencyService;
        }

        public async Task<Result<IEnumerable<UserAgencyDto>>> Handle(GetUserAgencyByUserIdQuery query, CancellationToken cancellationToken)
        {
            Result<IEnumerable<UserAgencyDto>> result = new Result<IEnumerable<UserAgencyDto>>(null, false, new Error("UserAgencyLocationMapping.GetUserAgencyByUserIdAsync", "Unable to retrieve User Agency by User Id"));
            try
            {
                // The success message is fixed text and does not depend on how many agencies the
                // service returned, zero included.
                result = new Result<IEnumerable<UserAgencyDto>>(await _userAgencyService.GetUserAgenciesByUserIdAsync(query.UserId, cancellationToken), true, new Error("", ""));
                result.SetMessage("User Agency retrieved successfully");
            }
            catch (Exception ex)
            {
                // Caught exceptions, cancellation included, produce a failure Result whose error
                // code matches the one in the initial default.
                result = new Result<IEnumerable<UserAgencyDto>>(null, false, new Error("UserAgencyLocationMapping.GetUserAgencyByUserIdAsync", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
