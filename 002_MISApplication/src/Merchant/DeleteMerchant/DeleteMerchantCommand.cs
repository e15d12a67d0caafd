/*
 * Names the merchant to delete by id, and the result is a bool.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Merchant.DeleteMerchant;

public sealed record DeleteMerchantCommand(int Id) : ICommand<bool>;
