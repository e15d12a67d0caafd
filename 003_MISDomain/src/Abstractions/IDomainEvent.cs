using MediatR;

namespace MIS.Domain.Abstractions;

/// <summary>
/// Something that happened to an entity, published to its handlers after the change is saved.
/// </summary>
public interface IDomainEvent : INotification
{
}
