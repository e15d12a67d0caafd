/*
 * Builds a message record between a sender and a recipient, where each party is given either as a
 * User, whose id, display name and email are copied in, or as plain name and email strings. Every
 * constructor creates a fresh NotificationId from Guid.NewGuid and, apart from the parameterless
 * one, hands its arguments to ConstructNotification. That method fills both parties, the subject,
 * the body, the optional parent id and the send time, and resets the delivery and read state.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Domain.Notifications
{
    public class Notification : Entity<NotificationId>
    {
        public Guid? FromUserId { get; set; }
        public string FromDisplayName { get; set; }
        public string FromEmail { get; set; }


        public Guid? ToUserId { get; set; }
        public string ToDisplayName { get; set; }
        public string ToEmail { get; set; }

        public int? ParentId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public DateTime CreatedOn { get; set; }
        public bool IsDelivered { get; set; }
        public DateTime? DeliveredOn { get; set; }

        public string DeletedBy { get; set; }
        public DateTime? DeletedOn { get; set; }
        public bool IsDeleted { get; set; }


        public DateTime? SendOn { get; set; }
        public bool IsRead { get; set; }

        /// <summary>
        /// Only the id is set here, so every other property keeps its default: null strings, false
        /// flags and DateTime.MinValue for CreatedOn.
        /// </summary>
        public Notification() : base(new NotificationId(Guid.NewGuid())) { }

        public Notification(User to, string subject, string body)
            : base(new NotificationId(Guid.NewGuid()))
        {
            // With no sender, FromUserId becomes null and the sender name and email become empty
            // strings.
            ConstructNotification(null, "", "", to, "", "", subject, body);
        }


        public Notification(User to, string subject, string body, DateTime sendOn)
            : base(new NotificationId(Guid.NewGuid()))
        {
            // The parentId argument is passed as null only so that sendOn can reach its positional
            // slot.
            ConstructNotification(null, "", "", to, "", "", subject, body, null, sendOn);
        }

        public Notification(User from, User to, string subject, string body)
            : base(new NotificationId(Guid.NewGuid()))
        {
            ConstructNotification(from, "", "", to, "", "", subject, body, null);
        }

        public Notification(User? from, User to, string subject, string body, int? parentId)
            : base(new NotificationId(Guid.NewGuid()))
        {
            ConstructNotification(from, "", "", to, "", "", subject, body, parentId);
        }

        /// <summary>
        /// The recipient has no User here, so ToUserId stays null and only the given name and email
        /// identify them.
        /// </summary>
        public Notification(string toDisplayName, string toEmail, string subject, string body)
            : base(new NotificationId(Guid.NewGuid()))
        {
            ConstructNotification(null, "", "", null, toDisplayName, toEmail, subject, body);
        }
        public Notification(string toDisplayName, string toEmail, string subject, string body, DateTime sendOn)
            : base(new NotificationId(Guid.NewGuid()))
        {
            ConstructNotification(null, "", "", null, toDisplayName, toEmail, subject, body, null, sendOn);
        }

        public Notification(string fromDisplayName, string fromEmail, string toDisplayName, string toEmail,
            string subject, string body) : base(new NotificationId(Guid.NewGuid()))
        {
            ConstructNotification(null, fromDisplayName, fromEmail, null,
                toDisplayName, toEmail, subject, body);
        }



        /// <summary>
        /// A non-null User always wins over the matching string arguments, which are then ignored.
        /// Deletion fields are never touched, so they keep their defaults.
        /// </summary>
        private void ConstructNotification(User? from, string fromDisplayName, string fromEmail, User? to, string toDisplayName, string toEmail,
            string subject, string body
            , int? parentId = null, DateTime? sendOn = null)
        {
            if (from is not null)
            {
                // The values are read once at construction, so later changes to the User's
                // properties do not flow into this record.
                FromUserId = from.Id.Value;
                FromDisplayName = from.DisplayName;
                FromEmail = from.Email.Value;
            }
            else
            {
                FromUserId = null;
                FromDisplayName = fromDisplayName;
                FromEmail = fromEmail;
            }

            if (to is not null)
            {
                ToUserId = to.Id.Value;
                ToDisplayName = to.DisplayName;
                ToEmail = to.Email.Value;
            }
            else
            {
                ToUserId = null;
                ToDisplayName = toDisplayName;
                ToEmail = toEmail;
            }


            Subject = subject;
            Body = body;
            ParentId = parentId;

            // SendOn falls back to CreatedOn, so it is never null after this method. For example,
            // a notification built at 10:00 UTC without sendOn gets SendOn 10:00 UTC, while a
            // passed sendOn is stored as given, with no UTC conversion.
            CreatedOn = DateTime.UtcNow;
            if (sendOn.HasValue) SendOn = sendOn;
            else SendOn = CreatedOn;
            // Every newly built notification starts undelivered, with no delivery time, and
            // unread.
            IsDelivered = false;
            DeliveredOn = null;
            IsRead = false;
        }
    }
}
