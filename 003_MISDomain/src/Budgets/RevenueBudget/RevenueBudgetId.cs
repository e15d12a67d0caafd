namespace MIS.Domain.Budgets.RevenueBudget;

/// <summary>
/// Defines the <see cref="RevenueBudgetId"/> strongly-typed identifier.
/// </summary>
public sealed record RevenueBudgetId(int Value);
