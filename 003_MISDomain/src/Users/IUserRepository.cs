/*
 * Declares user storage that mixes an async, cancellable lookup by UserId with synchronous
 * operations. These are add, create, update, delete and lookups by identity string, username, or
 * username plus email.
 */
namespace MIS.Domain.Users;

public interface IUserRepository
{
    Task<User> GetByIdAsync(UserId id, CancellationToken cancellationToken = default);
    User GetByIdentity(string userIdentity);
    void Add(User user);
    User Create(UserId userId, FirstName firstName, LastName lastName, Email email, string password, string phoneNumber);

    Task<IEnumerable<User>> GetUsersAsync();
    User AddUser(User user);
    User UpdateUser(User user);
    /// <summary>
    /// tracking defaults to true when the argument is omitted.
    /// </summary>
    User GetUser(UserId userId, bool tracking = true);
    User GetUser(string username);
    User GetUser(string username, string email);
    void DeleteUser(UserId userId);
}
