namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Defines the <see cref="BranchName"/> as value object.
/// </summary>
public sealed record BranchName(string Value);
