/*
 * Immutable record pairing an email with a token for two-factor checks.
 */
namespace MIS.Api.Controllers.Users;

public sealed record TwoFactorsRequest(string Email, string Token);
