namespace MIS.Domain.Users.UserAgencies;

/// <summary>
/// Defines the <see cref="UserAgencyId"/> strongly-typed identifier.
/// </summary>
public sealed record UserAgencyId(int Value);
