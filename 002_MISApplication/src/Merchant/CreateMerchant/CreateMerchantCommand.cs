using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Merchant.CreateMerchant;

/// <summary>
/// Details of the new merchant; returns its response.
/// </summary>
public sealed record CreateMerchantCommand(
    string Code,
    string Name,
    string URL,
    string Footer,
    string? Site,
    string? Email,
    string? Phone,
    string? Phone2,
    string? Address,
    string? Logo,
    string? LogoImg) : ICommand<MerchantResponse>;
