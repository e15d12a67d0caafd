/*
 * Holds one bool in an immutable sealed record, compared by Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record IsPrimary(bool Value);
