namespace MIS.Domain.Users;

/// <summary>
/// A user's e-mail address, which is also the user's login name.
/// </summary>
public sealed record Email(string Value);
