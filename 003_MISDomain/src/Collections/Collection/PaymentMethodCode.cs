/*
 * Wraps a payment source code string that validation requires and caps at one character.
 */
using System.ComponentModel.DataAnnotations;

namespace MIS.Domain.Collections.Collection;

public sealed record PaymentMethodCode(
    [property: Required]
    [property: MaxLength(1)]
    [property: Display(Name = "Payment Source")]
    string Value
);
