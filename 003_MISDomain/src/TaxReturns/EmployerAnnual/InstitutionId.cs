/*
 * Wraps an integer institution key in its own type, compared by value.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual;

public sealed record InstitutionId(int Value);
