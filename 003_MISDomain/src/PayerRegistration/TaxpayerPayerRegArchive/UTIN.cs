namespace MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;

/// <summary>
/// Unique taxpayer identification number; the key of an archive row.
/// </summary>
public sealed record UTIN(string Value);
