namespace MIS.Application.Exceptions;

/// <summary>
/// Thrown by ValidationBehavior with every failed rule of a request.
/// </summary>
public sealed class ValidationException : Exception
{
    public ValidationException(IEnumerable<ValidationError> errors)
    {
        Errors = errors;
    }

    public IEnumerable<ValidationError> Errors { get; }
}

public sealed record ValidationError(string PropertyName, string ErrorMessage);
