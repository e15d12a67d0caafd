/*
 * Answers a query for tax certificate details of one revenue office within a date range, limited
 * to the caller's agency codes. The handler passes the query's Id, dates and those codes to the
 * certificate service and wraps the returned list in a Result. Any exception is caught and turned
 * into a failed Result rather than thrown.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByRevenueOfficeIdAsync;

internal class GetCertificateDetailsByRevenueOfficeIdQueryHandler(
    ITaxCertificateService taxCertificateService,
    IUserContext userContext)
    : IQueryHandler<GetCertificateDetailsByRevenueOfficeIdQuery, IEnumerable<TaxCertificateDTO>>
{
    private readonly ITaxCertificateService _taxCertificateService = taxCertificateService;
    private readonly IUserContext _userContext = userContext;

    public async Task<Result<IEnumerable<TaxCertificateDTO>>> Handle(GetCertificateDetailsByRevenueOfficeIdQuery query, CancellationToken cancellationToken)
    {
        // The same error code is used for the default failure and for the caught-exception
        // failure.
        var errorCode = "TaxCertificate.GetCertificateDetailsByRevenueOfficeId";
        var result = new Result<IEnumerable<TaxCertificateDTO>>(null!, false, new Error(errorCode, $"Unable to retrieve certificate details by Revenue Office ID"));
        try
        {
            // Agency codes come from the current user, so two users sending the same Id and dates
            // can get different lists.
            var list = await _taxCertificateService.GetCertificateDetailsByRevenueOfficeIdAsync(query.Id, query.DateFrom, query.DateTo, _userContext.UserAgencyCodes());
            // A null or empty list is still returned with a true flag and an empty Error; only the
            // message differs from the filled case.
            if (list == null || !list.Any())
            {
                result = new Result<IEnumerable<TaxCertificateDTO>>(list!, true, new Error("", ""));
                result.SetMessage($"No certificate details found for the specified Revenue Office ID.");
                return result;
            }

            result = new Result<IEnumerable<TaxCertificateDTO>>(list, true, new Error("", ""));
            result.SetMessage($"Certificate details retrieved successfully");
        }
        catch (Exception ex)
        {
            // The exception message becomes both the error description and the result message.
            result = new Result<IEnumerable<TaxCertificateDTO>>(null!, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
