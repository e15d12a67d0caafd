using MIS.Application.Users.LogInUser;
using MIS.Application.Users.ResetPassword;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Abstractions.Authentication;

/// <summary>
/// User account, login, password and email-verification operations; most calls report failure
/// through Result rather than by throwing.
/// </summary>
public interface IAuthenticationService
{
    /// <summary>
    /// Registers a User and logs them in
    /// </summary>
    /// <param name="user"></param>
    /// <param name="cancellationToken"></param>
    /// <returns> If success, returns access token, else returns error</returns>
    Task<Result<string>> RegisterAsync(
        User user,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets by intity search result.
    /// </summary>
    /// <param name="userIdentity"></param>
    /// <returns></returns>
    Result<User> GetByIdentity(string userIdentity);


    /// <summary>
    /// Gets all users async.
    /// </summary>
    /// <returns></returns>
    Task<Result<List<User>>> GetAllUsersAsync();

    /// <summary>
    /// Changes a user's password and returns status as a boolean
    /// </summary>
    /// <param name="identityUser"></param>
    /// <param name="currentPassword"></param>
    /// <param name="newPassword"></param>
    /// <param name="confirmNewPassword"></param>
    /// <returns></returns>
    Task<Result<bool>> ChangePasswordAsync(
            string identityUser,
            string currentPassword,
            string newPassword,
            string confirmNewPassword
            );

    /// <summary>
    /// Get user by id.
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    Result<User> GetUser(Guid userId);

    /// <summary>
    /// Get user by email or username
    /// </summary>
    /// <param name="username"></param>
    /// <param name="email"></param>
    /// <returns></returns>
    Result<User> GetUser(string username, string email);

    /// <summary>
    /// Get user by Username
    /// </summary>
    /// <param name="username"></param>
    /// <returns></returns>
    Result<User> GetUser(string username);

    /// <summary>
    /// Adds a new user to the database
    /// </summary>
    /// <param name="user"></param>
    /// <returns></returns>
    Task<Result<string>> AddUserAsync(User user);


    /// <summary>
    /// Updates user data in database
    /// </summary>
    /// <param name="user"></param>
    /// <returns></returns>
    Task<Result<User>> UpdateUserAsync(User user);

    /// <summary>
    /// Deletes a user from the database
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    Task<Result<bool>> DeleteUserAsync(Guid userId);

    /// <summary>
    /// Enables a user account.
    /// </summary>
    /// <param name="user">The user to enable.</param>
    /// <returns>A result indicating success ir failure.</returns>
    Task<Result<bool>> EnableUserAsync(User user);


    /// <summary>
    /// Disables a user account.
    /// </summary>
    /// <param name="user">The user to disable.</param>
    /// <returns>A result indicating success or failure.</returns>
    Task<Result<bool>> DisableUserAsync(User user);





    /// <summary>
    /// Logs in a user with email and password, optionally setting a cookie
    /// </summary>
    /// <param name="email"></param>
    /// <param name="password"></param>
    /// <param name="setCookie"></param>
    /// <param name="isPersistent"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<Result<AuthenticationResponse>> LoginUserAsync(
            string email,
            string password,
            bool setCookie,
            bool isPersistent,
        CancellationToken cancellationToken = default
        );

    /// <summary>
    /// Verifies OTP from email
    /// </summary>
    /// <param name="email"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    Task<Result<User>> VerifyEmailAsync(string email, string token);

    /// <summary>
    /// Auto-verifies a user's email address, bypassing the OTP process.
    /// </summary>
    /// <param name="email">The email address of the user to auto-verify</param>
    /// <returns>Result indicating success or failure</returns>
    Task<Result<bool>> AutoVerifyEmailAsync(string email);

    /// <summary>
    /// Sends reset password token to user email
    /// </summary>
    /// <param name="user"></param>
    /// <param name="userResetPasswordUrl"></param>
    /// <returns></returns>
    Task ForgotPasswordAsync(User user, string userResetPasswordUrl);

    /// <summary>
    /// Verifies token and resets user password
    /// </summary>
    /// <param name="user"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    Task<Result<ResetPasswordResponse>> ResetPasswordAsync(User user, string token);

    /// <summary>
    /// Verifies OTP From Email
    /// </summary>
    /// <param name="email"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    Task<Result<AuthenticationResponse>> VerifyTwoFactor(string email, string token);

    /// <summary>
    /// Checks a candidate password and returns the outcome as a Result.
    /// </summary>
    Task<Result<bool>> ValidatePasswordAsync(string password);
}
