/*
 * Looks up one user agency by the query's Id through the injected mapping service and reports the
 * outcome as a Result of UserAgencyDto. Exceptions are caught here, so the caller inspects the
 * Result instead of handling them.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetUserAgencyByIdQuery
{
    internal sealed class GetUserAgencyByIdQueryHandler : IQueryHandler<GetUserAgencyByIdQuery, UserAgencyDto>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyService;

        public GetUserAgencyByIdQueryHandler(IUserAgencyLocationMappingService userAgencyService)
        {
            _userAgencyService = userAgencyService;
        }

        public async Task<Result<UserAgencyDto>> Handle(GetUserAgencyByIdQuery query, CancellationToken cancellationToken)
        {
            Result<UserAgencyDto> result = new Result<UserAgencyDto>(null, false, new Error("UserAgencyLocationMapping.GetUserAgencyByIdAsync", "Unable to retrieve User Agency"));
            try
            {
                // query.Id is handed to the service untouched. Whatever the service returns, null
                // included, is marked as a success here.
                result = new Result<UserAgencyDto>(await _userAgencyService.GetUserAgencyByIdAsync(query.Id, cancellationToken), true, new Error("", ""));
                result.SetMessage("User Agency retrieved successfully");
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup become a failure with a null value and the exception
                // text as its message.
                result = new Result<UserAgencyDto>(null, false, new Error("UserAgencyLocationMapping.GetUserAgencyByIdAsync", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
