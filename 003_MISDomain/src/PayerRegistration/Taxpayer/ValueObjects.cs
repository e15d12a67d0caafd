namespace MIS.Domain.PayerRegistration.Taxpayer;

/// <summary>
/// Key of a taxpayer registration; telephones and individual contacts point at it.
/// </summary>
public sealed record TaxPayerReferenceNumber(string Value);

public sealed record CourtesyTitle(string Value);

public sealed record Surname(string Value);

public sealed record FirstName(string Value);

public sealed record OtherName(string Value);

/// <summary>
/// Merchant code of a registration; TaxAgent uses this one too.
/// </summary>
public sealed record MerchantCode(string Value);

/// <summary>
/// A payer's e-mail as registered, with no format check; not the login e-mail of MIS.Domain.Users.
/// </summary>
public sealed record Email(string Value);

public sealed record Occupation(string Value);

/// <summary>
/// Code of the channel a registration or payment came through; also the key of CollectionChannel.
/// </summary>
public sealed record ChannelCode(string Value);

public sealed record CountryCode(string Value);

public sealed record JTBTin(string Value);

public sealed record EmployeeName(string Value);

public sealed record EmploymentAddress(string Value);

public sealed record RegTypeCode(string Value);

public sealed record StaffNumber(string Value);

public sealed record AppName(string Value);

public sealed record FinalUTIN(string Value);

public sealed record RelationShipReferenceNumber(string Value);
