/*
 * Wraps raw strings and integers in single-value sealed records for payer registration codes,
 * local government areas, regions and addresses, so each identifier or text kind gets its own type
 * with value equality.
 */
namespace MIS.Domain.PayerRegistration.PayerType
{
    public sealed record RegTypeCode(string Value);
}

namespace MIS.Domain.PayerRegistration.LGA
{
    public sealed record LgaCode(string Value);
    /// <summary>
    /// Being a separate type from LgaCode and LgaRegionId, an LgaId cannot be passed where those
    /// are expected, even when the wrapped values match.
    /// </summary>
    public sealed record LgaId(int Value);
    public sealed record LgaName(string Value);
    public sealed record State(string Value);
}

namespace MIS.Domain.PayerRegistration.LGARegion
{
    public sealed record LgaRegionId(int Value);
}

namespace MIS.Domain.PayerRegistration.Address
{
    public sealed record AddressId(int Value);
    public sealed record AddressLine(string Value);
    public sealed record City(string Value);
    public sealed record PostalAddress(string Value);
}
