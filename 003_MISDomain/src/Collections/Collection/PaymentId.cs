/*
 * Wraps a long payment key so that identifiers compare by their numeric value. Each of the four
 * ordering operators throws ArgumentNullException when either side is null, rather than returning
 * false.
 */
using System.ComponentModel.DataAnnotations;

namespace MIS.Domain.Collections.Collection;

public sealed record PaymentId(
    [property: Key]
    [property: Display(Name = "Abstract ID")]
    long Value
)
{
    public static bool operator >=(PaymentId left, PaymentId right)
    {
        // For example, PaymentId(5) >= PaymentId(5) is true and PaymentId(3) >= PaymentId(7) is
        // false, while comparing with null throws.
        return left is null || right is null
            ? throw new ArgumentNullException($"{nameof(PaymentId)} cannot be null.")
            : left.Value >= right.Value;
    }

    public static bool operator <=(PaymentId left, PaymentId right)
    {
        return left is null || right is null
            ? throw new ArgumentNullException($"{nameof(PaymentId)} cannot be null.")
            : left.Value <= right.Value;
    }

    public static bool operator >(PaymentId left, PaymentId right)
    {
        return left is null || right is null
            ? throw new ArgumentNullException($"{nameof(PaymentId)} cannot be null.")
            : left.Value > right.Value;
    }

    public static bool operator <(PaymentId left, PaymentId right)
    {
        return left is null || right is null
            ? throw new ArgumentNullException($"{nameof(PaymentId)} cannot be null.")
            : left.Value < right.Value;
    }

    /// <summary>
    /// Hashes only the long, which keeps hashing in line with the record's value equality on its
    /// single member.
    /// </summary>
    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }
}
