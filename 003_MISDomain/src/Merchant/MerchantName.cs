namespace MIS.Domain.Merchant;

/// <summary>
/// Defines the <see cref="MerchantName"/> as value object.
/// </summary>
public sealed record MerchantName(string Value);
