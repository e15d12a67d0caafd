/*
 * Names one tax payer by string id and answers with a TaxReturnDto.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetById;

public sealed record GetTaxPayerByIdQuery(string TaxPayerID) : IQuery<TaxReturnDto>;
