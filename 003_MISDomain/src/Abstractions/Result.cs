namespace MIS.Domain.Abstractions;

/// <summary>
/// Outcome of an operation: success, or failure with its error, and a message for the caller.
/// </summary>
public class Result
{
    public Result(bool isSuccess, Error error)
    {
        // A success may carry an error: handlers report "not found" as a success with a false or
        // empty value and the reason in the error.
        IsSuccess = isSuccess;
        Error = error;
    }

    public bool IsSuccess { get; }

    public bool IsFailure => !IsSuccess;

    public Error Error { get; }

    public string? Message { get; private set; }

    public void SetMessage(string? message) => Message = message;

    public static Result Success() => new(true, Error.None);

    public static Result Failure(Error error) => new(false, error);

    public static Result<TValue> Success<TValue>(TValue value) => new(value, true, Error.None);

    public static Result<TValue> Failure<TValue>(Error error) => new(default, false, error);

    public static Result<TValue> Create<TValue>(TValue? value) =>
        value is not null ? Success(value) : Failure<TValue>(Error.NullValue);
}

public class Result<TValue> : Result
{
    private readonly TValue? _value;

    public Result(TValue? value, bool isSuccess, Error error)
        : base(isSuccess, error)
    {
        _value = value;
    }

    /// <summary>
    /// A failure's value is whatever it was built with (usually null), so a failed result still
    /// serializes as the controllers return it.
    /// </summary>
    public TValue Value => _value!;

    public static new Result<TValue> Failure(Error error) => new(default, false, error);

    public static implicit operator Result<TValue>(TValue? value) => Create(value);
}
