namespace MIS.Domain.Users.UserRevenueOffice;

/// <summary>
/// Defines the <see cref="UserRevenueOfficeId"/> strongly-typed identifier.
/// </summary>
public sealed record UserRevenueOfficeId(int Value)
{
    /// <summary>
    /// Lets a plain query value (?id=5) bind to the id, as the controller's [FromQuery] parameters are called.
    /// </summary>
    public static bool TryParse(string? value, out UserRevenueOfficeId? id)
    {
        id = int.TryParse(value, out int number) ? new UserRevenueOfficeId(number) : null;
        return id is not null;
    }
}
