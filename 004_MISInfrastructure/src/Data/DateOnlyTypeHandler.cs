/*
 * Lets Dapper map DateOnly values: reading casts the raw value to DateTime and keeps its date
 * part, and writing sends the value as a Date-typed parameter.
 */
using System.Data;
using Dapper;

namespace MIS.Infrastructure.Data;

internal sealed class DateOnlyTypeHandler : SqlMapper.TypeHandler<DateOnly>
{
    public override DateOnly Parse(object value) =>
        DateOnly.FromDateTime((DateTime)value);

    public override void SetValue(IDbDataParameter parameter, DateOnly value)
    {
        parameter.DbType = DbType.Date;
        parameter.Value = value;
    }
}
