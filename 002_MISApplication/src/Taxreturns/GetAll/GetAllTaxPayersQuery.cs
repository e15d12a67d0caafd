/*
 * Takes no parameters and answers with every TaxReturnDto the service returns.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetAll;

public sealed record GetAllTaxPayersQuery() : IQuery<IEnumerable<TaxReturnDto>>;
