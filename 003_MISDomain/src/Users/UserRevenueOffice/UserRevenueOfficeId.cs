namespace MIS.Domain.Users.UserRevenueOffice;

/// <summary>
/// Defines the <see cref="UserRevenueOfficeId"/> strongly-typed identifier.
/// </summary>
public sealed record UserRevenueOfficeId(int Value);
