using MIS.Domain.Abstractions;

namespace MIS.Domain.Users.UserRevenueOffice
{
    /// <summary>
    /// Links a user to one revenue office code per record, as UserAgency does for agencies. The
    /// class shares its namespace's name, so callers outside it name it
    /// MIS.Domain.Users.UserRevenueOffice.UserRevenueOffice or import the namespace.
    /// </summary>
    public class UserRevenueOffice : Entity<UserRevenueOfficeId>
    {
        public Guid UserId { get; private set; }

        public string RevenueOfficeCode { get; private set; }

        public DateTime CreatedDate { get; set; }

        public bool IsActive { get; set; }

        public string? CreatedBy { get; set; }

        public UserRevenueOffice(Guid userId, string revenueOfficeCode)
        {
            SetLink(userId, revenueOfficeCode);
        }

        public UserRevenueOffice(UserRevenueOfficeId id, Guid userId, string revenueOfficeCode)
            : base(id)
        {
            SetLink(userId, revenueOfficeCode);
        }

        /// <summary>
        /// Parameterless constructor for EF Core or serialization purposes.
        /// </summary>
        public UserRevenueOffice() { }

        private void SetLink(Guid userId, string revenueOfficeCode)
        {
            if (userId == Guid.Empty)
            {
                throw new ArgumentException("UserId cannot be empty.", nameof(userId));
            }

            if (string.IsNullOrWhiteSpace(revenueOfficeCode))
            {
                throw new ArgumentException("RevenueOfficeCode cannot be null or empty.", nameof(revenueOfficeCode));
            }

            UserId = userId;
            RevenueOfficeCode = revenueOfficeCode;
        }
    }
}
