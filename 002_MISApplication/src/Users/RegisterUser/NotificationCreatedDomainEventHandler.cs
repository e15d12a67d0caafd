/*
 * Handles a NotificationCreatedDomainEvent by loading the stored notification by its id and
 * emailing its subject and body to its ToEmail address. If no notification is found, the event is
 * ignored without an error.
 */
using MediatR;
using MIS.Domain.Users.Events;
using MIS.Application.Abstractions.Email;
using MIS.Domain.Users;
using MIS.Domain.Notifications;
namespace MIS.Application.Users.RegisterUser;

internal sealed class NotificationCreatedDomainEventHandler
    : INotificationHandler<NotificationCreatedDomainEvent>
{
    private readonly INotificationRepository _notificationRepository;
    private readonly IEmailService _emailService;
    public NotificationCreatedDomainEventHandler(
        INotificationRepository userRepository,
        IEmailService emailService)
    {
        _notificationRepository = userRepository;
        _emailService = emailService;
    }
    public async Task Handle(NotificationCreatedDomainEvent notification, CancellationToken cancellationToken)
    {

        // The lookup is synchronous and is given the id's underlying Value rather than the typed
        // id.
        Notification noti = _notificationRepository.GetNotification(notification.NotificationId.Value);

        if (noti is null)
            return;

        await _emailService.SendAsync(new Email(noti.ToEmail), noti.Subject, noti.Body);


    }
}
