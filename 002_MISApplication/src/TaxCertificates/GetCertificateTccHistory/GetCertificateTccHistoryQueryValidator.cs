/*
 * Rejects a TCC history query whose TccNo is null, empty or only whitespace, reporting "TccNo is
 * required".
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateTccHistory;
internal class GetCertificateTccHistoryQueryValidator : AbstractValidator<GetCertificateTccHistoryQuery>
{
    public GetCertificateTccHistoryQueryValidator()
    {
        RuleFor(query => query.TccNo)
            .NotEmpty().WithMessage("TccNo is required");
    }
}
