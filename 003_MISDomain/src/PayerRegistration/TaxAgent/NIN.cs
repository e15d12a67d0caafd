/*
 * Wraps one string in a sealed record, with equality and hashing based on Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record NIN(string Value);
