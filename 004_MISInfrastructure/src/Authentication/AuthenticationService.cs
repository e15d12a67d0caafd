using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Identity;
using MIS.Application.Abstractions.AppSettings;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Localization;
using MIS.Application.MenuPermission;
using MIS.Application.Users;
using MIS.Application.Users.LogInUser;
using MIS.Application.Users.ResetPassword;
using MIS.Application.Users.UserAgencies;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Notifications;
using MIS.Domain.Users;
using MIS.Domain.Shared;
using MIS.Infrastructure.Authentication.Models;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using System.Linq;
using MIS.Application.Helpers;

namespace MIS.Infrastructure.Authentication
{
    /// <summary>
    /// Provides authentication and user management services for the MIS application.
    /// </summary>
    /// <remarks>The AuthenticationService class implements the IAuthenticationService interface and
    /// coordinates user registration, login, password management, email verification, and account administration tasks.
    /// It integrates with user repositories, identity managers, notification services, and localization resources to
    /// deliver a comprehensive authentication solution. This class is typically registered as a dependency within the
    /// application's service container and should be used for all authentication-related operations. All logging and
    /// notification actions are handled internally to ensure traceability and user communication throughout the
    /// authentication lifecycle.</remarks>
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IUserRepository _users;
        private readonly IMenuPermissionRepository _menuPermissionRepo;
        private readonly IRoleRepository _roles;
        private readonly ILogger<AuthenticationService> _logger;
        private readonly IUserRoleRepository _userRoles;
        private readonly UserManager<IdentityUser> _identityUserManager;
        private readonly SignInManager<IdentityUser> _identitySignInManager;
        private readonly INotificationRepository _notifications;
        private readonly ILocalizationService _localizationService;
        private readonly IAppSettings _appSettings;
        private string siteName;
        private readonly IJwtService _jwtService;
        private readonly IUserAgencyLocationMappingService _userAgencyLocationMappingService;


        /// <summary>
        /// Initializes a new instance of the AuthenticationService class with the specified dependencies for
        /// authentication, user management, notifications, and localization.
        /// </summary>
        /// <param name="users">The repository responsible for user data operations such as retrieving, creating, and updating users.</param>
        /// <param name="roles">The repository that manages user roles and provides access to available roles within the application.</param>
        /// <param name="userRoles">The repository that manages the assignment of roles to users.</param>
        /// <param name="identityUserManager">The user manager used for creating, updating, and managing identity users in the underlying identity store.</param>
        /// <param name="identitySignInManager">The sign-in manager responsible for authenticating users and managing sign-in operations.</param>
        /// <param name="notifications">The repository used for sending and managing notifications related to user authentication events.</param>
        /// <param name="logger">The logger used to record authentication events and errors for monitoring and troubleshooting purposes.</param>
        /// <param name="localizationService">The service used to retrieve localized strings for user-facing messages and email templates.</param>
        /// <param name="appSettings">The application settings that provide configuration values, such as service base URL and site name, for authentication and email operations.</param>
        public AuthenticationService(IUserAgencyLocationMappingService userAgencyLocationMappingService, IMenuPermissionRepository menuPermissionRepo, IUserRepository users, IRoleRepository roles, IUserRoleRepository userRoles, UserManager<IdentityUser> identityUserManager, SignInManager<IdentityUser> identitySignInManager, INotificationRepository notifications, ILogger<AuthenticationService> logger, ILocalizationService localizationService, IAppSettings appSettings, IJwtService jwtService)
        {
            _users = users;
            _roles = roles;
            _userRoles = userRoles;
            _identityUserManager = identityUserManager;
            _identitySignInManager = identitySignInManager;
            _userAgencyLocationMappingService = userAgencyLocationMappingService;
            _notifications = notifications;
            _logger = logger;
            _localizationService = localizationService;
            _appSettings = appSettings;
            // The site name is read once at construction and used to fill [SiteName] in the email
            // templates.
            siteName = _appSettings.MerchantCode;
            _jwtService = jwtService;
            _menuPermissionRepo = menuPermissionRepo;
        }

        /// <summary>
        /// Creates a new event ID for the specified log function.
        /// </summary>
        /// <param name="logFunction">The log function to associate with the event ID.</param>
        /// <returns>An <see cref="EventId"/> representing the provided log function.</returns>
        private EventId GetEventId(LogFunction logFunction)
        {
            // The event id number is the enum's integer value and its name is the enum member's
            // name, so log filters can match on either.
            return new EventId((int)logFunction, logFunction.ToString());
        }


        /// <summary>
        /// Registers a new user asynchronously and returns the result of the registration operation.
        /// </summary>
        /// <remarks>If the registration fails, an error describing the failure will be included in the
        /// result. The method may also log relevant information about the registration attempt.</remarks>
        /// <param name="user">The user information to register. Must contain valid registration details.</param>
        /// <param name="cancellationToken">A token used to propagate notification that registration should be canceled.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a Result object indicating the
        /// outcome of the registration, such as the unique identifier of the newly registered user if successful.</returns>
        public async Task<Result<string>> RegisterAsync(User user, CancellationToken cancellationToken = default)
        {
            var authModel = UserRepresentationModel.FromUser(user);
            //add the user to the db
            var result = await AddUserAsync(user);
            return result;
        }

        /// <summary>
        /// Retrieves the user associated with the specified user identifier and populates the user's roles.
        /// </summary>
        /// <remarks>If the user does not exist, the returned result is successful but contains a null
        /// user.</remarks>
        /// <param name="userId">The unique identifier of the user to retrieve.</param>
        /// <returns>A result containing the user with roles populated if found; otherwise, a successful result with a null
        /// user.</returns>
        public Result<User> GetUser(Guid userId)
        {
            // A missing user is not a failure here: the result succeeds with a null value.
            var user = _users.GetUser(new UserId(userId), true);
            if (user != null)
            {
                user.Roles = GetUserRoles(user.Id.Value);
            }
            return Result.Success<User?>(user);
        }

        /// <summary>
        /// Retrieves the user associated with the specified user name.
        /// </summary>
        /// <param name="username">The user name of the user to retrieve.</param>
        /// <returns>A result containing the user if found; otherwise, a result with an error indicating the user does not exist.</returns>
        public Result<User> GetUser(string username)
        {
            // An empty email leaves the lookup to the username alone.
            return GetUser(username, string.Empty);
        }

