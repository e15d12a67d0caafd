/*
 * Wraps a required menu URL string, validated to at most fifty characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MIS.Domain.Menu;

public sealed record Url(
    [property: Required]
    [property: StringLength(50)]
    [property: Display(Name = "Url")]
    string Value
);
