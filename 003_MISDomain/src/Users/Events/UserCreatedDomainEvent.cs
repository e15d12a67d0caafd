/*
 * Immutable IDomainEvent record whose only payload is a UserId, compared by value.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Users.Events;

public sealed record UserCreatedDomainEvent(UserId UserId) : IDomainEvent;
