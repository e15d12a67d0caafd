// Stand-in for the StoredProcedureEFCore package, which no registry here serves.
// Runs a stored procedure over the context's own connection with System.Data.Common only, so it
// works with any ADO.NET provider (SqlClient, MySqlConnector).
using System.Data;
using System.Data.Common;
using System.Globalization;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace StoredProcedureEFCore;

public static class StoredProcedureExtensions
{
    /// <summary>
    /// Prepares a stored-procedure command on the context's connection, with the context's command
    /// timeout and current transaction.
    /// </summary>
    public static StoredProcedure LoadStoredProc(this DbContext context, string name)
    {
        var command = context.Database.GetDbConnection().CreateCommand();
        command.CommandText = name;
        command.CommandType = CommandType.StoredProcedure;
        if (context.Database.GetCommandTimeout() is int timeout)
            command.CommandTimeout = timeout;
        command.Transaction = context.Database.CurrentTransaction?.GetDbTransaction();
        return new StoredProcedure(command);
    }

    /// <summary>
    /// The value of the column named <paramref name="column"/> (case ignored) as
    /// <typeparamref name="T"/>; default when the column is missing or holds DBNull.
    /// </summary>
    public static T GetColumnOrDefault<T>(this IDataRecord record, string column)
    {
        for (var i = 0; i < record.FieldCount; i++)
        {
            if (!string.Equals(record.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                continue;

            var value = record.GetValue(i);
            if (value is DBNull)
                return default!;
            if (value is T typed)
                return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
        return default!;
    }
}

/// <summary>A stored-procedure command being built and run; disposing it disposes the command.</summary>
public sealed class StoredProcedure : IDisposable
{
    private readonly DbCommand _command;

    internal StoredProcedure(DbCommand command) => _command = command;

    /// <summary>Adds a parameter by name; null is sent as DBNull.</summary>
    public StoredProcedure WithSqlParam(string name, object? value)
    {
        var parameter = _command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value ?? DBNull.Value;
        _command.Parameters.Add(parameter);
        return this;
    }

    /// <summary>The underlying provider command.</summary>
    public DbCommand GetCommand() => _command;

    /// <summary>
    /// Runs the procedure and maps each row of the first result set with <paramref name="map"/>.
    /// The connection is opened if needed and closed again only if it was opened here.
    /// </summary>
    public async Task<List<T>> ExecuteStoredProc<T>(Func<DbDataReader, T> map)
    {
        var connection = _command.Connection!;
        var opened = connection.State != ConnectionState.Open;
        if (opened)
            await connection.OpenAsync();
        try
        {
            var rows = new List<T>();
            await using var reader = await _command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
                rows.Add(map(reader));
            return rows;
        }
        finally
        {
            if (opened)
                await connection.CloseAsync();
        }
    }

    public void Dispose() => _command.Dispose();
}
