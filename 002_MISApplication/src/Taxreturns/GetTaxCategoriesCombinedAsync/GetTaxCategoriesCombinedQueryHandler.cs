/*
 * Fetches combined tax category data for a start and end date range, limited to the current user's
 * agency and location codes, and returns it wrapped in a Result. On success the Result carries the
 * categories and a confirmation message. Any exception raised while reading the user codes or
 * calling the service becomes a failed Result under TaxCategories.GetCombined, carrying the
 * exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxCategoriesCombinedAsync;

internal class GetTaxCategoriesCombinedQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
    : IQueryHandler<GetTaxCategoriesCombinedQuery, IEnumerable<TaxCategoryDto>>
{
    private readonly ITaxReturnService _taxReturnService = taxReturnService;
    private readonly IUserContext _userContext = userContext;

    public async Task<Result<IEnumerable<TaxCategoryDto>>> Handle(
        GetTaxCategoriesCombinedQuery query,
        CancellationToken cancellationToken)
    {
        var errorCode = "TaxCategories.GetCombined";
        var result = new Result<IEnumerable<TaxCategoryDto>>(null!, false, new Error(
            errorCode,
            "Unable to retrieve tax categories"
        ));

        try
        {
            // These codes are read inside the try block, so a failure in the user context is
            // reported as a failed Result rather than thrown.
            var agencyCodes = _userContext.UserAgencyCodes();
            var locationCodes = _userContext.UserLocationCodes();

            var data = await _taxReturnService.GetTaxCategoriesCombinedAsync(
                query.StartDate, 
                query.EndDate,
                agencyCodes, 
                locationCodes);

            result = new Result<IEnumerable<TaxCategoryDto>>(data, true, new Error(
                "",
                ""
            ));

            result.SetMessage("Tax categories retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<IEnumerable<TaxCategoryDto>>(null!, false, new Error(
                errorCode,
                ex.Message
            ));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
