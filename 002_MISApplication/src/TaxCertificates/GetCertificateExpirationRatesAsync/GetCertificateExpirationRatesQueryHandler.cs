/*
 * Returns expiration-rate data for certificates in a date range, restricted to the current user's
 * agency codes. The handler passes the query dates and those codes to the certificate service and
 * wraps the returned data in a Result. Any exception becomes a failed Result carrying the
 * exception message.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.TaxCertificates.GetCertificateExpirationRatesAsync;

internal class GetCertificateExpirationRatesQueryHandler(
    ITaxCertificateService taxCertificateService,
    IUserContext userContext)
    : IQueryHandler<GetCertificateExpirationRatesQuery, ExpirationRatesData>
{
    private readonly ITaxCertificateService _taxCertificateService = taxCertificateService;
    private readonly IUserContext _userContext = userContext;

    public async Task<Result<ExpirationRatesData>> Handle(GetCertificateExpirationRatesQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "TaxCertificate.GetCertificateExpirationRates";
        var result = new Result<ExpirationRatesData>(null!, false, new Error(errorCode, $"Unable to retrieve certificate expiration rates"));
        try
        {
            var rates = await _taxCertificateService.GetCertificateExpirationRatesAsync(query.DateFrom, query.DateTo, _userContext.UserAgencyCodes());

            // There is no null or empty check here, so whatever the service returns, including
            // null, is passed through with the true flag.
            result = new Result<ExpirationRatesData>(rates, true, new Error("", ""));
            result.SetMessage($"Certificate expiration rates retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<ExpirationRatesData>(null!, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
