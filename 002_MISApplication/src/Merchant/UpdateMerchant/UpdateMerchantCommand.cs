using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Merchant.UpdateMerchant;

/// <summary>
/// Id selects the merchant; a null detail keeps its current value.
/// </summary>
public sealed record UpdateMerchantCommand(
    int Id,
    string? Name,
    string? URL,
    string? Footer,
    string? Site,
    string? Email,
    string? Phone,
    string? Phone2,
    string? Address,
    string? Logo,
    string? LogoImg) : ICommand<MerchantResponse>;
