namespace SelfService.Domain.Entities;

/// <summary>
/// Identifies one line of an employer's monthly return.
/// </summary>
public sealed record MonthlyReturnsId(long Value);
