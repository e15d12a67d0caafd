/*
 * Handles the lookup of one tax certificate by its Id and returns the service's DTO inside a
 * Result. A missing certificate is not an error: it yields a successful Result with a null value
 * and a not-found message. Only an exception from the service yields a failed Result, which
 * carries the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByIdAsync;

internal class GetCertificateDetailsByIdQueryHandler
    : IQueryHandler<GetCertificateDetailsByIdQuery, TaxCertificateDTO>
{
    private readonly ITaxCertificateService _taxCertificateService;

    public GetCertificateDetailsByIdQueryHandler(
        ITaxCertificateService taxCertificateService)
    {
        _taxCertificateService = taxCertificateService;
    }

    public async Task<Result<TaxCertificateDTO>> Handle(GetCertificateDetailsByIdQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "TaxCertificate.GetCertificateDetailsById";

        var result = new Result<TaxCertificateDTO>(null, false, new Error(errorCode, "Unable to retrieve certificate details by ID"));

        try
        {
            var certificatesById = await _taxCertificateService.GetCertificateDetailsByIdAsync(query.Id);

            // Callers must check the value for null even when the Result reports success. The
            // early return keeps the not-found message from being replaced by the found message.
            if (certificatesById == null)
            {
                result = new Result<TaxCertificateDTO>(null, true, new Error("", ""));
                result.SetMessage("No certificate details found for the specified ID.");
                return result;
            }

            result = new Result<TaxCertificateDTO>(certificatesById, true, new Error("", ""));
            result.SetMessage("Certificate details retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<TaxCertificateDTO>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