        /// <summary>
        /// Retrieves the user with the specified username and email address.
        /// </summary>
        /// <param name="username">The username of the user to retrieve.</param>
        /// <param name="email">The email address of the user to retrieve. If an empty string is provided, the email parameter is ignored.</param>
        /// <returns>A result containing the user if found; otherwise, a result with an error indicating that the user does not
        /// exist.</returns>
        public Result<User> GetUser(string username, string email)
        {
            var user = _users.GetUser(username, email);
            if (user != null)
            {
                user.Roles = GetUserRoles(user.Id.Value);
            }
            // Unlike the Guid overload, a missing user is reported as a failure.
            if (user == null) return Result.Failure<User?>(new Error("User.getuser", "User does not exist"));
            return Result.Success<User?>(user);
        }

        private List<Role> GetUserRoles(Guid userId)
        {
            var roles = new List<Role>();
            var userRoles = _userRoles.GetUserRoles(userId).ToList();
            foreach (var userRole in userRoles)
            {
                var role = userRole.Role;
                // Links whose Role is not loaded are skipped, so the list never holds a null from
                // the join itself.
                if (!(role is not null))
                {
                    continue;
                }
                roles.Add(role);
                if (role.Name != "Super User")
                {
                    continue;
                }
                // A "Super User" also gets the "Super Admin" and "Registered Users" roles when it
                // does not hold them directly. The Any checks stop a role the user already has
                // from being added twice.
                if (!userRoles.Any((item) => item.Role?.Name == "Super Admin"))
                {
                    // Whatever GetRoleByRoleName returns is added unchecked. The extra roles exist
                    // only in the returned list and are never saved as user-role rows.
                    roles.Add(_roles.GetRoleByRoleName("Super Admin"));
                }
                if (!userRoles.Any((item) => item.Role?.Name == "Registered Users"))
                {
                    roles.Add(_roles.GetRoleByRoleName("Registered Users"));
                }
            }
            return roles;
        }

        /// <summary>
        /// Asynchronously adds a new user to the identity store and handles email confirmation if needed.
        /// </summary>
        /// <remarks>If the user's email is not confirmed, a verification email is sent using localized
        /// templates and application settings. If the user already exists, no new user is created and an error is
        /// returned. Password generation occurs if no password is supplied. Operation results and failures are logged
        /// internally.</remarks>
        /// <param name="user">The user object containing profile information and authentication details to be created in the identity
        /// store. Must include a valid email address and, if not confirmed, must allow email notifications.</param>
        /// <returns>A task that represents the asynchronous operation. The task result is a <see cref="Result{T}"/> containing
        /// the newly created user's identifier on success, or error details if the operation fails.</returns>
        public async Task<Result<string>> AddUserAsync(User user)
        {
            var identityId = string.Empty;
            var succeeded = false;
            var errors = string.Empty;
            // Identity users are keyed by email as their UserName, so an existing name means the
            // email is already taken.
            var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);

            if (identityUser == null)
            {
                // A user created without a password gets a random one that meets complexity rules,
                // so CreateAsync can accept it.
                if (string.IsNullOrEmpty(user.Password))
                {
                    user.Password = GenerateRandomPassword();
                }

                identityUser = new IdentityUser
                {
                    UserName = user.Email.Value,
                    Email = user.Email.Value,
                    EmailConfirmed = user.EmailConfirmed
                };

                var result = await _identityUserManager.CreateAsync(identityUser, user.Password);
                succeeded = result.Succeeded;
                if (!succeeded)
                {
                    errors = string.Join(", ", result.Errors.Select(e => e.Description));
                }
            }
            else
            {
                // A second registration for the same email is refused without touching the
                // existing account.
                errors = "The user with the specified identifier already exists.";
                succeeded = false;
            }

