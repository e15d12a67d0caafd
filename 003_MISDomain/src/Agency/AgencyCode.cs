namespace MIS.Domain.Agency;

/// <summary>
/// Agency code as text, e.g. "1" for the board of internal revenue.
/// </summary>
public sealed record AgencyCode(string Value);
