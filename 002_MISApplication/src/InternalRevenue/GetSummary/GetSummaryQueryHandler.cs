/*
 * Fetches one revenue summary for a date range, scoped to the current user's agency and location
 * codes. The service returns a sequence of summary rows and the handler keeps only the first. Any
 * exception is turned into a failed result carrying the error code and the exception text.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;
using System.Linq;

namespace MIS.Application.InternalRevenue.GetSummary;

internal class GetSummaryQueryHandler : IQueryHandler<GetSummaryQuery, SummaryDto?>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;


    public GetSummaryQueryHandler(IInternalRevenueService internalRevenueService, IUserContext userContext)
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }

    public async Task<Result<SummaryDto?>> Handle(GetSummaryQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Summary.GetSummary";
        var userAgencyCodes = _userContext.UserAgencyCodes();
        var userLocationCodes = _userContext.UserLocationCodes();

        try
        {
            var summary = await _internalRevenueService.GetSummaryAsync(query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes);

            // FirstOrDefault gives null when the service returns no rows, so an empty period
            // yields a successful result whose summary is null rather than a failure.
            return new(summary.FirstOrDefault(), true, new("", ""));

        }
        catch (Exception ex)
        {
            return new(null, false, new(errorCode, ex.Message));
        }
    }
}
