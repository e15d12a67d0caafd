/*
 * Wraps one string in a sealed record, so two instances compare equal when their Value strings
 * match.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record Director1(string Value);
