namespace MIS.Domain.Menu;

/// <summary>
/// Defines the <see cref="MenuId"/> strongly-typed identifier.
/// </summary>
public sealed record MenuId(int Value);
