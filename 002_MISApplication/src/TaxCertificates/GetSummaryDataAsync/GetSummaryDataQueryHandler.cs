/*
 * Answers a summary query by passing its date range and the current user's agency codes to the tax
 * certificate service, then wrapping the returned SummaryData in a Result. Any exception is caught
 * and returned as a failed Result carrying the exception message, so callers never see the
 * exception itself.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetSummaryDataAsync;
internal class GetSummaryDataQueryHandler : IQueryHandler<GetSummaryDataQuery, SummaryData>
{
    private readonly ITaxCertificateService _taxCertificateService;
    private readonly IUserContext _userContext;

    public GetSummaryDataQueryHandler(
        ITaxCertificateService taxCertificateService,
        IUserContext userContext
        )
    {
        _taxCertificateService = taxCertificateService;
        _userContext = userContext;
    }

    public async Task<Result<SummaryData>> Handle(GetSummaryDataQuery query, CancellationToken cancellationToken)
    {
        var methodError = "TaxCertificate.GetSummaryData";

        // A fallback only: the try branch reassigns it on success and the catch branch on any
        // exception.
        var funcResult = new Result<SummaryData>(null!, false, new Error(methodError, "Unable to retrieve summary data"));
        try
        {
            // The agency codes come from the user context rather than the query, so two users
            // sending the same dates can pass different codes to the service.
            funcResult = new Result<SummaryData>( await _taxCertificateService.GetSummaryDataAsync(query.DateFrom, query.DateTo, _userContext.UserAgencyCodes()), true, new Error("", ""));
            funcResult.SetMessage("Summary data retrieved successfully");
        }
        catch (Exception e)
        {
            // On failure the value is null and the exception text is both the error description
            // and the message.
            funcResult = new Result<SummaryData>(null!, false, new Error(methodError, e.Message));
            funcResult.SetMessage(e.Message);
        }
        return funcResult;
    }
}
