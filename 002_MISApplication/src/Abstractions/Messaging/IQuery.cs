using MediatR;
using MIS.Domain.Abstractions;

namespace MIS.Application.Abstractions.Messaging;

/// <summary>
/// Queries carry validators too (date ranges and the like), so they pass ValidationBehavior as
/// commands do.
/// </summary>
public interface IQuery<TResponse> : IRequest<Result<TResponse>>, IBaseCommand
{
}

public interface IQueryHandler<TQuery, TResponse> : IRequestHandler<TQuery, Result<TResponse>>
    where TQuery : IQuery<TResponse>
{
}
