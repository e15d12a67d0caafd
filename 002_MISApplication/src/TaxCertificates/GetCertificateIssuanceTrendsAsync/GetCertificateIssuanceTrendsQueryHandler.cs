/*
 * Answers a trends query by asking the tax certificate service for issuance trends between the
 * query's two dates, limited to the agency codes of the current user, and wraps the outcome in a
 * Result. Any exception from the service is caught and returned as a failed Result carrying the
 * exception text, so callers get a Result instead of an exception.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateIssuanceTrendsAsync
{
    internal class GetCertificateIssuanceTrendsQueryHandler
        : IQueryHandler<GetCertificateIssuanceTrendsQuery, TrendsData>
    {
        private readonly ITaxCertificateService _taxCertificateService;
        private readonly IUserContext _userContext;

        public GetCertificateIssuanceTrendsQueryHandler(
            ITaxCertificateService taxCertificateService,
            IUserContext userContext)
        {
            _taxCertificateService = taxCertificateService;
            _userContext = userContext;
        }

        public async Task<Result<TrendsData>> Handle(
            GetCertificateIssuanceTrendsQuery query,
            CancellationToken cancellationToken)
        {
            // Shared by the default result and the catch branch, so both failure shapes carry the
            // same code.
            string errorCode = "TaxCertificate.GetCertificateIssuanceTrends";
            Result<TrendsData> response = new(null, false, new Error(errorCode, "Unable to retrieve certificate issuance trends"));

            try
            {
                // Agency codes come from the user context rather than the query, so the trends are
                // limited to the signed-in user's agencies.
                var issuanceTrends = await _taxCertificateService.GetCertificateIssuanceTrendsAsync(query.DateFrom, query.DateTo,
                    _userContext.UserAgencyCodes());

                // Success is marked with an Error whose code and description are both empty
                // strings.
                response = new(issuanceTrends, true, new Error("", ""));

                response.SetMessage("Certificate issuance trends retrieved successfully");
            }
            catch (Exception ex)
            {
                // The exception message replaces the generic default text as the error description
                // and is also passed to SetMessage.
                response = new(null, false, new Error(errorCode, ex.Message));
                response.SetMessage(ex.Message);
            }

            return response;
        }
    }
}
