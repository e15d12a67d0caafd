namespace MIS.Domain.Notifications;

/// <summary>
/// Defines the <see cref="NotificationId"/> strongly-typed identifier.
/// </summary>
public sealed record NotificationId(Guid Value);
