/*
 * Answers a TCC history query by passing its TccNo to the tax certificate service and wrapping the
 * returned list in a Result. Any exception is caught and returned as a failed Result whose error
 * and message carry the exception text, so callers receive failures as values rather than as
 * thrown exceptions.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.Shared.Documents;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateTccHistory;
internal class GetCertificateTccHistoryQueryHandler : IQueryHandler<GetCertificateTccHistoryQuery, List<TccInfo>>
{
    private readonly ITaxCertificateService _taxCertificateService;
    private readonly IUserContext _userContext;

    public GetCertificateTccHistoryQueryHandler(
        ITaxCertificateService taxCertificateService,
        IUserContext userContext
        )
    {
        _taxCertificateService = taxCertificateService;
        _userContext = userContext;
    }

    public async Task<Result<List<TccInfo>>> Handle(GetCertificateTccHistoryQuery query, CancellationToken cancellationToken)
    {
        // Used as the error code of every failure Result this handler builds.
        var methodError = "TaxCertificate.GetCertificateTccHistory";

        // A fallback only: the try branch reassigns it on success and the catch branch reassigns
        // it on any exception.
        var funcResult = new Result<List<TccInfo>>(null!, false, new Error(methodError, "Unable to retrieve certificate history"));
        try
        {
            // Success carries an Error with an empty code and description as its no-error marker;
            // the list is whatever the service returns.
            funcResult = new Result<List<TccInfo>>(await _taxCertificateService.GetCertificateTccHistory(query.TccNo), true, new Error("", ""));
            funcResult.SetMessage("Certificate history retrieved successfully");
        }
        catch (Exception e)
        {
            // The value is null on failure, so callers must check the success flag before reading
            // the list.
            funcResult = new Result<List<TccInfo>>(null!, false, new Error(methodError, e.Message));
            funcResult.SetMessage(e.Message);
        }
        return funcResult;
    }
}
