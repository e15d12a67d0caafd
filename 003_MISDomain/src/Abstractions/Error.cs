namespace MIS.Domain.Abstractions;

/// <summary>
/// A failure's code and its readable text; None stands for no error.
/// </summary>
public record Error(string Code, string Name)
{
    public static readonly Error None = new(string.Empty, string.Empty);

    public static readonly Error NullValue = new("Error.NullValue", "Null value was provided");
}
