// Stand-in for the EFCore.BulkExtensions package, which no registry here serves.
// Inserts through EF in batches and leaves the inserted rows untracked afterwards.
using Microsoft.EntityFrameworkCore;

namespace EFCore.BulkExtensions;

public static class DbContextBulkExtensions
{
    private const int BatchSize = 2000;

    /// <summary>Inserts <paramref name="entities"/> in batches, saving each batch.</summary>
    public static async Task BulkInsertAsync<T>(this DbContext context, IEnumerable<T> entities) where T : class
    {
        var detectChanges = context.ChangeTracker.AutoDetectChangesEnabled;
        context.ChangeTracker.AutoDetectChangesEnabled = false;
        try
        {
            foreach (var batch in entities.Chunk(BatchSize))
            {
                context.Set<T>().AddRange(batch);
                await context.SaveChangesAsync();
                // Detached so the context does not keep every inserted row in memory.
                foreach (var entity in batch)
                    context.Entry(entity).State = EntityState.Detached;
            }
        }
        finally
        {
            context.ChangeTracker.AutoDetectChangesEnabled = detectChanges;
        }
    }
}
