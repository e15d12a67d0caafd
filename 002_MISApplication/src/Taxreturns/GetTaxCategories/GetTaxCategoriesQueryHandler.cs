/*
 * Fetches tax categories for a date range, limited to the caller's agency and location codes, and
 * wraps them in a Result. The user context supplies those codes at call time and the tax return
 * service does the lookup. Any exception becomes a failed Result carrying the exception message
 * instead of propagating.
 */
using FluentValidation;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;


namespace MIS.Application.Taxreturns.GetTaxCategories;

internal class GetTaxCategoriesQueryHandler : IQueryHandler<GetTaxCategoriesQuery, IEnumerable<TaxCategoryDto>>
{
    private readonly ITaxReturnService _taxReturnService;
    private readonly IUserContext _userContext;
    public GetTaxCategoriesQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
    {
        _taxReturnService = taxReturnService;
        _userContext = userContext;
    }
    public async Task<Result<IEnumerable<TaxCategoryDto>>> Handle(GetTaxCategoriesQuery query,
      CancellationToken cancellationToken)
    {
        var errorCode = "TaxCategory.GetAll";
        var asResult = new Result<IEnumerable<TaxCategoryDto>>(
       null, false, new Error(errorCode, "Unable to retrieve tax categories"));
        try
        {
            // Both code lists come from the current user, so two callers with the same dates can
            // get different categories.
            var results = await _taxReturnService.GetTaxCategoriesAsync(query.StartDate, query.EndDate, _userContext.UserAgencyCodes(), _userContext.UserLocationCodes());

            asResult = new Result<IEnumerable<TaxCategoryDto>>(
              results, true, new Error("", ""));
            asResult.SetMessage("Tax categories retrieved successfully");
            return asResult;
        }
        catch (Exception e)
        {
            // The error code stays the same as the default failure; only the description changes
            // to the exception text.
            asResult = new Result<IEnumerable<TaxCategoryDto>>(
            null, false, new Error(errorCode, e.Message));
            asResult.SetMessage(e.Message);
        }
        return asResult;
    }
}
