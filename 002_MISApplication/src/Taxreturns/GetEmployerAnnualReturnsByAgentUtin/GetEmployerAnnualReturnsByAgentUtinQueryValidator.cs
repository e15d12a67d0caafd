/*
 * Rejects an employer annual returns query unless the agent UTIN and tax year are given and the
 * date range is valid, using the same date rules as the combined trends validator.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetEmployerAnnualReturnsByAgentUtin
{
    internal class GetEmployerAnnualReturnsByAgentUtinQueryValidator : AbstractValidator<GetEmployerAnnualReturnsByAgentUtinQuery>
    {
        public GetEmployerAnnualReturnsByAgentUtinQueryValidator()
        {
            RuleFor(query=>query.AgentUtin)
                .NotEmpty().WithMessage("AgentUtin is required.");
       
            // NotEmpty fails on null and also on a blank string or a default value.
            RuleFor(query=>query.TaxYear)
                .NotEmpty().WithMessage("TaxYear is required.");
             
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // Equal start and end dates pass, so a single-day range is allowed.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
