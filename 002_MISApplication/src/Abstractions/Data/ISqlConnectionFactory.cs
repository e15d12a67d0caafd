using Dapper;
using System.Collections.Generic;
using System.Data;

namespace MIS.Application.Abstractions.Data;

/// <summary>
/// Dapper-based data access; disposable, so it should be disposed by whoever creates it.
/// </summary>
public interface ISqlConnectionFactory : IDisposable
{
    /// <summary>
    /// A null connection string selects the default connection.
    /// </summary>
    System.Data.Common.DbConnection GetDbConnection(string? connectionString = null);

    /// <summary>
    /// [Legacy] Creates a database connection. Consider using GetDbConnection instead.
    /// </summary>
    IDbConnection CreateConnection();

    /// <summary>
    /// Every query method defaults to a stored procedure, so passing raw SQL requires
    /// CommandType.Text.
    /// </summary>
    Task<T> GetAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null);
    Task<List<T>> GetAllAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null);
    /// <summary>
    /// The grid reader must be read in result-set order before its connection is released.
    /// </summary>
    Task<SqlMapper.GridReader> GetMultipleResultAsync(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure, string? connectionString = null);

    /// <summary>
    /// The non-generic overload returns a single integer, for example a count or a new identity.
    /// </summary>
    Task<int> QuerySingleAsync(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure,
        string? connectionString = null);
    Task<T> QuerySingleAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure,
        string? connectionString = null);
    Task<T> QueryFirstOrDefaultAsync<T>(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure,
        string? connectionString = null);
    Task<int> ExecuteAsync(string procedureName, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure,
        string? connectionString = null);

    /// <summary>
    /// Executes a stored procedure on the database multiple times, runs it with different data for each run
    /// </summary>
    /// <param name="procedureName"></param>
    /// <param name="parameters"></param>
    /// <param name="commandType"></param>
    /// <param name="connectionString"></param>
    /// <returns></returns>
    Task ExecuteMultipleAsync(string procedureName, List<DynamicParameters> parameters, CommandType commandType = CommandType.StoredProcedure,
        string? connectionString = null);

    /// <summary>
    /// Bulk inserts the rows of a data table into a database table
    /// </summary>
    /// <param name="dataTable"></param>
    /// <param name="tableName"></param>
    /// <param name="connectionString"></param>
    /// <returns></returns>
    Task SqlBulkCopy(DataTable dataTable, string tableName, string? connectionString = null);
}
