/*
 * Holds an operational-efficiency query and its handler. The handler takes the caller's agency and
 * location codes from the user context and asks the metric service for efficiency data over the
 * query's date range, forwarding the cancellation token. The data is wrapped in a successful
 * result with a fixed message. Any exception becomes a failed result coded
 * "OperationalEfficiency.Metrics", with the exception message as the error text.
 */
using MIS.Domain.Abstractions;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.Dashboard.GetOperationalEfficiencyAsync;

public class GetOperationalEfficiencyHandler : IQueryHandler<GetOperationalEfficiencyQuery, OperationalEfficiencyTabDto>
{
    private readonly IMetricService _metricService;
    private readonly IUserContext _userContext;

    public GetOperationalEfficiencyHandler(IMetricService metricService, IUserContext userContext)
    {
        _metricService = metricService;
        _userContext = userContext;
    }

    public async Task<Result<OperationalEfficiencyTabDto>> Handle(GetOperationalEfficiencyQuery request, CancellationToken cancellationToken)
    {
        string errorCode = @$"OperationalEfficiency.Metrics";

        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();

            // If cancellation makes the service throw, the catch below treats that exception like
            // any other and returns a failed result.
            var result = new Result<OperationalEfficiencyTabDto>(
                        await _metricService.GetOperationalEfficiencyAsync(request.StartDate, request.EndDate, userAgencyCodes, userLocationCodes, cancellationToken),
                        true,
                        new Error(string.Empty, string.Empty));
            result.SetMessage("Operational efficiency data retrieved successfully");
            return result;
        }
        catch (Exception ex)
        {
            return new Result<OperationalEfficiencyTabDto>(null,
             false,
             new Error(errorCode, ex.Message));
        }
    }
}

/// <summary>
/// The reporting period is read-only and set once by the constructor.
/// </summary>
public class GetOperationalEfficiencyQuery : IQuery<OperationalEfficiencyTabDto>
{
    public DateTime StartDate { get; }
    public DateTime EndDate { get; }

    public GetOperationalEfficiencyQuery(DateTime startDate, DateTime endDate)
    {
        StartDate = startDate;
        EndDate = endDate;
    }
}
