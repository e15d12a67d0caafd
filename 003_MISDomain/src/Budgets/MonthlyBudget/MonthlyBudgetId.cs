namespace MIS.Domain.Budgets.MonthlyBudget;

/// <summary>
/// Defines the <see cref="MonthlyBudgetId"/> strongly-typed identifier.
/// </summary>
public sealed record MonthlyBudgetId(int Value);
