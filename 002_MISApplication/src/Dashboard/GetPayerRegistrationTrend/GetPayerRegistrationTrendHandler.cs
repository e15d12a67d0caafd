/*
 * Answers a payer-registration trend query and validates its dates. The handler takes the caller's
 * location codes from the user context and asks the metrics repository for the trend between the
 * query's start and end dates, wrapping the data in a successful result. An exception from the
 * repository becomes a failed result coded "PayerRegistrationTrend". The validator is a
 * FluentValidation rule set: neither date may be later than the current time, and the start may
 * not come after the end.
 */
using FluentValidation;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions;
using MIS.Domain.Dashboard;

namespace MIS.Application.Dashboard.GetPayerRegistrationTrend;

internal class GetPayerRegistrationTrendHandler : IQueryHandler<GetPayerRegistrationTrendQuery, PayerRegistrationTrendDTO>
{
    private readonly IMetricsRepository _metricsRepository;
    private readonly IUserContext _userContext;

    public GetPayerRegistrationTrendHandler(
        IMetricsRepository metricsRepository,
       IUserContext userContext
    )
    {
        _metricsRepository = metricsRepository;
        _userContext = userContext;

    }

    public async Task<Result<PayerRegistrationTrendDTO>> Handle(
        GetPayerRegistrationTrendQuery query,
        CancellationToken cancellationToken)
    {

        var errorCode = "PayerRegistrationTrend";

        // These reads sit outside the try block, so an exception from the user context reaches the
        // caller instead of becoming a failed result.
        var UserAgencyCodes = _userContext.UserAgencyCodes();
        var UserLocationCodes = _userContext.UserLocationCodes();

        try
        {
            // Only the location codes are passed to the repository, together with the two dates.
            var result = new Result<PayerRegistrationTrendDTO>(await _metricsRepository.PayerRegistrationTrend(query.StartDate, query.EndDate, UserLocationCodes), true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? $"Payer Registration Trend data retrieved successfully" : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            var result = new Result<PayerRegistrationTrendDTO>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}

internal class GetPayerRegistrationTrendQueryValidator : AbstractValidator<GetPayerRegistrationTrendQuery>
{
    public GetPayerRegistrationTrendQueryValidator()
    {
        // The messages call the dates FromDate and ToDate, so client-facing text differs from the
        // property names.
        RuleFor(query => query.StartDate)
            .NotNull()
            .WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull()
            .WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        // Checks the whole query so it can compare both dates: a start one day after the end
        // fails, while identical start and end pass.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
