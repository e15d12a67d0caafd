/*
 * Immutable IDomainEvent record whose only payload is a NotificationId, compared by value.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Notifications;

namespace MIS.Domain.Users.Events;

public sealed record NotificationCreatedDomainEvent(NotificationId NotificationId) : IDomainEvent;
