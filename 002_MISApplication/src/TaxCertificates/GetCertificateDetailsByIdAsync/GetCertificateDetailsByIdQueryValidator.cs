/*
 * Rejects a details-by-Id query whose Id is null or its type's default value before the handler
 * runs.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByIdAsync;

internal class GetCertificateDetailsByIdQueryValidator : AbstractValidator<GetCertificateDetailsByIdQuery>
{
    public GetCertificateDetailsByIdQueryValidator()
    {
        RuleFor(query => query.Id)
            .NotEmpty()
            .WithMessage("Id is required");
    }
}
