/*
 * Reacts to UserCreatedDomainEvent by composing a localized email for the new user and storing it
 * as a Notification. It reloads the user by id, fills the subject and body templates by replacing
 * bracketed placeholders with the site name, login URL, display name and email, then adds the
 * notification and saves through the unit of work.
 */
using MediatR;
using MIS.Application.Abstractions.AppSettings;
using MIS.Application.Abstractions.Localization;
using MIS.Domain.Abstractions;
using MIS.Domain.Notifications;
using MIS.Domain.Users;
using MIS.Domain.Users.Events;

namespace MIS.Application.Users.RegisterUser;

internal sealed class UserCreatedDomainEventHandler : INotificationHandler<UserCreatedDomainEvent>
{
    private readonly IUserRepository _userRepository;
    private readonly ILocalizationService _localizationService;
    private readonly IAppSettings _appSettings;
    private readonly INotificationRepository _notifications;
    private readonly IUnitOfWork _unitOfWork;
    /// <summary>
    /// Read once from MerchantCode in the constructor and used for every [SiteName] placeholder.
    /// </summary>
    private string siteName;
    public UserCreatedDomainEventHandler(
        IUserRepository userRepository,
        ILocalizationService localizationService,
        IAppSettings appSettings,
        INotificationRepository notifications,
        IUnitOfWork unitOfWork)
    {
        _userRepository = userRepository;
        _localizationService = localizationService;
        _appSettings = appSettings;
        siteName = _appSettings.MerchantCode;
        _notifications = notifications;
        _unitOfWork = unitOfWork;
    }
    public async Task Handle(UserCreatedDomainEvent notification, CancellationToken cancellationToken)
    {
        var user = await _userRepository.GetByIdAsync(notification.UserId, cancellationToken);
        // An unknown user id ends the handler without saving anything.
        if (user is null) return;

        // Users with SuppressNotification set get no email, but the save below still runs.
        if (!user.SuppressNotification)
        {
            // The login link is ServiceBaseUrl with "/login" appended, so a base of X gives
            // X/login.
            var url = _appSettings.ServiceBaseUrl + "/login";
            var subject = _localizationService.GetString("NoVerificationEmailSubject");
            subject = subject.Replace("[SiteName]", siteName);

            // Replace is literal and case-sensitive: each placeholder is replaced everywhere it
            // occurs, and one absent from the template leaves the text unchanged.
            string body = _localizationService.GetString("NoVerificationEmailBody");
            body = body.Replace("[UserDisplayName]", user.DisplayName);
            body = body.Replace("[URL]", url);
            body = body.Replace("[SiteName]", siteName);
            body = body.Replace("[Username]", user.Email.Value);

            var notification1 = new Domain.Notifications.Notification(user, subject, body);
            _notifications.AddNotification(notification1);
        }
        // Commits the added notification, if any, in one save.
        await _unitOfWork.SaveChangesAsync(cancellationToken);
    }
}
