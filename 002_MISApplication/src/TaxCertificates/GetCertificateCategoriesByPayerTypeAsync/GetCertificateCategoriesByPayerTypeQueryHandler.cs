/*
 * Handles the query for certificate categories by payer type. It asks the tax certificate service
 * for categories within the query's date range, limited to the current user's agency codes, and
 * wraps the outcome in a Result. Any exception from the service becomes a failed Result whose
 * error code is fixed and whose description and message are the exception text, so callers never
 * receive the exception itself.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateCategoriesByPayerTypeAsync;

internal class GetCertificateCategoriesByPayerTypeQueryHandler
    : IQueryHandler<GetCertificateCategoriesByPayerTypeQuery, CategoriesData>
{
    private readonly ITaxCertificateService _taxCertificateService;
    private readonly IUserContext _userContext;

    public GetCertificateCategoriesByPayerTypeQueryHandler(
        ITaxCertificateService taxCertificateService, 
        IUserContext userContext)
    {
        _taxCertificateService = taxCertificateService;
        _userContext = userContext;
    }

    public async Task<Result<CategoriesData>> Handle(GetCertificateCategoriesByPayerTypeQuery query, CancellationToken cancellationToken)
    {
        // Shared by the default failure result and the catch-branch result, so both report the
        // same code.
        string errorCode = "TaxCertificate.GetCertificateCategoriesByPayerType";

        var result = new Result<CategoriesData>(null, false, new Error(errorCode, "Unable to retrieve certificate categories by PayerType"));

        try
        {
            var categories = await _taxCertificateService.GetCertificateCategoriesByPayerTypeAsync(
                query.DateFrom, query.DateTo, _userContext.UserAgencyCodes());
           
            result = new Result<CategoriesData>(categories, true, new Error("", ""));
            result.SetMessage("Certificate categories by PayerType retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<CategoriesData>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
