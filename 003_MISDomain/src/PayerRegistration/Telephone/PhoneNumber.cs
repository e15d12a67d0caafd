namespace MIS.Domain.PayerRegistration.Telephone;

/// <summary>
/// A telephone number as registered, up to 20 characters when stored.
/// </summary>
public sealed record PhoneNumber(string Value);
