/*
 * Serves the parameterless user-agency query by awaiting GetAllUserAgenciesAsync on the injected
 * mapping service and returning its sequence inside a Result. The handler holds no state apart
 * from that service, so concurrent Handle calls share only the service instance.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetAllUserAgenciesQuery
{
    internal sealed class GetAllUserAgenciesQueryHandler : IQueryHandler<GetAllUserAgenciesQuery, IEnumerable<UserAgencyDto>>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyService;

        public GetAllUserAgenciesQueryHandler(IUserAgencyLocationMappingService userAgencyService)
        {
            _userAgencyService = userAgencyService;
        }

        public async Task<Result<IEnumerable<UserAgencyDto>>> Handle(GetAllUserAgenciesQuery query, CancellationToken cancellationToken)
        {
            Result<IEnumerable<UserAgencyDto>> result = new Result<IEnumerable<UserAgencyDto>>(null, false, new Error("UserAgencyLocationMapping.GetAllUserAgenciesAsync", "Unable to retrieve All User Agencies"));
            try
            {
                // On success the awaited sequence is wrapped as is with the success flag set, and
                // the message is attached afterward.
                result = new Result<IEnumerable<UserAgencyDto>>(await _userAgencyService.GetAllUserAgenciesAsync(cancellationToken), true, new Error("", ""));
                result.SetMessage("All User Agencies retrieved successfully");
            }
            catch (Exception ex)
            {
                // Every exception is caught and reported as a failure using the exception's
                // message, including an OperationCanceledException from the token.
                result = new Result<IEnumerable<UserAgencyDto>>(null, false, new Error("UserAgencyLocationMapping.GetAllUserAgenciesAsync", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
