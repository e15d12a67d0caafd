/*
 * Wraps one bool flag in a sealed record, compared and hashed by Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record IsAttendantTo(bool Value);
