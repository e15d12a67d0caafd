/*
 * Wraps one bool flag in a sealed record, so equal Values mean equal instances.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record IsParent(bool Value);
