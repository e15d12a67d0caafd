// Stand-in for the DevExtreme.AspNet.Data package, which no registry here serves.
using System.Collections;

namespace DevExtreme.AspNet.Data;

/// <summary>
/// What <see cref="DataSourceLoader.Load{T}"/> returns. The lower-case names are the JSON names
/// the grid reads, whatever naming policy the serializer uses.
/// </summary>
public class LoadResult
{
    /// <summary>The page of items after filter, sort, skip and take.</summary>
    public IEnumerable data { get; set; } = Array.Empty<object>();

    /// <summary>Item count after the filter and before paging; -1 when not required.</summary>
    public int totalCount { get; set; } = -1;
}
