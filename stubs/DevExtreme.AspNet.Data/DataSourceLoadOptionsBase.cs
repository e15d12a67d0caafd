// Stand-in for the DevExtreme.AspNet.Data package, which no registry here serves.
// Holds the load options that a data grid sends in the query string.
using System.Collections;

namespace DevExtreme.AspNet.Data;

/// <summary>One sort key: the property name and whether it sorts descending.</summary>
public class SortingInfo
{
    public string Selector { get; set; } = "";
    public bool Desc { get; set; }
}

/// <summary>Options that <see cref="DataSourceLoader"/> applies to a query.</summary>
public class DataSourceLoadOptionsBase
{
    public int Skip { get; set; }
    public int Take { get; set; }
    public bool RequireTotalCount { get; set; }
    public SortingInfo[]? Sort { get; set; }

    /// <summary>
    /// Parsed filter array, for example ["Name","=","x"], [["a","=",1],"and",["b",">",2]] or
    /// ["!", [...]]. Items are strings, decimals, doubles, bools, nulls or nested lists.
    /// </summary>
    public IList? Filter { get; set; }

    /// <summary>Property names used as the default ordering when no sort is given.</summary>
    public string[]? PrimaryKey { get; set; }
}
