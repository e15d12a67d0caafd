/*
 * Wraps one string in its own sealed record type, which the compiler keeps apart from other string
 * wrappers here.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record Director2(string Value);
