/*
 * Wraps a required merchant code string of at most ten characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MIS.Domain.Collections.Collection;

public sealed record MerchantCode(
    [property: Required]
    [property: MaxLength(10)]
    [property: Display(Name = "Merchant")]
    string Value
);
