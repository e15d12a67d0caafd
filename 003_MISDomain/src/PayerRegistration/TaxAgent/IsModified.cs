/*
 * Wraps one bool in a sealed record whose equality depends only on Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record IsModified(bool Value);
