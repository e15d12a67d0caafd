/*
 * Wraps a long key in a record; ids with equal numbers compare equal.
 */
namespace MIS.Domain.CacheDBStrategy.TaxReturns
{
    public sealed record TaxReturnId(long Value);
}
