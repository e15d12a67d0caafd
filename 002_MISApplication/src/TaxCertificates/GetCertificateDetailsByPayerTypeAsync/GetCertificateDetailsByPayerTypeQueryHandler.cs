/*
 * Handles the query for certificate details of one payer type within a date range, limited to the
 * current user's agency codes. The service's collection is returned inside a Result. A null or
 * empty collection is still a success, with a not-found message. A thrown exception becomes a
 * failed Result whose description and message are the exception text. Unlike the by-Id lookup,
 * this handler passes the service's value through on the not-found path, so callers may get either
 * null or an empty sequence.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByPayerTypeAsync;

internal class GetCertificateDetailsByPayerTypeQueryHandler
    : IQueryHandler<GetCertificateDetailsByPayerTypeQuery, IEnumerable<TaxCertificateDTO>>
{
    private readonly ITaxCertificateService _taxCertificateService;
    private readonly IUserContext _userContext;

    public GetCertificateDetailsByPayerTypeQueryHandler(
        ITaxCertificateService taxCertificateService,
        IUserContext userContext)
    {
        _taxCertificateService = taxCertificateService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<TaxCertificateDTO>>> Handle(GetCertificateDetailsByPayerTypeQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "TaxCertificate.GetCertificateDetailsByPayerType";
        
        var result = new Result<IEnumerable<TaxCertificateDTO>>(null, false, new Error(errorCode, "Unable to retrieve certificate details by Payer Type"));

        try
        {
            var certificatesByPayerType = await _taxCertificateService.GetCertificateDetailsByPayerTypeAsync(
                query.PayerType, query.DateFrom, query.DateTo, _userContext.UserAgencyCodes());

            // The null test must come first, because Any() on null would throw instead of reaching
            // the not-found path.
            if (certificatesByPayerType == null || !certificatesByPayerType.Any())
            {
                result = new Result<IEnumerable<TaxCertificateDTO>>(certificatesByPayerType, true, new Error("", ""));
                result.SetMessage("No certificate details found for the specified Payer Type.");
                return result;
            }

            result = new Result<IEnumerable<TaxCertificateDTO>>(certificatesByPayerType, true, new Error("", ""));
            result.SetMessage("Certificate details retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<IEnumerable<TaxCertificateDTO>>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
