/*
 * Declares a parameterless query whose result wraps a sequence of MerchantResponse objects.
 */
using System.Collections.Generic;
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Merchant;
using Microsoft.Extensions.DependencyInjection;

namespace MIS.Application.Merchant.GetAllMerchants;
public sealed record GetAllMerchantsQuery : IQuery<IEnumerable<MerchantResponse>>;
