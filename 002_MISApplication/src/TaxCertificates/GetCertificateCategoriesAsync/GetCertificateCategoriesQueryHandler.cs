/*
 * Fetches certificate categories for a date range, limited to the current user's agency codes, and
 * wraps them in a Result with a status message. Exceptions from the service are caught and turned
 * into a failed Result whose error description and message are both the exception text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateCategoriesAsync;

internal class GetCertificateCategoriesQueryHandler : IQueryHandler<GetCertificateCategoriesQuery, CategoriesData>
{
    private readonly ITaxCertificateService _taxCertificateService;
    private readonly IUserContext _userContext;

    public GetCertificateCategoriesQueryHandler(
        ITaxCertificateService taxCertificateService,
        IUserContext userContext)
    {
        _taxCertificateService = taxCertificateService;
        _userContext = userContext;
    }

    public async Task<Result<CategoriesData>> Handle(GetCertificateCategoriesQuery query, CancellationToken cancellationToken)
    {
        var result = new Result<CategoriesData>(null, false, new Error("TaxCertificate.GetCertificateCategories",
        "Unable to retrieve certificate categories"));
        try
        {
            // The agency codes are read from the user context at call time, so the same dates can
            // yield different categories for different users. On success the Result carries an
            // empty error.
            result = new Result<CategoriesData>(await _taxCertificateService.GetCertificateCategoriesAsync(query.DateFrom, query.DateTo, _userContext.UserAgencyCodes()), true, new Error("", ""));
            result.SetMessage("Certificate categories retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<CategoriesData>(null, false, new Error("TaxCertificate.GetCertificateCategories", ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
