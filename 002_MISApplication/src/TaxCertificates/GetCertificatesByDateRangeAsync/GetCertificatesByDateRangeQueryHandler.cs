/*
 * Returns the certificates issued between the query's dates for the current user's agencies,
 * wrapped in a Result. A null or empty answer from the service still counts as success and differs
 * only in its message. Callers must therefore inspect the data, not the success flag, to learn
 * whether anything matched. Exceptions are caught and returned as a failed Result carrying the
 * exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Data;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.TaxCertificates.GetCertificatesByDateRangeAsync
{
    internal class GetCertificatesByDateRangeQueryHandler
        : IQueryHandler<GetCertificatesByDateRangeQuery, IEnumerable<CertificateData>>
    {
        private readonly ITaxCertificateService _taxCertificateService;
        private readonly IUserContext _userContext;

        public GetCertificatesByDateRangeQueryHandler(
            ITaxCertificateService taxCertificateService,
            IUserContext userContext)
        {
            _taxCertificateService = taxCertificateService;
            _userContext = userContext;
        }

        public async Task<Result<IEnumerable<CertificateData>>> Handle(
            GetCertificatesByDateRangeQuery query,
            CancellationToken cancellationToken)
        {
            string errorCode = "TaxCertificate.GetCertificatesByDateRange";
            // Generic failure result, paired with the shared error code above.
            Result<IEnumerable<CertificateData>> response = new(null, false, new Error(errorCode, "Unable to retrieve certificates by date range"));

            try
            {
                // Agency codes come from the user context, not from the query, so results stay
                // within the signed-in user's agencies.
                var certificates = await _taxCertificateService.GetCertificatesByDateRangeAsync(query.DateFrom, query.DateTo, _userContext.UserAgencyCodes());

                // Null and empty are handled alike. Either way the result is successful and holds
                // the service's value as is, so a successful result may carry null data.
                if (certificates == null || !certificates.Any())
                {
                    response = new(certificates, true, new Error("", ""));
                    response.SetMessage("No certificates found for the specified date range.");
                    return response;
                }

                // Reached only when at least one certificate was returned. The success shape
                // matches the empty case above, and only the message differs.
                response = new(certificates, true, new Error("", ""));

                response.SetMessage("Certificates retrieved successfully");
            }
            catch (Exception ex)
            {
                // The exception message becomes both the error description and the result message.
                response = new(null, false, new Error(errorCode, ex.Message));
                response.SetMessage(ex.Message);
            }

            return response;

        }
    }
}
