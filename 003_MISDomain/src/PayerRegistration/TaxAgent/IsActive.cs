/*
 * Wraps one bool in a sealed record, so equality and hashing follow Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record IsActive(bool Value);
