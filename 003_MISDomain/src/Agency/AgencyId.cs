namespace MIS.Domain.Agency;

/// <summary>
/// Numeric agency identifier, stored as an int column.
/// </summary>
public sealed record AgencyId(int Value);
