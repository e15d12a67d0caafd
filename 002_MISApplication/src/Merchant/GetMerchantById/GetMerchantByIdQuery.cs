/*
 * Names one merchant by id and answers with its MerchantResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Merchant.GetMerchantById;

public sealed record GetMerchantByIdQuery(int Id) : IQuery<MerchantResponse>;
