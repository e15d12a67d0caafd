/*
 * Answers a revenue-office detail query for a date range, narrowed to the current user's agency
 * and location codes. The handler reads both code sets from the user context and passes them, with
 * the query dates, to the internal revenue service. It wraps the returned rows in a successful
 * result. Any exception becomes a failed result with no value, carrying this handler's error code
 * and the exception message.
 */
using MIS.Domain.Abstractions;
using Dapper;
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;

namespace MIS.Application.InternalRevenue.GetRevenueOfficeDetails;

internal class GetRevenueOfficeDetailsQueryHandler : IQueryHandler<GetRevenueOfficeDetailsQuery, IEnumerable<RevenueOfficeDetailDto>?>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;

    public GetRevenueOfficeDetailsQueryHandler(IInternalRevenueService internalRevenueService, IUserContext userContext)
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<RevenueOfficeDetailDto>?>> Handle(GetRevenueOfficeDetailsQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Details.GetRevenueOfficeDetails";
        var userAgencyCodes = _userContext.UserAgencyCodes();
        var userLocationCodes = _userContext.UserLocationCodes();

        try
        {
            var details = await _internalRevenueService.GetRevenueOfficeDetailsAsync(query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes);

            return new(details, true, new("", ""));

        }
        catch (Exception ex)
        {
            // Because every exception is caught here, callers learn of a failure only through the
            // result's flag and error, never as a thrown exception.
            return new(null, false, new(errorCode, ex.Message));
        }
    }
}
