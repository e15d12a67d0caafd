/*
 * Holds a long key in its own record type, so it can't be passed where another id type is
 * expected.
 */
namespace MIS.Domain.CacheDBStrategy.WithholdingReturn
{
    public sealed record WithholdingReturnId(long Value);
}
