namespace MIS.Domain.Merchant;

/// <summary>
/// Defines the <see cref="MerchantId"/> strongly-typed identifier.
/// </summary>
public sealed record MerchantId(int Value);
