namespace MIS.Domain.Users.UserAgencies;

/// <summary>
/// Defines the <see cref="UserAgencyId"/> strongly-typed identifier.
/// </summary>
public sealed record UserAgencyId(int Value)
{
    /// <summary>
    /// Lets a plain query value (?id=5) bind to the id, as the controller's [FromQuery] parameters are called.
    /// </summary>
    public static bool TryParse(string? value, out UserAgencyId? id)
    {
        id = int.TryParse(value, out int number) ? new UserAgencyId(number) : null;
        return id is not null;
    }
}
