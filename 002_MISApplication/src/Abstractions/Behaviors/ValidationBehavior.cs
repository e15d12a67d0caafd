/*
 * Runs every registered FluentValidation validator on a command before its handler runs. Failures
 * from all validators are merged into one list of property name and message pairs and thrown as
 * the application's own ValidationException. The handler is reached only when there are no
 * failures.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Exceptions;

namespace MIS.Application.Abstractions.Behaviors;


internal sealed class ValidationBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : IBaseCommand
{
    private readonly IEnumerable<IValidator<TRequest>> _validators;

    public ValidationBehavior(IEnumerable<IValidator<TRequest>> validators)
    {
        _validators = validators;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next,
        CancellationToken cancellationToken)
    {
        // With no validators registered, the request goes straight on without building a
        // validation context.
        if (!_validators.Any())
        {
            return await next();
        }

        var context = new ValidationContext<TRequest>(request);

        // Validators run one after another with the synchronous Validate, and all of them run
        // before any error is thrown, so one exception carries every failure.
        List<ValidationError> validationErrors = _validators
            .Select(validator => validator.Validate(context))
            .Where(validationResult => validationResult.Errors.Any())
            .SelectMany(validationResult => validationResult.Errors)
            .Select(validationFailure => new ValidationError(
                validationFailure.PropertyName,
                validationFailure.ErrorMessage))
            .ToList();

        if (validationErrors.Any())
        {
            // Fully qualified because FluentValidation also defines a ValidationException;
            // throwing here means next() and the handler never run.
            throw new MIS.Application.Exceptions.ValidationException(validationErrors);
        }

        return await next();
    }
}
