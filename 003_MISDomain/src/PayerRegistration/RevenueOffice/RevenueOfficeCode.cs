namespace MIS.Domain.PayerRegistration.RevenueOffice;

/// <summary>
/// Identifies a revenue office: the RevenueOfficeID column, so an int despite its name.
/// </summary>
public sealed record RevenueOfficeCode(int Value);
