/*
 * Holds a payer registration type keyed by a RegTypeCode, with an optional description, type and
 * name that only the full constructor sets, since every setter is private.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.Taxpayer;
using System.Text.Json.Serialization;

namespace MIS.Domain.PayerRegistration.PayerType;
public class PayerRegType : Entity<RegTypeCode>
{
    public string? Description { get; private set; }

    public string? RegType { get; private set; }

    public string? RegName { get; private set; }

    public PayerRegType(RegTypeCode regTypeCode, string? description, string? regType, string? regName) : base(regTypeCode)
    {
        Description = description;
        RegType = regType;
        RegName = regName;
    }

    /// <summary>
    /// Leaves all three strings null.
    /// </summary>
    public PayerRegType()
    {
    }
}
