/*
 * Retrieves one user revenue office for the query's Id from the injected mapping service and wraps
 * the UserRevenueOfficeDto in a Result. Both outcomes are built the same way: the Result is
 * constructed first, then SetMessage is called on it.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.GetUserRevenueOfficeByIdQuery
{
    internal sealed class GetUserRevenueOfficeByIdQueryHandler : IQueryHandler<GetUserRevenueOfficeByIdQuery, UserRevenueOfficeDto>
    {
        private readonly IUserAgencyLocationMappingService _userAgencyServiceRepository;

        public GetUserRevenueOfficeByIdQueryHandler(IUserAgencyLocationMappingService userAgencyServiceRepository)
        {
            _userAgencyServiceRepository = userAgencyServiceRepository;
        }

        public async Task<Result<UserRevenueOfficeDto>> Handle(GetUserRevenueOfficeByIdQuery query, CancellationToken cancellationToken)
        {
            Result<UserRevenueOfficeDto> result = new Result<UserRevenueOfficeDto>(null, false, new Error("UserAgencyLocationMapping.GetUserRevenueOfficeByIdAsync", "Unable to retrieve Revenue Office by Id"));
            try
            {
                // The Id and the cancellation token go straight to GetUserRevenueOfficeByIdAsync.
                // A returned DTO, or null, is recorded as success.
                result = new Result<UserRevenueOfficeDto>(await _userAgencyServiceRepository.GetUserRevenueOfficeByIdAsync(query.Id, cancellationToken), true, new Error("", ""));
                result.SetMessage("Revenue Office retrieved successfully");
            }
            catch (Exception ex)
            {
                // On any exception the value is null, and the exception message fills both the
                // Error description and the result message.
                result = new Result<UserRevenueOfficeDto>(null, false, new Error("UserAgencyLocationMapping.GetUserRevenueOfficeByIdAsync", ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
