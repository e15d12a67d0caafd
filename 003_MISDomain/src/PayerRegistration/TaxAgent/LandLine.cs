/*
 * Wraps one string in a sealed record, so it cannot be passed where MobileLine is expected.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record LandLine(string Value);
