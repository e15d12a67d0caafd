namespace MIS.Domain.Notifications;

/// <summary>
/// Stages notifications on the unit of work; the e-mail goes out once the created event is
/// published after the save.
/// </summary>
public interface INotificationRepository
{
    Notification AddNotification(Notification notification);

    Notification GetNotification(Guid notificationId);
}
