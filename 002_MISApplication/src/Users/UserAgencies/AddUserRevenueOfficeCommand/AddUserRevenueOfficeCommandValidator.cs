/*
 * Requires AddUserRevenueOfficeCommand.UserRevenueOffice to be non-null. Unlike the agency rule
 * this uses NotNull, so a value that is present but empty still passes.
 */
using FluentValidation;

namespace MIS.Application.Users.UserAgencies.AddUserRevenueOfficeCommand;

internal class AddUserRevenueOfficeCommandValidator : AbstractValidator<AddUserRevenueOfficeCommand>
{
    public AddUserRevenueOfficeCommandValidator()
    {
        RuleFor(query => query.UserRevenueOffice).NotNull().WithMessage("User Revenue Office Information required.");
    }
}
