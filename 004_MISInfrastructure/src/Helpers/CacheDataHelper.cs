using System.Data;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace MIS.Infrastructure.Helpers;

/// <summary>
/// Fills a cache table from a command's rows, saving them in batches.
/// </summary>
internal static class CacheDataHelper
{
    private const int BatchSize = 2000;

    /// <summary>
    /// Rows are saved every 2,000 mapped rows and once more at the end, so 4,500 rows give saves of
    /// 2,000, 2,000 and 500. Saved entities stay tracked by the context.
    /// </summary>
    public static async Task BatchSetupSqlTableCache<T>(DbCommand command, DbSet<T> table, Func<IDataRecord, T> map)
        where T : class
    {
        var context = table.GetService<ICurrentDbContext>().Context;
        if (command.Connection!.State == ConnectionState.Closed)
        {
            await command.Connection.OpenAsync();
        }
        var batch = new List<T>(BatchSize);
        await using (var reader = await command.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
            {
                batch.Add(map(reader));
                if (batch.Count == BatchSize)
                {
                    await table.AddRangeAsync(batch);
                    await context.SaveChangesAsync();
                    batch.Clear();
                }
            }
        }
        await table.AddRangeAsync(batch);
        await context.SaveChangesAsync();
    }
}
