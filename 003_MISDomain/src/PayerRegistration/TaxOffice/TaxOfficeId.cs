namespace MIS.Domain.PayerRegistration.TaxOffice;

/// <summary>
/// Defines the <see cref="TaxOfficeId"/> strongly-typed identifier.
/// </summary>
public sealed record TaxOfficeId(int Value);
