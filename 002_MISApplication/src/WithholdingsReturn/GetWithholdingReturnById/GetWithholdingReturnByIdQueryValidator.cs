/*
 * Requires a withholding return lookup query to carry a non-empty WithholdingReturnId and fails
 * with a fixed message otherwise.
 */
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetWithholdingReturnById;

internal class GetWithholdingReturnByIdQueryValidator : AbstractValidator<GetWithholdingReturnByIdQuery>
{
    public GetWithholdingReturnByIdQueryValidator()
    {
        RuleFor(query => query.WithholdingReturnId)
            .NotEmpty()
            .WithMessage("WithholdingReturnId is required.");
    }
}
