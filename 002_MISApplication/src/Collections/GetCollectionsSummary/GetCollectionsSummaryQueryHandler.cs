/*
 * Holds a query handler and a FluentValidation validator for the same summary query. The handler
 * fetches an overall collections summary for a date range, filtered by the current user's agency
 * and location codes. It follows the same pattern as the agency summary: null data gives a success
 * Result with a "no data" message. Exceptions become a failed Result with the code
 * "Collections.GetSummary" and the exception text.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Collections.GetCollectionsSummary
{
    internal class GetCollectionsSummaryQueryHandler
        : IQueryHandler<GetCollectionsSummaryQuery, CollectionsSummaryDto>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;
        public GetCollectionsSummaryQueryHandler(ICollectionService collectionService, IUserContext userContext)
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }       
        public async Task<Result<CollectionsSummaryDto>> Handle(GetCollectionsSummaryQuery query, CancellationToken cancellationToken)
        {
            var errorCode = "Collections.GetSummary";
            var result = new Result<CollectionsSummaryDto>(null!, false, new Error(errorCode, "Unable to retrieve collections summary"));
            try
            {
                var agencyCodes = _userContext.UserAgencyCodes();
                var lotCodes = _userContext.UserLocationCodes();
                // Both code lists are read from the user context before the call and passed to the
                // service along with the query's start and end dates.
                var summary = await _collectionService.GetCollectionsSummaryAsync(query.StartDate, query.EndDate, agencyCodes, lotCodes, cancellationToken);
                if (summary is null)
                {
                    result = new Result<CollectionsSummaryDto>(summary!, true, new Error("", ""));
                    result.SetMessage("No summary data found for the specified date range.");
                    return result;
                }
                    
                result = new Result<CollectionsSummaryDto>(summary, true, new Error("", ""));
                result.SetMessage("Collections summary retrieved successfully");
            }
            catch (Exception ex)
            {
                result = new Result<CollectionsSummaryDto>(null!, false, new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
    internal class GetCollectionsSummaryQueryValidator : FluentValidation.AbstractValidator<GetCollectionsSummaryQuery>
    {
        public GetCollectionsSummaryQueryValidator()
        {
            // DateTime.Now is evaluated once, when this constructor runs, and that instant becomes
            // the fixed upper bound for the check on this validator instance. The same applies to
            // the EndDate rule below.
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // This rule targets the whole query, so a failure is reported against the query rather
            // than a single date. For example, a start a week ago with an end yesterday passes,
            // but a start yesterday with an end a week ago fails.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
