namespace MIS.Domain.Shared;

/// <summary>
/// A currency by its code, e.g. "NGN".
/// </summary>
public sealed record Currency(string Code);
