using MediatR;
using MIS.Domain.Abstractions;

namespace MIS.Application.Abstractions.Messaging;

public interface ICommand : IRequest<Result>, IBaseCommand
{
}

public interface ICommand<TResponse> : IRequest<Result<TResponse>>, IBaseCommand
{
}

/// <summary>
/// Marks the requests that ValidationBehavior runs their validators for.
/// </summary>
public interface IBaseCommand
{
}
