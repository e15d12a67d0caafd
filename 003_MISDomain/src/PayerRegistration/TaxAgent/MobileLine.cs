/*
 * Wraps one string in a sealed record distinct from LandLine, compared by Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record MobileLine(string Value);