            if (succeeded)
            {
                // The Id is read only after CreateAsync succeeded, so identityUser is the newly
                // created user here.
                identityId = identityUser!.Id;
                //send verification email if email not confirmed
                if (!user.EmailConfirmed)
                {
                    var token = await _identityUserManager.GenerateEmailConfirmationTokenAsync(identityUser);
                    // Create the callback URL
                    var callbackUrl = $"{_appSettings.ServiceBaseUrl}/verify?email={user.Email.Value}&token={WebUtility.UrlEncode(token)}";
                    // Send the confirmation link to the user's email
                    var subject = _localizationService.GetString("VerificationEmailSubject");
                    // Placeholders such as [SiteName], [UserDisplayName] and [URL] are replaced
                    // literally. A template without a placeholder is simply left unchanged.
                    subject = subject.Replace("[SiteName]", _appSettings.MerchantCode);
                    var body = _localizationService.GetString("VerificationEmailBody");
                    body = body.Replace("[UserDisplayName]", user.DisplayName);
                    body = body.Replace("[URL]", callbackUrl);
                    body = body.Replace("[SiteName]", _appSettings.MerchantCode);

                    var notification = new Notification(user, subject, body);
                    //add the notification for background processing
                    _notifications.AddNotification(notification);
                }

                _logger.LogInformation(GetEventId(LogFunction.Create), "User Added {User}", user);
            }
            else
            {
                _logger.LogError(GetEventId(LogFunction.Create), "Unable To Add User {User} - {Errors}", user, errors);
            }
            // The plain password is cleared on every path, including failures, after the log lines
            // have run.
            user.Password = string.Empty;
            // Success means no error text. identityId stays empty on failure.
            if (!string.IsNullOrEmpty(errors)) return Result.Failure<string>(new Error("User.AddUser", errors));
            return Result.Success(identityId);
        }

        /// <summary>
        /// Generates a random password string that meets complexity requirements.
        /// </summary>
        /// <returns>A string containing a randomly generated password.</returns>
        private string GenerateRandomPassword()
        {
            // Builds a throwaway password from a random instant up to about 50 years back: 0 to
            // 18249 days earlier, plus 0 to 23 hours, 0 to 59 minutes and 0 to 59 seconds.
            // GetInt32 excludes its upper bound, so every range stops one short of the number
            // given.
            DateTime randomDate = DateTime.UtcNow.AddDays(-RandomNumberGenerator.GetInt32(365 * 50)).AddHours(RandomNumberGenerator.GetInt32(24)).AddMinutes(RandomNumberGenerator.GetInt32(60)).AddSeconds(RandomNumberGenerator.GetInt32(60));
            // The invariant-culture pattern always yields 20 characters with upper case, lower
            // case, digits and the separators '-', '+' and ':'. For example,
            // "Mar-05-1998+14:07:33".
            string criticalInfoToEncrypt = randomDate.ToString("MMM-dd-yyyy+HH:mm:ss", CultureInfo.InvariantCulture);
            // GetInt32(33, 47) gives a code from 33 to 46, so the last character is one of '!'
            // through '.'. A full result looks like "Mar-05-1998+14:07:33#", which is 21
            // characters.
            char specialCharacter = (char)RandomNumberGenerator.GetInt32(33, 47);
            return criticalInfoToEncrypt + specialCharacter;
        }

        /// <summary>
        /// Updates the specified user's account information and synchronizes changes with the underlying identity system.
        /// </summary>
        /// <remarks>If the user's email address or password is changed, the update is only successful if
        /// the new value meets the application's validation requirements. If the user's email is not confirmed, a
        /// verification email is sent. The method also logs errors and informational messages for audit and
        /// troubleshooting purposes.</remarks>
        /// <param name="user">The user whose account information will be updated. Must include a valid email address and any new password, if
        /// updating credentials.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a Result indicating the outcome
        /// of the update operation, including the updated user if successful or error details if the update fails.</returns>
        public async Task<Result<User>> UpdateUserAsync(User user)
        {
            string errors = string.Empty;
            var identityUser = await _identityUserManager.FindByIdAsync(user.IdentityId ?? string.Empty);
            if (identityUser != null)
            {
                //the password needs update
                if (!string.IsNullOrEmpty(user.Password))
                {
                    var validator = new PasswordValidator<IdentityUser>();
                    // Checks the password against the manager's password options. A null user is
                    // enough here because only the password text is tested.
                    var result = await validator.ValidateAsync(_identityUserManager, null, user.Password);
                    if (result.Succeeded)
                    {
                        // Writes the hash directly instead of using a reset token or the old
                        // password. UpdateAsync then saves it.
                        identityUser.PasswordHash = _identityUserManager.PasswordHasher.HashPassword(identityUser, user.Password);
                        var updateResult = await _identityUserManager.UpdateAsync(identityUser);
                        if (!updateResult.Succeeded)
                        {
                            errors = "Unable to update user password. " + string.Join(", ", updateResult.Errors.Select(e => e.Description));
                            _logger.LogError(GetEventId(LogFunction.Update), "Unable to update user password for {Username}. Errors: {Errors}", user.Email.Value, errors);
                            return Result.Failure<User?>(new Error("User.UpdateUser", errors));
                        }
                    }
                    else
                    {
                        errors = "Unable to update user " + user.Email.Value + ". Password does not meet complexity requirements.";
                        _logger.LogError(GetEventId(LogFunction.Update), "Password does not meet complexity requirements for {Username}.", user.Email.Value);
                        return Result.Failure<User?>(new Error("User.UpdateUser", errors));
                    }
                }

                //check if the provided email has been updated, if so,
                //update the models (the user name follows it) & send new confirmation email.
                if (user.Email.Value != identityUser.Email)
                {
                    // UserName is set before SetEmailAsync, which saves the identity user, so
                    // sign-in by name follows the new email.
                    identityUser.UserName = user.Email.Value;
                    var updateEmailResult = await _identityUserManager.SetEmailAsync(identityUser, user.Email.Value);
                    if (!updateEmailResult.Succeeded)
                    {
                        errors = "Unable to update email for user " + user.Email.Value + ". " + string.Join(", ", updateEmailResult.Errors.Select(e => e.Description));
                        _logger.LogError(GetEventId(LogFunction.Update), "Unable to update email for {Username}. Errors: {Errors}", user.Email.Value, errors);
                        return Result.Failure<User?>(new Error("User.UpdateUser", errors));
                    }

                    // Send the new confirmation email
                    if (!user.EmailConfirmed)
                    {
                        var emailToken = await _identityUserManager.GenerateEmailConfirmationTokenAsync(identityUser);
                        // Create the callback URL
                        var callbackUrl = $"{_appSettings.ServiceBaseUrl}/login?name={user.Email.Value}&token={WebUtility.UrlEncode(emailToken)}";
                        // Send the confirmation link to the user's new email
                        var body = $"Dear {user.DisplayName},\n\nTo verify the new email address associated with your account, please click the link below:\n\n{callbackUrl}\n\nThank you!";
                        var notification = new Notification(user, "User Account Verification", body);
                        _notifications.AddNotification(notification);
                    }
                }

                // Generating a token and confirming it at once marks the email confirmed with no
                // email round-trip.
                if (user.EmailConfirmed)
                {
                    var emailToken = await _identityUserManager.GenerateEmailConfirmationTokenAsync(identityUser);
                    await _identityUserManager.ConfirmEmailAsync(identityUser, emailToken);
                }

                // Two-factor is only ever switched on here. A false value leaves the identity
                // setting as it was.
                if (user.TwoFactorRequired)
                {
                    await _identityUserManager.SetTwoFactorEnabledAsync(identityUser, user.TwoFactorRequired);
                }
                // The domain user is saved only after every identity step above has passed. Any
                // failure returns before this line, leaving the domain record untouched.
                user = _users.UpdateUser(user);
                // The password is cleared on the returned object so it is not logged or sent back.
                user.Password = string.Empty;
                _logger.LogInformation(GetEventId(LogFunction.Update), "User updated {User}", user);
                return Result.Success<User?>(user);
            }
            else
            {
                errors = "Unable to update user " + user.Email.Value + ". User does not exist.";
                _logger.LogError(GetEventId(LogFunction.Update), "User does not exist for {Username}.", user.Email.Value);
                return Result.Failure<User?>(new Error("User.UpdateUser", errors));
            }
        }


        /// <summary>
        /// Deletes the specified user and all associated user roles from the system.
        /// </summary>
        /// <remarks>If the identity user cannot be removed, the method returns a failure result
        /// describing the reason. All errors are logged internally.</remarks>
        /// <param name="userId">The unique identifier of the user to delete.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains Result&lt;bool&gt; indicating
        /// whether the user was successfully deleted. Returns a success result if the user was deleted; otherwise,
        /// returns a failure result with error details.</returns>
        public async Task<Result<bool>> DeleteUserAsync(Guid userId)
        {
            var errors = string.Empty;
            var userRoles = _userRoles.GetUserRoles(userId).ToList();
            foreach (var userRole in userRoles)
            {
                _userRoles.DeleteUserRole(userRole.Id.Value);
                _logger.LogInformation(GetEventId(LogFunction.Delete), "User role deleted {UserRole}", userRole);
            }
            // The identity and domain users are removed only when no role links are left.
            // Otherwise the call still reports success and both records remain.
            if (!_userRoles.GetUserRoles(userId).Any())
            {
                var user = _users.GetUser(new UserId(userId), false);
                // The domain user is assumed to exist. It is found by email because the identity
                // UserName equals the email.
                var identityUser = await _identityUserManager.FindByNameAsync(user!.Email.Value);
                if (identityUser != null)
                {
                    var result = await _identityUserManager.DeleteAsync(identityUser);
                    if (result.Succeeded)
                    {
                        // The domain row is deleted only after the identity delete succeeds. If no
                        // identity user is found, nothing more is deleted and the result is still
                        // true.
                        _users.DeleteUser(new UserId(userId));
                        _logger.LogInformation(GetEventId(LogFunction.Delete), "User deleted {UserId}", userId);
                    }
                    else
                    {
                        errors = $"Error deleting user {userId}. {string.Join(", ", result.Errors.Select(e => e.Description))}";
                        _logger.LogError(GetEventId(LogFunction.Delete), "Error deleting user {UserId}. Errors: {Errors}", userId, errors);
                        return Result.Failure<bool>(new Error("User.DeleteUser", errors));
                    }
                }
            }
            return Result.Success<bool>(true);
        }

        /// <summary>
        /// Enables authentication for the specified user by resetting their account lockout status.
        /// </summary>
        /// <remarks>After calling this method, the user will no longer be locked out and can attempt to
        /// authenticate. If the user account does not exist, the operation completes without making any
        /// changes.</remarks>
        /// <param name="user">The user for whom authentication should be enabled. Must not be <see langword="null"/> and must contain a valid
        /// user name.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a <see
        /// cref="Result{bool}"/> indicating whether the user was successfully enabled. Returns a failure result if the
        /// operation could not be completed.</returns>
        public async Task<Result<bool>> EnableUserAsync(User user)
        {
            var errors = "";
            var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
            if (identityUser != null)
            {
                // With LockoutEnabled false the identity store does not enforce LockoutEnd, so the
                // MaxValue below does not block sign-in.
                identityUser.LockoutEnabled = false;
                identityUser.LockoutEnd = DateTimeOffset.MaxValue;
                await _identityUserManager.UpdateAsync(identityUser);
            }
            // errors is never filled, so a missing account also yields true.
            if (!string.IsNullOrEmpty(errors)) return Result.Failure<bool>(new Error("User.EnableUser", errors));
            return true;
        }

        /// <summary>
        /// Disables authentication for the specified user asynchronously.
        /// </summary>
        /// <remarks>Disabling a user prevents them from logging in until the account is re-enabled. 
        /// If the user does not exist, the method completes without error.</remarks>
        /// <param name="user">The user whose authentication will be disabled. Cannot be null.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a Result indicating whether the
        /// operation succeeded. Returns a failure result if the user authentication could not be disabled.</returns>
        public async Task<Result<bool>> DisableUserAsync(User user)
        {
            var errors = "";
            var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
            if (identityUser != null)
            {
                // LockoutEnabled true with LockoutEnd at MaxValue blocks sign-in until the account
                // is enabled again.
                identityUser.LockoutEnabled = true;
                identityUser.LockoutEnd = DateTimeOffset.MaxValue;
                await _identityUserManager.UpdateAsync(identityUser);
            }
            if (!string.IsNullOrEmpty(errors)) return Result.Failure<bool>(new Error("User.EnableUser", errors));
            return true;
        }

        /// <summary>
        /// Authenticates a user with the specified email and password, and returns an authentication response containing
        /// user details and tokens.
        /// </summary>
        /// <remarks>If the account gets locked out, an email notification with a password reset link is sent to the user.
        /// The method may send two-factor authentication codes or other notifications as required by the user's account
        /// settings. If authentication fails, the response contains an error message describing the reason for failure.
        /// The caller is responsible for storing and managing any returned tokens.</remarks>
        /// <param name="email">The email address of the user attempting to log in. Cannot be null or empty.</param>
        /// <param name="password">The password associated with the user account. Cannot be null or empty.</param>
        /// <param name="cancellationToken">A token that can be used to cancel the login operation.</param>
        /// <returns>A result containing an AuthenticationResponse with user information and tokens if authentication succeeds;
        /// otherwise, a failure result containing an error message.</returns>
        public async Task<Result<AuthenticationResponse>> LoginUserAsync(string email, string password, bool setCookie, bool isPersistent, CancellationToken cancellationToken = default)
        {
            try
            {
                var jwtToken = "";
                var refreshToken = new RefreshToken();
                var accessToken = new RefreshToken();
                List<MenuPermissionResponse> UserPermissions = new();

                var errors = "";
                var identityUser = await _identityUserManager.FindByNameAsync(email);
                var user = _users.GetUser(email);

                if (identityUser != null && user != null)
                {
                    user.IsAuthenticated = false;
                    // lockoutOnFailure is true, so every wrong password counts toward lockout.
                    // This call decides success, lockout or failure for every branch below.
                    var result = await _identitySignInManager.CheckPasswordSignInAsync(identityUser, password, true);
                    // The password sign-in sets the two-factor cookie of a user with two-factor on,
                    // which VerifyTwoFactor signs in with.
                    var loginUser = result.Succeeded && user.TwoFactorRequired
                        && (await _identitySignInManager.PasswordSignInAsync(identityUser, password, false, false)).RequiresTwoFactor
                        ? identityUser : null;
                    if (result.Succeeded)
                    {
                        var LastIPAddress = user.LastIPAddress ?? "";
                        if (!user.IsDeleted)
                        {
                            if (user.TwoFactorRequired && loginUser != null)
                            {
                                // The emailed code is also stored on the user with a 10-minute
                                // expiry. VerifyTwoFactor compares against these stored values
                                // before it asks the sign-in manager.
                                var authenticatorCode = await _identityUserManager.GenerateTwoFactorTokenAsync(identityUser, "Email");
                                user.TwoFactorCode = authenticatorCode;
                                user.TwoFactorExpiry = DateTime.UtcNow.AddMinutes(10);
                                // Create the callback URL
                                var serviceBaseUrl = _appSettings.ServiceBaseUrl;
                                // Send the confirmation link to the user's email
                                var subject = _localizationService.GetString("TwoFactorEmailSubject");
                                subject = subject.Replace("[SiteName]", siteName);
                                var body = _localizationService.GetString("TwoFactorEmailBody");
                                body = body.Replace("[UserDisplayName]", user.DisplayName);
                                body = body.Replace("[URL]", serviceBaseUrl);
                                body = body.Replace("[SiteName]", siteName);
                                body = body.Replace("[Token]", authenticatorCode);
                                var notification = new Notification(user, subject, body);
                                //add the notification for background processing
                                _notifications.AddNotification(notification);

                                //the user has password notification
                                _logger.LogInformation(GetEventId(LogFunction.Login), "User Verification Notification Sent For {Username}", user.Email.Value);
                                // The user is saved with the code and expiry. No tokens are issued
                                // on this path: errors stays empty, so the caller gets a response
                                // with an empty access_token and a user flagged TwoFactorRequired.
                                user.TwoFactorRequired = true;
                                _users.UpdateUser(user);
                            }
                            else
                            {
                                // Reloads by the identity UserName. That name is always set to the
                                // email in AddUserAsync and UpdateUserAsync, so the same record
                                // comes back fresh.
                                user = _users.GetUser(identityUser.UserName);
                                if (user != null)
                                {
                                    user.TwoFactorRequired = false;
                                    // Tokens are issued only once the email is confirmed. An
                                    // unconfirmed account gets a failure even with the right
                                    // password.
                                    if (await _identityUserManager.IsEmailConfirmedAsync(identityUser))
                                    {
                                        //generate the tokens here
                                        var serviceResult = await _jwtService.GetAccessTokensAsync(user.Email.Value, password, user.Id.Value.ToString(), default);
                                        if (serviceResult.IsSuccess)
                                        {
                                            accessToken = serviceResult.Value!;
                                            jwtToken = accessToken.Token;

                                            // If no refresh token is produced, refreshToken stays
                                            // the empty instance made above, and its Token goes
                                            // into the response as is.
                                            var refreshServiceResult = _jwtService.GetRefreshToken("");
                                            if (refreshServiceResult.IsSuccess)
                                            {
                                                refreshToken = refreshServiceResult.Value;
                                            }

                                            // Successfully logged in
                                            user.IsAuthenticated = true;
                                            user.LastLoginOn = DateTime.UtcNow;
                                            user.LastIPAddress = LastIPAddress;

                                            _users.UpdateUser(user);
                                            _logger.LogInformation(GetEventId(LogFunction.Login), "User Login Successful {Username}", user.Email.Value);
                                            if (setCookie)
                                            {
                                                // A failed cookie sign-in is ignored, so a
                                                // token-based login still succeeds when the cookie
                                                // cannot be written.
                                                try
                                                {
                                                    await _identitySignInManager.SignInAsync(identityUser, isPersistent, authenticationMethod: null);
                                                }
                                                catch { }
                                            }
                                        }
                                        else
                                        {
                                            errors = serviceResult.Error.Name;
                                            _logger.LogInformation(GetEventId(LogFunction.Login), serviceResult.Error.Name + " {Username}", user.Email.Value);
                                        }
                                    }
                                    else
                                    {
                                        errors = "User Email Address Not Verified " + user.Email.Value;
                                        _logger.LogInformation(GetEventId(LogFunction.Login), "User Email Address Not Verified {Username}", user.Email.Value);
                                    }
                                }
                            }
                            // Permissions are loaded for every account that is not deleted,
                            // including the two-factor path, so the first response can already
                            // carry them.
                            var usersMenuPermissions = await _menuPermissionRepo.GetByUserIdAsync(user.Id);
                            if (usersMenuPermissions.Any())
                            {
                                UserPermissions = usersMenuPermissions
                                    .Select(p => new MenuPermissionResponse(
                                        p.Id.Value,
                                        p.MenuID.Value,
                                        p.Menu?.MenuName.Value ?? string.Empty,
                                        p.Menu?.MenuClientID ?? string.Empty,
                                        p.Menu?.ParentMenuClientID ?? string.Empty,
                                        p.Menu?.Url?.Value ?? string.Empty,
                                        p.Menu?.Level,
                                        p.AllowAccess,
                                        p.DetailAccess,
                                        p.DownloadAccess,
                                        p.RoleID?.Value,
                                        p.UserID?.Value,
                                        p.Role?.Name,
                                        p.User?.DisplayName
                                    )).ToList();
                            }
                        }
                        else
                        {
                            errors = "User Login Failed - Account Deleted " + user.Email.Value;
                            _logger.LogInformation(GetEventId(LogFunction.Login), "User Login Failed - Account Deleted {Username}", user.Email.Value);

                        }
                    }
                    else if (result.IsLockedOut)
                    {
                        // Lockout mails a password-reset link. The method still returns a failure,
                        // with a message saying the notification was sent.
                        user = _users.GetUser(user.Email.Value);
                        var authenticatorCode = await _identityUserManager.GeneratePasswordResetTokenAsync(identityUser);
                        // Create the callback URL
                        var callbackUrl = _appSettings.ServiceBaseUrl + "/reset-password?name=" + user.Email.Value + "&token=" + WebUtility.UrlEncode(authenticatorCode);
                        // Send the link to the user's email
                        var subject = _localizationService.GetString("UserLockoutEmailSubject");
                        subject = subject.Replace("[SiteName]", siteName);
                        var body = _localizationService.GetString("UserLockoutEmailBody");
                        body = body.Replace("[UserDisplayName]", user.DisplayName);
                        body = body.Replace("[URL]", callbackUrl);
                        body = body.Replace("[SiteName]", siteName);
                        var notification = new Notification(user, subject, body);
                        errors = "User Lockout Notification Sent For " + user!.Email.Value;
                        //add the notification for background processing
                        _notifications.AddNotification(notification);

                        //the user has password notification
                        _logger.LogInformation(GetEventId(LogFunction.Login), "User Lockout Notification Sent For {Username}", user!.Email.Value);
                    }
                    else
                    {
                        errors = "User Login Failed " + user.Email.Value;
                        _logger.LogInformation(GetEventId(LogFunction.Login), "User Login Failed {Username}", user.Email.Value);
                    }
                }
                else
                {
                    errors = "The user does not exist";
                }
                // Any text in errors turns the whole call into a failure. Paths that set no error
                // fall through to a response, even when no token was issued.
                if (!string.IsNullOrEmpty(errors)) return Result.Failure<AuthenticationResponse>(new Error("User.LoginUser", errors));

                var userResult = new UserResponse();
                // Excluded roles are stripped from the loaded user before it is copied, so they
                // never reach the response.
                user?.FilterExcludedRoles();
                userResult.CopyFrom(user);

                var response = new AuthenticationResponse()
                {
                    token_type = "Bearer",
                    access_token = jwtToken,
                    expires_in = accessToken == null ? 0 : (accessToken.Expires - DateTime.UtcNow).Hours,
                    refresh_token = refreshToken.Token,
                    user = userResult,
                    MenuPermissions = UserPermissions,
                };


                return response;
            }
            catch (Exception ex)
            {
                // Log the exception and return an appropriate error message
                _logger.LogError(ex, "Exception occurred in LoginUserAsync method");
                // Every exception is logged and mapped to one generic message, so callers never
                // see exception details.
                return Result.Failure<AuthenticationResponse>(new Error("User.LoginUser", "An unexpected error occurred. Please try again."));
            }
        }

        /// <summary>
        /// Automatically verifies the email address for the user with the specified email.
        /// </summary>
        /// <remarks>If the user does not exist or token generation fails, the method returns a failure
        /// result with an error message. Logs relevant information about the verification process.</remarks>
        /// <param name="email">The email address of the user to verify. Cannot be null or empty.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains true if the email was
        /// successfully verified; otherwise, returns a failure result with error details.</returns>
        public async Task<Result<bool>> AutoVerifyEmailAsync(string email)
        {
            string errors = "";
            bool retValue = false;
            var user = _users.GetUser(email);
            if (user != null)
            {
                var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
                if (identityUser != null)
                {
                    // The confirmation token is generated and used at once, so the user never
                    // receives an email.
                    var token = await _identityUserManager.GenerateEmailConfirmationTokenAsync(identityUser);
                    if (!string.IsNullOrEmpty(token))
                    {
                        var result = await _identityUserManager.ConfirmEmailAsync(identityUser, token);
                        if (result.Succeeded)
                        {
                            // Only the loaded object is flagged; this method makes no repository
                            // update.
                            user.EmailConfirmed = true;
                            _logger.LogInformation(GetEventId(LogFunction.Login), "Email Verified For {Username}", user.Email.Value);
                            retValue = true;
                        }
                        else
                        {
                            errors = "Email Verification Failed For " + user.Email.Value + " - Error " + string.Join(" ", result.Errors.ToList().Select(e => e.Description));
                            _logger.LogError(GetEventId(LogFunction.Login), "Email Verification Failed For {Username} - Error {Error}", user.Email.Value, string.Join(" ", result.Errors.ToList().Select(e => e.Description)));
                        }
                    }
                    else
                    {
                        errors = "Token generation Failed For " + user.Email.Value + " ";
                        _logger.LogError(GetEventId(LogFunction.Login), "Token generation Failed For  {Username}", user.Email.Value);
                    }
                }
                else
                {
                    errors = "Email Verification Failed For " + user.Email.Value + " ";
                    _logger.LogError(GetEventId(LogFunction.Login), "Email Verification Failed For {Username}", user.Email.Value);
                }
            }
            else
            {
                errors = "User does not exist for " + email;
                _logger.LogError(GetEventId(LogFunction.Login), "User does not exist for {email}", email);
            }

            if (!string.IsNullOrEmpty(errors)) return Result.Failure<bool>(new Error("User.LoginUser", errors));
            return Result.Success<bool>(retValue);
        }

        /// <summary>
        /// Verifies the specified user's email address using the provided confirmation token.
        /// </summary>
        /// <remarks>If email verification fails, the returned result will not succeed and may contain error
        /// details if available. This method does not prompt the user, but may return failure results for invalid email
        /// or token values.</remarks>
        /// <param name="email">The email address of the user to verify. Cannot be null or empty.</param>
        /// <param name="token">The confirmation token used to validate the user's email address. Cannot be null or empty.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a <see cref="Result{T}"/> with
        /// the verified <see cref="User"/> object if verification succeeds; otherwise, contains failure information.</returns>
        public async Task<Result<User>> VerifyEmailAsync(string email, string token)
        {
            string errors = "";
            var user = _users.GetUser(email);
            if (user != null)
            {
                var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
                // An empty token is rejected before reaching the identity store, and the user is
                // returned as null.
                if (identityUser != null && !string.IsNullOrEmpty(token))
                {
                    var result = await _identityUserManager.ConfirmEmailAsync(identityUser, token);
                    if (result.Succeeded)
                    {
                        user.EmailConfirmed = true;
                        _logger.LogInformation(GetEventId(LogFunction.Login), "Email Verified For {Username}", user.Email.Value);
                    }
                    else
                    {
                        errors = "Email Verification Failed For " + user.Email.Value + " - Error " + string.Join(" ", result.Errors.ToList().Select(e => e.Description));
                        _logger.LogError(GetEventId(LogFunction.Login), "Email Verification Failed For {Username} - Error {Error}", user.Email.Value, string.Join(" ", result.Errors.ToList().Select(e => e.Description)));
                        user = null;
                    }
                }
                else
                {
                    errors = "Email Verification Failed For " + user.Email.Value + " And Token " + token;
                    _logger.LogError(GetEventId(LogFunction.Login), "Email Verification Failed For {Username}And Token {Token}", user.Email.Value, token);
                    user = null;
                }
            }
            else
            {
                errors = "User does not exist for " + email;
                _logger.LogError(GetEventId(LogFunction.Login), "User does not exist for {email}", email);
                user = null;
            }

            if (!string.IsNullOrEmpty(errors)) return Result.Failure<User?>(new Error("User.LoginUser", errors));
            // On success the loaded user is returned with EmailConfirmed set to true.
            return user;
        }


        /// <summary>
        /// Initiates the password reset process for the specified user by generating a reset token and sending a
        /// notification email using localized templates.
        /// </summary>
        /// <remarks>If the specified user does not exist, the method logs an error and does not send a
        /// notification. Email content is generated using localized strings and includes a reset link with the generated
        /// token.</remarks>
        /// <param name="user">The user for whom to perform the password reset operation. Must not be null and must contain a valid email
        /// address.</param>
        /// <param name="userResetPasswordUrl">The base URL to which the user will be directed to complete the password reset process. The generated reset
        /// token will be appended to this URL.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task ForgotPasswordAsync(User user, string userResetPasswordUrl)
        {
            var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
            if (identityUser != null)
            {
                // Reloads the stored user so the display name in the email comes from the
                // repository, not from the caller's object.
                user = _users.GetUser(user.Email.Value);
                var authenticatorCode = await _identityUserManager.GeneratePasswordResetTokenAsync(identityUser);
                // Create the callback URL and send the reset link to the user's email
                var callbackUrl = userResetPasswordUrl + "?email=" + user.Email.Value + "&token=" + WebUtility.UrlEncode(authenticatorCode);
                // Send the confirmation link to the user's email
                var subject = _localizationService.GetString("ForgotPasswordEmailSubject");
                subject = subject.Replace("[SiteName]", siteName);
                var body = _localizationService.GetString("ForgotPasswordEmailBody");
                body = body.Replace("[UserDisplayName]", user.DisplayName);
                body = body.Replace("[URL]", callbackUrl);
                body = body.Replace("[SiteName]", siteName);
                var notification = new Notification(user, subject, body);
                //add the notification for background processing
                _notifications.AddNotification(notification);
                //the user has password notification
                _logger.LogInformation(GetEventId(LogFunction.Login), "Password Reset Notification Sent For {Username}", user.Email.Value);
            }
            else
            {
                _logger.LogError(GetEventId(LogFunction.Login), "Password Reset Notification Failed For {Username}", user.Email.Value);
            }
        }

        /// <summary>
        /// Resets the password for the specified user using the provided password reset token.
        /// </summary>
        /// <remarks>If the user does not exist or the token is invalid, the password reset operation will fail
        /// and error details will be returned in the response. Logs information and errors related to the password reset
        /// attempt.</remarks>
        /// <param name="user">The user whose password is to be reset. Must not be null and must contain a valid email address and new password.</param>
        /// <param name="token">The password reset token issued for the user. Must not be null or empty. If the token is invalid or expired, the
        /// reset operation will fail.</param>
        /// <returns>A task that returns a Result containing a ResetPasswordResponse indicating the outcome of the password reset
        /// attempt.</returns>
        public async Task<Result<ResetPasswordResponse>> ResetPasswordAsync(User user, string token)
        {
            var isSuccessful = false;
            string errors = string.Empty;
            string message = "";
            Dictionary<string, string> errorMessageDictionary = new Dictionary<string, string>();

            var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
            if (identityUser != null && !string.IsNullOrEmpty(token))
            {
                // A null password is passed as empty text, which the identity password rules then
                // reject.
                var result = await _identityUserManager.ResetPasswordAsync(identityUser, token, user.Password ?? "");
                if (result.Succeeded)
                {
                    message = "Password Reset For " + user.Email.Value;
                    _logger.LogInformation(GetEventId(LogFunction.Login), message);
                    // The new password is cleared once it has been applied.
                    user.Password = "";
                }
                else
                {
                    message = "Password Reset Failed For " + user.Email.Value;
                    errors = "Password Reset Failed For " + user.Email.Value + " - Error " + string.Join(" ", result.Errors.ToList().Select(e => e.Description));
                    _logger.LogInformation(GetEventId(LogFunction.Login), "Password Reset Failed For {Username} - Error {Error}", user.Email.Value, string.Join(" ", result.Errors.ToList().Select(e => e.Description)));
                    user = null;
                }
                // The codes and descriptions are collected for the response. On failure, errors is
                // set as well, so a failure result is returned instead of this dictionary.
                var errorsDictionary = result.Errors.ToList();
                foreach (var error in errorsDictionary)
                {
                    errorMessageDictionary.Add(error.Code, error.Description);
                }
                isSuccessful = result.Succeeded;
            }
            else
            {
                errors = "Password Reset Failed For " + user.Email.Value + " And Token " + token;
                _logger.LogError(GetEventId(LogFunction.Login), "Password Reset Failed For {Username} And Token {Token}", user.Email.Value, token);
                user = null;
            }
            if (!string.IsNullOrEmpty(errors)) return Result.Failure<ResetPasswordResponse>(new Error("User.ResetPassword", errors));
            var resetPasswordResponse = new ResetPasswordResponse(isSuccessful, message, errorMessageDictionary);
            return resetPasswordResponse;
        }

        /// <summary>
        /// Verifies the two-factor authentication token for the specified email and returns an authentication response.
        /// </summary>
        /// <param name="email">The email address of the user attempting to authenticate.</param>
        /// <param name="token">The two-factor authentication token provided by the user.</param>
        /// <returns>A result containing the authentication response if the token is valid; otherwise, a failure result with error
        /// details.</returns>
        public async Task<Result<AuthenticationResponse>> VerifyTwoFactor(string email, string token)
        {
            string errors = string.Empty;
            RefreshToken? refreshToken = null;
            var user = _users.GetUser(email);
            var jwtToken = "";
            if (user != null)
            {
                // All three conditions are checked locally before the sign-in manager is called.
                // The stored code must match exactly and must not have expired.
                if (user.TwoFactorRequired && user.TwoFactorCode == token && DateTime.UtcNow < user.TwoFactorExpiry)
                {
                    var identityUser = await _identityUserManager.FindByNameAsync(user.Email.Value);
                    // This sign-in reads the two-factor cookie that PasswordSignInAsync set during
                    // LoginUserAsync. Without that earlier step it does not succeed.
                    var result = await _identitySignInManager.TwoFactorSignInAsync("Email", token, false, false);
                    if (result.Succeeded)
                    {
                        user.IsAuthenticated = true;
                        //generate the tokens here
                        var serviceResult = await _jwtService.GetAccessTokensAsync(user.Email.Value);
                        if (serviceResult.IsSuccess)
                        {
                            // This overload takes only the email, and its value is assigned
                            // straight to the token string.
                            jwtToken = serviceResult.Value!;

                            var refreshAccessService = _jwtService.GetRefreshToken("");
                            if (refreshAccessService.IsSuccess)
                            {
                                refreshToken = refreshAccessService.Value;
                            }
                        }
                    }
                    else if (result.IsLockedOut)
                    {
                        errors = " User is locked out  " + user.Email.Value;
                    }
                    else if (result.IsNotAllowed)
                    {
                        errors = " User is not allowed   " + user.Email.Value;
                    }
                    else
                    {
                        if (!user.TwoFactorRequired) errors = "Two Factor not configure for the  " + user.Email.Value;
                        if (user.TwoFactorCode != token) errors = (string.IsNullOrEmpty(errors) ? "" : errors + " and") + " TwoFactorCode not valid " + token;
                        if (DateTime.UtcNow > user.TwoFactorExpiry) errors = (string.IsNullOrEmpty(errors) ? "" : errors + " and") + " Two Factor expired";
                        if (string.IsNullOrEmpty(errors)) errors = (string.IsNullOrEmpty(errors) ? "" : errors + " and") + " Unknown Error";
                    }
                }
                else
                {
                    // Joins every reason that applies with " and". For example, a wrong code that
                    // has also expired gives " TwoFactorCode not valid 123456 and Two Factor
                    // expired".
                    if (!user.TwoFactorRequired) errors = "Two Factor not configure for the  " + user.Email.Value;
                    if (user.TwoFactorCode != token) errors = (string.IsNullOrEmpty(errors) ? "" : errors + " and") + " TwoFactorCode not valid " + token;
                    if (DateTime.UtcNow > user.TwoFactorExpiry) errors = (string.IsNullOrEmpty(errors) ? "" : errors + " and") + " Two Factor expired";
                    // If the time is exactly equal to TwoFactorExpiry, the check above uses < and
                    // the one before this line uses >. In that case no reason applies and the
                    // message falls back to " Unknown Error".
                    if (string.IsNullOrEmpty(errors)) errors = (string.IsNullOrEmpty(errors) ? "" : errors + " and") + " Unknown Error";
                }

                if (!string.IsNullOrEmpty(errors)) return Result.Failure<AuthenticationResponse>(new Error("User.VerifyTwoFactor", errors));

                var userResult = new UserResponse();
                userResult.CopyFrom(user);

                var response = new AuthenticationResponse
                {
                    token_type = "Bearer",
                    access_token = jwtToken,
                    expires_in = refreshToken == null ? 0 : (refreshToken.Expires - DateTime.Now).Minutes,
                    refresh_token = refreshToken?.Token == null ? "" : refreshToken?.Token,
                    user = userResult,
                };

                return response;
            }
            else
            {
                return Result.Failure<AuthenticationResponse>(new Error("User.VerifyTwoFactor", "No such User"));
            }
        }
        /// <summary>
        /// Validates whether the specified password meets the application's password policy.
        /// </summary>
        /// <param name="password">The password to validate against the password policy. Cannot be null or empty.</param>
        /// <returns>A task that represents the asynchronous operation. The task result is true if the password meets the
        /// policy requirements; otherwise, false.</returns>
        public async Task<Result<bool>> ValidatePasswordAsync(string password)
        {
            var validator = new PasswordValidator<IdentityUser>();
            var result = await validator.ValidateAsync(_identityUserManager, null, password);
            return result.Succeeded;
        }

        /// <summary>
        /// Changes the password for the specified user asynchronously.
        /// </summary>
        /// <remarks>This method uses the identity system to validate the current password and update the
        /// user's password. If the new password does not meet the system's password requirements, the operation may
        /// fail.</remarks>
        /// <param name="identityUser">The unique identifier of the user whose password will be changed. Cannot be null or empty.</param>
        /// <param name="currentPassword">The user's current password. Must match the password associated with the specified user.</param>
        /// <param name="newPassword">The new password to assign to the user. Must comply with the system's password requirements.</param>
        /// <param name="confirmNewPassword">The confirmation of the new password. Must match the value of newPassword.</param>
        /// <returns>A task that represents the asynchronous operation. The task result is true if the password was changed
        /// successfully; otherwise, a failure result is returned.</returns>
        public async Task<Result<bool>> ChangePasswordAsync(string identityUser, string currentPassword, string newPassword, string confirmNewPassword)
        {
            // The first argument is the identity Id, not a user name.
            var appUser = await _identityUserManager.FindByIdAsync(identityUser);

            if (appUser == null)
            {
                return Result.Failure<bool>(new Error("User.ChangePassword", "User not found"));
            }

            // The current password must match. The new one is checked against the identity
            // password rules before it is stored.
            if (!(await _identityUserManager.ChangePasswordAsync(appUser, currentPassword, newPassword)).Succeeded)
            {
                return Result.Failure<bool>(new Error("User.ChangePassword", "Failed to change password"));
            }

            return Result.Success<bool>(true);
        }

        public Result<User> GetByIdentity(string userIdentity)
        {
            var user = _users.GetByIdentity(userIdentity);
            if (user != null)
            {
                // Roles are filled in the same way as in GetUser, including the "Super User"
                // expansion.
                user.Roles = GetUserRoles(user.Id.Value);
            }
            return (user);
        }
        private async Task<List<string>> GetUserRevenueOfficeCodesAsync(Guid userId)
        {
            var offices = await _userAgencyLocationMappingService.GetUserRevenueOfficesByUserIdAsync(userId, default);
            // Offices with no code are listed as "0", so the list has one entry per mapping.
            return offices.Select(x => x.RevenueOfficeCode ?? "0").ToList();
        }
        private async Task<List<string>> GetUserAgencyCodesAsync(Guid userId)
        {
            var agencies = await _userAgencyLocationMappingService.GetUserAgenciesByUserIdAsync(userId, default);
            // Agencies with no code are listed as "0", so the count matches the mappings.
            return agencies.Select(x => x.AgencyCode ?? "0").ToList();
        }

        public async Task<Result<List<User>?>> GetAllUsersAsync()
        {
            var users1 = new List<User>();
            var users = await _users.GetUsersAsync();
            foreach (var user in users)
            {
                if (user is not null)
                {
                    user.LocationCodes = await GetUserRevenueOfficeCodesAsync(user.Id.Value);
                    user.AgencyCodes = await GetUserAgencyCodesAsync(user.Id.Value);
                    user.Roles = GetUserRoles(user.Id.Value);
                }
                // Null entries are still added, so the list keeps the repository's count and
                // order.
                users1.Add(user);
            }
            return Result.Success<List<User>?>(users1);
        }

    }
}
