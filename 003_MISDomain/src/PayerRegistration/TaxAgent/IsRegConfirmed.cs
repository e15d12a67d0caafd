/*
 * Holds a string, not a bool, in a sealed record compared by Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record IsRegConfirmed(string Value);
