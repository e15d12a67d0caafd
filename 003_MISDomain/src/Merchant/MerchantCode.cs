namespace MIS.Domain.Merchant;

/// <summary>
/// Defines the <see cref="MerchantCode"/> as value object.
/// </summary>
public sealed record MerchantCode(string Value);
