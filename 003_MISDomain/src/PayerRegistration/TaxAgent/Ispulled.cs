/*
 * Wraps one string, not a bool, in a sealed record with value equality.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record Ispulled(string Value);
