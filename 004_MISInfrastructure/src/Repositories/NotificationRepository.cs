/*
 * Reads, adds, updates and deletes Notification rows through the ApplicationDbContext inherited
 * from Repository. Nothing here calls SaveChanges, so each change takes effect only when the
 * caller saves the context. The queries share one filtering rule. When both user ids are
 * Guid.Empty they return pending notifications: not delivered, not deleted, and with SendOn unset
 * or already past. Otherwise Guid.Empty in either id matches any user. Reads by id use the change
 * tracker unless tracking is turned off, and bulk deletion walks old delivered rows in batches of
 * 100.
 */
using MIS.Domain.Notifications;
using MIS.Domain.Users;
using MIS.Domain.Users.Events;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories;

internal sealed class NotificationRepository(ApplicationDbContext dbContext) : Repository<Notification, NotificationId>(dbContext),
    INotificationRepository
{
    private DbSet<Notification> _notifications = dbContext.Set<Notification>();

    public IEnumerable<Notification> GetNotifications(Guid fromUserId, Guid toUserId)
    {
        // Both ids empty selects the delivery queue. The else branch does not exclude delivered or
        // deleted rows, so toUserId set with fromUserId empty returns every notification to that
        // user from anyone.
        if (toUserId == Guid.Empty && fromUserId == Guid.Empty)
        {
            return _notifications
                .Where(item => item.IsDelivered == false && item.IsDeleted == false)
                .Where(item => item.SendOn == null || item.SendOn < DateTime.UtcNow)
                .ToList();
        }
        else
        {
            return _notifications
                .Where(item => item.ToUserId == toUserId || toUserId == Guid.Empty)             // Send To Everyone
                .Where(item => item.FromUserId == fromUserId || fromUserId == Guid.Empty)       // Send From Everyone
                .ToList();
        }
    }

    public IEnumerable<Notification> GetNotifications(Guid fromUserId, Guid toUserId, int count, bool isRead)
    {
        if (toUserId == Guid.Empty && fromUserId == Guid.Empty)
        {
            // Filtering and ordering run in the database, but Take comes after ToList, so every
            // match is loaded and the newest count are kept in memory. A count of zero yields an
            // empty sequence.
            return _notifications
                .Where(item => item.IsDelivered == false && item.IsDeleted == false)
                .Where(item => item.SendOn == null || item.SendOn < DateTime.UtcNow)
                .Where(item => item.IsRead == isRead)
                .OrderByDescending(item => item.CreatedOn)
                .ToList().Take(count);
        }
        else
        {
            return _notifications
                .Where(item => item.ToUserId == toUserId || toUserId == Guid.Empty)             // Send To Everyone
                .Where(item => item.FromUserId == fromUserId || fromUserId == Guid.Empty)       // Send From Everyone
                .Where(item => item.IsRead == isRead)
                .OrderByDescending(item => item.CreatedOn)
                .ToList().Take(count);
        }
    }

    public int GetNotificationCount(Guid fromUserId, Guid toUserId, bool isRead)
    {
        // Counting happens after ToList, so matching rows are loaded before being counted.
        if (toUserId == Guid.Empty && fromUserId == Guid.Empty)
        {
            return _notifications
                .Where(item => item.IsDelivered == false && item.IsDeleted == false)
                .Where(item => item.SendOn == null || item.SendOn < DateTime.UtcNow)
                .Where(item => item.IsRead == isRead)
                .ToList().Count();
        }
        else
        {
            return _notifications
                .Where(item => item.ToUserId == toUserId || toUserId == Guid.Empty)             // Send To Everyone
                .Where(item => item.FromUserId == fromUserId || fromUserId == Guid.Empty)       // Send From Everyone
                .Where(item => item.IsRead == isRead)
                .ToList().Count();
        }
    }

    public Notification AddNotification(Notification notification)
    {
        try
        {
            // The created event is attached to the entity before it is tracked, and the same
            // instance is returned in every case.
            notification.RaiseDomainEvent(new NotificationCreatedDomainEvent(notification.Id));
            DbContext.Add(notification);
        }
        catch (Exception)
        {
        }
        return notification;
    }

    public Notification UpdateNotification(Notification notification)
    {
        // Marking the whole entry Modified makes the next save write every column, and it attaches
        // the entity if it was detached.
        _notifications.Entry(notification).State = EntityState.Modified;
        return notification;
    }

    public Notification GetNotification(Guid notificationId)
    {
        return GetNotification(notificationId, true);
    }

    public Notification GetNotification(Guid notificationId, bool tracking)
    {
        if (tracking)
        {
            // Find returns an already tracked instance without a query when one exists, and the
            // result stays tracked for later updates.
            return DbContext.Find<Notification>(new NotificationId(notificationId));
        }
        // Without tracking, the key is compared through Id.Value, and null is returned when
        // nothing matches.
        return _notifications.AsNoTracking().FirstOrDefault(item => item.Id.Value == notificationId);
    }

    public void DeleteNotification(Guid notificationId)
    {
        var entity = _notifications.Find(new NotificationId(notificationId));
        DbContext.Remove(entity);
    }

    public int DeleteNotifications(int age)
    {
        int number = 0;

        // For age 30, rows sent from Guid.Empty and delivered more than 30 days before now
        // qualify.
        DateTime purgeDate = DateTime.UtcNow.AddDays(-1 * age);

        var entities = _notifications
            .Where(item => item.FromUserId == Guid.Empty && item.IsDelivered && item.DeliveredOn < purgeDate).OrderBy(item => item.DeliveredOn).Take(100).ToList();

        // RemoveRange only marks rows for deletion, so until the context is saved the same query
        // still returns them, and Skip(number) moves past batches already marked. With 250 matches
        // the batches are 100, 100 and 50, an empty fetch ends the loop, and 250 is returned.
        while (entities.Count() > 0)
        {
            number += entities.Count();
            DbContext.RemoveRange(entities);
            entities = _notifications
                .Where(item => item.FromUserId == Guid.Empty && item.IsDelivered && item.DeliveredOn < purgeDate).OrderBy(item => item.DeliveredOn).Skip(number).Take(100).ToList();
        }
        return number;
    }
}
