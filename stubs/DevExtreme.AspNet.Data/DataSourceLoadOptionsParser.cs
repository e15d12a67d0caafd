// Stand-in for the DevExtreme.AspNet.Data package, which no registry here serves.
// Fills load options from request values, for a model binder to call.
using System.Globalization;
using System.Text.Json;

namespace DevExtreme.AspNet.Data;

public static class DataSourceLoadOptionsParser
{
    /// <summary>
    /// Reads "skip", "take", "requireTotalCount", "sort" (JSON, e.g. [{"selector":"Name","desc":true}])
    /// and "filter" (JSON array) through <paramref name="valueSource"/>; missing keys leave the defaults.
    /// </summary>
    public static void Parse(DataSourceLoadOptionsBase options, Func<string, string?> valueSource)
    {
        if (int.TryParse(valueSource("skip"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var skip))
            options.Skip = skip;
        if (int.TryParse(valueSource("take"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var take))
            options.Take = take;
        if (bool.TryParse(valueSource("requireTotalCount"), out var requireTotalCount))
            options.RequireTotalCount = requireTotalCount;

        var sort = valueSource("sort");
        if (!string.IsNullOrWhiteSpace(sort))
        {
            using var doc = JsonDocument.Parse(sort);
            options.Sort = doc.RootElement.EnumerateArray().Select(ReadSort).ToArray();
        }

        var filter = valueSource("filter");
        if (!string.IsNullOrWhiteSpace(filter))
        {
            using var doc = JsonDocument.Parse(filter);
            options.Filter = ToValue(doc.RootElement) as List<object?>;
        }
    }

    private static SortingInfo ReadSort(JsonElement item)
    {
        // A plain string sorts ascending by that property.
        if (item.ValueKind == JsonValueKind.String)
            return new SortingInfo { Selector = item.GetString()! };

        var info = new SortingInfo();
        foreach (var prop in item.EnumerateObject())
        {
            if (prop.NameEquals("selector")) info.Selector = prop.Value.GetString() ?? "";
            else if (prop.NameEquals("desc")) info.Desc = prop.Value.ValueKind == JsonValueKind.True;
        }
        return info;
    }

    private static object? ToValue(JsonElement e) => e.ValueKind switch
    {
        JsonValueKind.Array => e.EnumerateArray().Select(ToValue).ToList(),
        JsonValueKind.String => e.GetString(),
        JsonValueKind.Number => e.TryGetDecimal(out var d) ? d : e.GetDouble(),
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        JsonValueKind.Null => null,
        _ => e.GetRawText()
    };
}
