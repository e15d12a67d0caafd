/*
 * Wraps one string in an immutable sealed record whose equality follows Value.
 */
namespace MIS.Domain.PayerRegistration.TaxAgent;

public sealed record OrganizationName(string Value);
