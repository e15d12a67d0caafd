/*
 * Stores and loads User entities through the application's EF Core context, keeping the UserRole
 * join rows in step with each user's Roles list. Add rebuilds the join rows from Roles before
 * tracking the user. Every single-user lookup fills Roles afterwards from the injected
 * IUserRoleRepository, while GetUsersAsync fills it from eagerly loaded UserRole rows. Changes are
 * only marked on the context here; nothing in this class saves them.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

using Email = MIS.Domain.Users.Email;

/// <summary>
/// Users are read through the context's User set, and role links for single-user lookups come from
/// a separate repository.
/// </summary>
internal sealed class UserRepository : Repository<User, UserId>, IUserRepository
{
    private readonly DbSet<User> _users;
    private readonly IUserRoleRepository _userRoleRepository;
    
    public UserRepository(ApplicationDbContext dbContext, IUserRoleRepository userRoleRepository)
        : base(dbContext)
    {
        _users = dbContext.Set<User>();
        _userRoleRepository = userRoleRepository;
    }

    public override void Add(User user)
    {
        if (user == null)
        {
            throw new ArgumentNullException(nameof(user));
        }

        // Roles is treated as the source of truth: a user with Roles {Registered} ends up with
        // exactly one UserRole (user.Id, Registered.Id).
        user.UserRoles.Clear(); // Remove any existing UserRoles to avoid duplicates

        foreach (var role in user.Roles)
        {
            // A role not yet known to the context is attached, which EF Core tracks as Unchanged,
            // so it is treated as an existing row.
            var attachedRole = DbContext.Entry(role).State == EntityState.Detached
            ? DbContext.Attach(role).Entity
            : role;

            user.UserRoles.Add(new UserRole()
            {
                UserId = user.Id,
                RoleId = role.Id
            });
        }

        DbContext.Add(user);
    }

    public User AddUser(User user)
    {
        if (user == null)
        {
            throw new ArgumentNullException(nameof(user));
        }

        Add(user);

        return user;
    }

    /// <summary>
    /// Builds an untracked user with Role.Registered as its only role; the caller still has to pass
    /// it to Add.
    /// </summary>
    public User Create(
        UserId userId,
        FirstName firstName,
        LastName lastName,
        Email email,
        string password,
        string phoneNumber)
    {
        return new User(
            userId,
            firstName,
            lastName,
            email,
            password)
        {
            PhoneNumber = phoneNumber,
            Roles = { Role.Registered }
        };
    }

    public void DeleteUser(UserId userId)
    {
        // Find looks in the change tracker before querying the database.
        var user = _users.Find(userId);

        if (user != null)
        {
            DbContext.Remove<User>(user);
            return;
        }

        // A missing id is an error here.
        throw new KeyNotFoundException($"User with ID {userId} not found.");
    }

    public User GetUser(UserId userId, bool tracking = true)
    {
        if (userId == null)
        {
            throw new ArgumentNullException(nameof(userId));
        }

        // Without tracking, the user is returned detached, so edits to it are not picked up unless
        // it is attached again.
        var user = tracking
            ? _users.Find(userId)
            : _users.AsNoTracking().FirstOrDefault(item => item.Id == userId);

        if (user != null)
        {
            user.Roles = _userRoleRepository.GetUserRoles(user.Id.Value).Select(ur => ur.Role).ToList();
        }

        return user;
    }

    public User GetUser(string username, string email = "")
    {
        if (string.IsNullOrEmpty(username) && string.IsNullOrEmpty(email))
            throw new ArgumentException("Either username or email must be provided.");

        User user = string.IsNullOrEmpty(username) ? null!
             : _users.FirstOrDefault(item => item.Email == new Email(username));

        // The email is tried only when the username lookup found nothing.
        if (user == null && !string.IsNullOrEmpty(email))
        {
            user = _users.FirstOrDefault(item => item.Email == new Email(email));
        }

        if (user != null)
        {
            user.Roles = _userRoleRepository.GetUserRoles(user.Id.Value).Select(ur => ur.Role).ToList();
        }

        return user;
    }

    public User GetUser(UserId userId)
    {
        return GetUser(userId, true); 
    }

    /// <summary>
    /// Calls the two-argument overload with no email, so only the username lookup runs.
    /// </summary>
    public User GetUser(string username)
    {
        return GetUser(username, "");
    }

    public User GetByIdentity(string userIdentity)
    {
        if (string.IsNullOrEmpty(userIdentity))
            throw new ArgumentException("User identity must be provided.");

        var user = _users.FirstOrDefault(item =>
            item.IdentityId == userIdentity);

        if (user != null)
        {
            user.Roles = _userRoleRepository.GetUserRoles(user.Id.Value).Select(ur => ur.Role).ToList();
        }

        return user;
    }

    public async Task<IEnumerable<User>> GetUsersAsync()
    {
        // Roles is filled from the included UserRole rows and their Role, with no call to the role
        // repository.
        var users = await _users.Include(u => u.UserRoles).ThenInclude(ur => ur.Role).ToListAsync();

        foreach (var user in users)
        {
            user.Roles = user.UserRoles.Select(ur => ur.Role).ToList();
        }

        return users;
    }

    public IQueryable<User> GetUsers()
    {
        var users = _users.Include(u => u.UserRoles).AsQueryable();
        foreach (var user in users)
        {
            user.Roles = user.UserRoles.Select(ur => ur.Role).ToList();
        }

        return users;
    }

    public User UpdateUser(User user)
    {
        if (user == null)
        {
            throw new ArgumentNullException(nameof(user));
        }

        // Marks every property of the user as modified, whether it changed or not.
        _users.Entry(user).State = EntityState.Modified;

        return user;
    }
}
