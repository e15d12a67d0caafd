/*
 * Creates ADO.NET connections for SQL Server or MySQL and wraps common Dapper calls, so callers
 * pass only command text, parameters and an optional connection string. Most helpers make a
 * private connection for each call and dispose it before returning; Dapper opens it for the
 * command and closes it afterwards. Only GetDbConnection, CreateConnection and
 * GetMultipleResultAsync hand a connection outward, and those connections stay in a list until
 * Dispose. The factory must therefore live longer than anything that reads from them.
 */
using System.Data;
using System.Data.Common;
using Dapper;
using Microsoft.Data.SqlClient;
using MIS.Application.Abstractions.Data;
using MySqlConnector;

namespace MIS.Infrastructure.Data;

/// <summary>
/// Opens connections of the configured provider (SqlServer, or MySql for the stand-in database)
/// and runs Dapper over them. The default connection is the "Application" connection string.
/// Connections handed out by GetDbConnection or kept for a grid reader are closed on Dispose.
/// </summary>
internal sealed class SqlConnectionFactory : ISqlConnectionFactory
{
    private readonly string _defaultConnectionString;
    private readonly bool _useMySql;
    /// <summary>
    /// Nothing synchronizes this list. It holds every connection that GetDbConnection returns until
    /// Dispose, however long the factory lives.
    /// </summary>
    private readonly List<DbConnection> _openConnections = new();

    public SqlConnectionFactory(string defaultConnectionString, bool useMySql)
    {
        _defaultConnectionString = defaultConnectionString;
        _useMySql = useMySql;
    }

    public DbConnection GetDbConnection(string? connectionString = null)
    {
        // The connection comes back closed; the caller either opens it or lets Dapper open it for
        // each command.
        var connection = NewConnection(connectionString);
        _openConnections.Add(connection);
        return connection;
    }

    public IDbConnection CreateConnection() => GetDbConnection();

    public async Task<T> GetAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        // Returns default(T) when the command yields no rows, and the first row when it yields
        // several.
        return await connection.QueryFirstOrDefaultAsync<T>(procedureName, parameters, commandType: commandType);
    }

    public async Task<List<T>> GetAllAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        return (await connection.QueryAsync<T>(procedureName, parameters, commandType: commandType)).ToList();
    }

    public async Task<SqlMapper.GridReader> GetMultipleResultAsync(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        var connection = GetDbConnection(connectionString);
        // The connection cannot be disposed here, because the grid reader keeps reading from it
        // after this method returns; the factory's Dispose releases it instead.
        return await connection.QueryMultipleAsync(procedureName, parameters, commandType: commandType);
    }

    public async Task<int> QuerySingleAsync(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        // QuerySingleAsync throws unless exactly one row comes back.
        return await connection.QuerySingleAsync<int>(procedureName, parameters, commandType: commandType);
    }

    public async Task<T> QuerySingleAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        return await connection.QuerySingleAsync<T>(procedureName, parameters, commandType: commandType);
    }

    public async Task<T> QueryFirstOrDefaultAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        return await connection.QueryFirstOrDefaultAsync<T>(procedureName, parameters, commandType: commandType);
    }

    public async Task<int> ExecuteAsync(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        // Returns the affected-row count that Dapper reports for the command.
        return await connection.ExecuteAsync(procedureName, parameters, commandType: commandType);
    }

    public async Task ExecuteMultipleAsync(string procedureName, List<DynamicParameters> parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null)
    {
        await using var connection = NewConnection(connectionString);
        // A transaction needs an open connection, so the connection is opened explicitly here
        // rather than left for Dapper to open.
        await connection.OpenAsync();
        await using var transaction = await connection.BeginTransactionAsync();
        foreach (var parameter in parameters)
        {
            // Every parameter set runs on the same connection and transaction. If one throws,
            // CommitAsync is never reached and disposing the transaction rolls back the earlier
            // runs. An empty list commits an empty transaction.
            await connection.ExecuteAsync(procedureName, parameter, transaction, commandType: commandType);
        }
        await transaction.CommitAsync();
    }

    public async Task SqlBulkCopy(DataTable dataTable, string tableName, string? connectionString = null)
    {
        // Bulk copy goes through SqlClient whatever _useMySql says. With no column mappings, it
        // matches DataTable columns to table columns by position.
        using var sqlBulkCopy = new Microsoft.Data.SqlClient.SqlBulkCopy(connectionString ?? _defaultConnectionString)
        {
            DestinationTableName = tableName
        };
        await sqlBulkCopy.WriteToServerAsync(dataTable);
    }

    private DbConnection NewConnection(string? connectionString) => _useMySql
        ? new MySqlConnection(connectionString ?? _defaultConnectionString)
        : new SqlConnection(connectionString ?? _defaultConnectionString);

    public void Dispose()
    {
        foreach (var connection in _openConnections)
        {
            connection.Dispose();
        }
        // Clearing the list makes a second Dispose do nothing.
        _openConnections.Clear();
    }
}
