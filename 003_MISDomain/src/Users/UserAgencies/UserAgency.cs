using MIS.Domain.Abstractions;

namespace MIS.Domain.Users.UserAgencies
{
    /// <summary>
    /// A user is tied to exactly one agency code per record; UserId and AgencyCode can only change
    /// through the constructors and UpdateAgencyCode, so their validation cannot be bypassed after
    /// construction.
    /// </summary>
    public class UserAgency : Entity<UserAgencyId>
    {
        // Property: User ID associated with the agency
        public Guid UserId { get; private set; }

        // Property: Agency Code (string-based, single agency)
        public string AgencyCode { get; private set; }

        /// <summary>
        /// CreatedDate, IsActive and CreatedBy are never set by the constructors; they keep default
        /// values (DateTime.MinValue, false, null) until a caller assigns them.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        public bool IsActive { get; set; }
        public string? CreatedBy { get; set; }

        /// <summary>
        /// Constructor to initialize a new UserAgency record.
        /// </summary>
        /// <param name="userId">The ID of the user.</param>
        /// <param name="agencyCode">The code of the agency.</param>
        public UserAgency(Guid userId, string agencyCode)
        {
            // Guid.Empty is rejected because it cannot identify a real user.
            if (userId == Guid.Empty)
            {
                throw new ArgumentException("UserId cannot be empty.", nameof(userId));
            }

            // Whitespace-only codes such as "   " are rejected as well as null and "".
            if (string.IsNullOrWhiteSpace(agencyCode))
            {
                throw new ArgumentException("AgencyCode cannot be null or empty.", nameof(agencyCode));
            }
            UserId = userId;
            AgencyCode = agencyCode;
            
        }

        /// <summary>
        /// Constructor to initialize a UserAgency record with a specific UserAgencyId.
        /// </summary>
        /// <param name="id">The unique ID for this record.</param>
        /// <param name="userId">The ID of the user.</param>
        /// <param name="agencyCode">The code of the agency.</param>
        public UserAgency(UserAgencyId id, Guid userId, string agencyCode)
            : base(id) // Pass the UserAgencyId to the base constructor
        {
            // Same checks as the id-less constructor, so both creation paths enforce identical
            // rules.
            if (userId == Guid.Empty)
            {
                throw new ArgumentException("UserId cannot be empty.", nameof(userId));
            }

            if (string.IsNullOrWhiteSpace(agencyCode))
            {
                throw new ArgumentException("AgencyCode cannot be null or empty.", nameof(agencyCode));
            }

            UserId = userId;
            AgencyCode = agencyCode;
        }

        /// <summary>
        /// Parameterless constructor for EF Core or serialization purposes.
        /// </summary>
        public UserAgency() { }

        /// <summary>
        /// Updates the agency code
        /// </summary>
        /// <param name="newAgencyCode">The new agency code.</param>
        public void UpdateAgencyCode(string newAgencyCode)
        {
            // Invalid input throws before assignment, so the existing code stays unchanged on
            // failure.
            if (string.IsNullOrWhiteSpace(newAgencyCode))
            {
                throw new ArgumentException("AgencyCode cannot be null or empty.", nameof(newAgencyCode));
            }
            AgencyCode = newAgencyCode;
        }
    }
}
