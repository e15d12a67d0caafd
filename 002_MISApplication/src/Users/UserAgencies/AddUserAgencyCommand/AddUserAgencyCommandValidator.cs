/*
 * Rejects an AddUserAgencyCommand whose UserAgency is null, empty or default, following
 * FluentValidation's NotEmpty rule.
 */
using FluentValidation;

namespace MIS.Application.Users.UserAgencies.AddUserAgencyCommand;

internal class AddUserAgencyCommandValidator : AbstractValidator<AddUserAgencyCommand>
{
    public AddUserAgencyCommandValidator()
    {
        RuleFor(query => query.UserAgency).NotEmpty().WithMessage("UserAgency is required.");
    }
}
