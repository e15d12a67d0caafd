/*
 * Wraps an int key for a menu permission, compared by value.
 */
using System.ComponentModel.DataAnnotations;

namespace MIS.Domain.Menu;

public sealed record MenuPermissionId(
    [property: Key]
    [property: Display(Name = "Menu Permission ID")]
    int Value
);
