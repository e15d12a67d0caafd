using System.ComponentModel.DataAnnotations.Schema;
using MIS.Domain.Abstractions;

namespace MIS.Domain.Users;

/// <summary>
/// An account of the program, stored in Users and tied to its ASP.NET Identity login through
/// IdentityId. The e-mail address is also the user name. Password, Roles and the scoping codes are
/// carried in memory only and never stored in this table.
/// </summary>
public class User : Entity<UserId>
{
    public User(UserId id, FirstName firstName, LastName lastName, Email email, string password)
        : base(id)
    {
        FirstName = firstName;
        LastName = lastName;
        Email = email;
        Username = email.Value;
        DisplayName = $"{firstName.Value} {lastName.Value}";
        Password = password;
        CreatedOn = DateTime.UtcNow;
    }

    private User()
    {
    }

    public FirstName FirstName { get; private set; }

    public LastName LastName { get; private set; }

    public Email Email { get; private set; }

    public string Username { get; private set; }

    public string? DisplayName { get; private set; }

    public string? PhoneNumber { get; set; }

    public string? BranchID { get; set; }

    public string? IdentityId { get; private set; }

    public bool SuppressNotification { get; private set; }

    public bool TwoFactorRequired { get; set; }

    public string? TwoFactorCode { get; set; }

    public DateTime? TwoFactorExpiry { get; set; }

    public DateTime? LastLoginOn { get; set; }

    public string? LastIPAddress { get; set; }

    public bool IsDeleted { get; set; }

    public string? DeletedBy { get; set; }

    public DateTime? DeletedOn { get; set; }

    public string? CreatedBy { get; set; }

    public DateTime CreatedOn { get; private set; }

    public string? ModifiedBy { get; set; }

    public DateTime? ModifiedOn { get; set; }

    public ICollection<UserRole> UserRoles { get; private set; } = new List<UserRole>();

    /// <summary>
    /// Plain password on its way to the identity store; callers blank it once it is used.
    /// </summary>
    [NotMapped]
    public string? Password { get; set; }

    [NotMapped]
    public bool EmailConfirmed { get; set; }

    [NotMapped]
    public bool IsAuthenticated { get; set; }

    /// <summary>
    /// The user's roles as loaded by the repositories from the UserRoles rows.
    /// </summary>
    [NotMapped]
    public List<Role> Roles { get; set; } = new();

    [NotMapped]
    public List<string> LocationCodes { get; set; } = new();

    [NotMapped]
    public List<string> AgencyCodes { get; set; } = new();

    public void SetIdentityId(string identityId)
    {
        IdentityId = identityId;
    }

    /// <summary>
    /// Replaces the profile details; a null display name is rebuilt from the new first and last
    /// names. The user name follows the e-mail address.
    /// </summary>
    public void UpdateUser(FirstName firstName, LastName lastName, Email email, string? phoneNumber,
        string? displayName, bool suppressNotification, bool twoFactorRequired)
    {
        FirstName = firstName;
        LastName = lastName;
        Email = email;
        Username = email.Value;
        PhoneNumber = phoneNumber;
        DisplayName = displayName ?? $"{firstName.Value} {lastName.Value}";
        SuppressNotification = suppressNotification;
        TwoFactorRequired = twoFactorRequired;
        ModifiedOn = DateTime.UtcNow;
    }

    /// <summary>
    /// Drops the roles named in <see cref="UserRoleUtility.ExcludedRoles"/> (and any empty entry)
    /// from <see cref="Roles"/> before the user is handed to a client.
    /// </summary>
    public void FilterExcludedRoles()
    {
        Roles.RemoveAll(role => role is null || UserRoleUtility.ExcludedRoles.Contains(role.Name));
    }
}
