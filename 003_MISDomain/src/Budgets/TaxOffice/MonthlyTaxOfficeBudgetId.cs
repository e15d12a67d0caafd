namespace MIS.Domain.Budgets.TaxOffice;

/// <summary>
/// Defines the <see cref="MonthlyTaxOfficeBudgetId"/> strongly-typed identifier.
/// </summary>
public sealed record MonthlyTaxOfficeBudgetId(int Value);
