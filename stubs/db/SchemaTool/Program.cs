// Stand-in's schema builder: stands in for the SQL Server migrations on the MariaDB stand-in.
// Registers the program's DbContexts through AddInfrastructure (DatabaseProvider=MySql, every connection on the
// given database), takes each context's own create script, swaps SQL Server-only column types for MariaDB ones and
// runs it statement by statement; what another context already made ("already exists") is skipped.
// Usage: dotnet run -- "Server=...;Database=...;User ID=...;Password=..."
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MIS.Infrastructure;
using MySqlConnector;

string connectionString = args.Length > 0 ? args[0] : throw new ArgumentException("connection string expected");

var settings = new Dictionary<string, string?> { ["DatabaseProvider"] = "MySql" };
foreach (string name in new[] { "Application", "User", "TaxSmartSuite", "CollectionProvider", "RegistrationProvider",
             "SelfServiceProvider", "PaymentOnlineProvider", "DratetraBudget", "Assessment" })
{
    settings[$"ConnectionStrings:{name}"] = connectionString;
}
IConfiguration configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();

var services = new ServiceCollection();
services.AddLogging();
services.AddInfrastructure(configuration);
Type[] contextTypes = services.Select(s => s.ServiceType)
    .Where(t => typeof(DbContext).IsAssignableFrom(t) && t != typeof(DbContext))
    .Distinct().ToArray();

using ServiceProvider provider = services.BuildServiceProvider();
using var connection = new MySqlConnection(connectionString);
connection.Open();

// MariaDB errors meaning "made already": table/column/key/constraint exists, duplicate entry of seeded data.
var alreadyThere = new HashSet<MySqlErrorCode>
{
    MySqlErrorCode.TableExists, MySqlErrorCode.DuplicateKeyName, MySqlErrorCode.DuplicateFieldName,
    MySqlErrorCode.DuplicateKeyEntry, MySqlErrorCode.DuplicateKey, MySqlErrorCode.ForeignDuplicateKey,
    (MySqlErrorCode)1826, // duplicate foreign key constraint name
};
int failures = 0;
foreach (Type contextType in contextTypes)
{
    using IServiceScope scope = provider.CreateScope();
    string script;
    try
    {
        var context = (DbContext)scope.ServiceProvider.GetRequiredService(contextType);
        script = context.Database.GenerateCreateScript();
    }
    catch (Exception ex)
    {
        Console.Error.WriteLine($"{contextType.Name}: model not built: {ex.Message}");
        failures++;
        continue;
    }

    int applied = 0;
    foreach (string statement in Regex.Split(script, @";\s*\r?\n(?=\s*\r?\n|\s*$)").Select(s => s.Trim()).Where(s => s.Length > 0))
    {
        string sql = ToMariaDb(statement);
        try
        {
            using var command = new MySqlCommand(sql, connection);
            command.ExecuteNonQuery();
            applied++;
        }
        catch (MySqlException ex) when (alreadyThere.Contains((MySqlErrorCode)ex.Number))
        {
        }
        catch (MySqlException ex)
        {
            Console.Error.WriteLine($"{contextType.Name}: {ex.Message}\n{sql}\n");
            failures++;
        }
    }
    Console.WriteLine($"{contextType.Name}: {applied} statements applied");
}
return failures == 0 ? 0 : 1;

// SQL Server store types named in the configurations, as MariaDB types.
static string ToMariaDb(string sql)
{
    (string Pattern, string Replacement)[] swaps =
    {
        (@"\bn?varchar\s*\(\s*max\s*\)", "longtext"),
        (@"\bvarbinary\s*\(\s*max\s*\)", "longblob"),
        (@"\bnvarchar\s*\(", "varchar("),
        (@"\bnchar\s*\(", "char("),
        (@"\bntext\b", "longtext"),
        (@"\bdatetime2\s*\(\s*\d+\s*\)|\bdatetime2\b|\bdatetimeoffset\b|\bsmalldatetime\b", "datetime(6)"),
        (@"\buniqueidentifier\b", "char(36)"),
        (@"\bbit\b", "tinyint(1)"),
        (@"\bsmallmoney\b(\s*\(\d+\s*,\s*\d+\))?", "decimal(10,4)"),
        (@"\bmoney\b(\s*\(\d+\s*,\s*\d+\))?", "decimal(19,4)"),
        (@"\bimage\b", "longblob"),
        (@"\bgetdate\(\)|\bgetutcdate\(\)|\bsysdatetime\(\)", "current_timestamp(6)"),
        (@"\bnewid\(\)", "uuid()"),
    };
    if (sql.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
    {
        return sql;
    }
    sql = Regex.Replace(sql, @"^CREATE TABLE (?!IF NOT EXISTS)", "CREATE TABLE IF NOT EXISTS ");
    // T-SQL's [name] in computed columns and filters.
    sql = Regex.Replace(sql, @"\[(\w+)\]", "`$1`");
    foreach ((string pattern, string replacement) in swaps)
    {
        sql = Regex.Replace(sql, pattern, replacement, RegexOptions.IgnoreCase);
    }
    // Long varchar columns would pass MariaDB's 65535-byte row limit.
    return Regex.Replace(sql, @"\bvarchar\((\d+)\)", m => int.Parse(m.Groups[1].Value) > 1000 ? "longtext" : m.Value);
}
