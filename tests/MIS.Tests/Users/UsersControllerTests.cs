/*
 * Covers the account routes of UsersController over HTTP: log-in and log-out, registration and
 * e-mail verification, password reset and change, two-factor log-in, lookups, update, enable,
 * disable and delete. Most tests register a new user through RegisterAsync with an admin client,
 * then act as that user through an anonymous or bearer client. Where a token or code only travels
 * by mail, the test reads it from the database or generates one through Identity's UserManager,
 * via InScope or IdentityTokenAsync, each on a new DI scope. ReadAsync parses responses whatever
 * their status, and ErrorName picks out the error's name.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Domain.Notifications;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;
using MIS.Tests.Support;

namespace MIS.Tests.Users;

/// <summary>
/// Every route of UsersController through HTTP, on the seeded users and on users each test registers.
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class UsersControllerTests(ApiFactory api)
{
    /// <summary>
    /// The password of every registered user; tests that change it log in with the new one
    /// afterwards.
    /// </summary>
    private const string Password = "Test#2024pass";

    /// <summary>
    /// Does not check the status, so tests can read refusals as well as successes.
    /// </summary>
    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    /// <summary>
    /// The name field carries the human-readable reason, which several tests compare word for word.
    /// </summary>
    private static string ErrorName(JsonElement body) => body.GetProperty("error").GetProperty("name").GetString()!;

    /// <summary>
    /// Registers a user through the API, its e-mail confirmed at once, and returns its e-mail and id.
    /// </summary>
    private async Task<(string Email, string Id)> RegisterAsync(HttpClient admin, bool autoConfirmMail = true,
        bool isSuperAdmin = false, bool isMinistryAdmin = false)
    {
        // The N format gives 32 hex digits without hyphens, so each call gets an e-mail no other
        // user has.
        string email = $"test-{Guid.NewGuid():N}@mis.local";
        // autoConfirmMail false leaves the e-mail unconfirmed, which the verification test relies
        // on. The two flags request Super Admin and Ministry Admin.
        var response = await admin.PostAsJsonAsync("api/v1/users/register", new
        {
            email, firstName = "Test", lastName = "User", password = Password, branchId = "HQ", autoConfirmMail, isSuperAdmin, isMinistryAdmin
        });
        var body = await ReadAsync(response);
        Assert.True(response.IsSuccessStatusCode, body.ToString());
        // On success, value holds the new user's id as a string; tests compare it with
        // notification recipients and pass it to the by-id routes.
        return (email, body.GetProperty("value").GetString()!);
    }

    private async Task<HttpResponseMessage> LogInAsync(HttpClient client, string email, string password) =>
        await client.PostAsJsonAsync("api/v1/users/log-in", new { email, password });

    /// <summary>
    /// The scope is disposed as soon as read returns, so read must run its query itself, as Any and
    /// Single do, and not return a deferred query.
    /// </summary>
    private T InScope<T>(Func<IServiceProvider, T> read)
    {
        using var scope = api.Services.CreateScope();
        return read(scope.ServiceProvider);
    }

    /// <summary>
    /// Looks the user up by name using the e-mail, so this depends on the user name being the
    /// e-mail. The ! lets a missing user reach the generate delegate as null.
    /// </summary>
    private async Task<string> IdentityTokenAsync(string email, Func<UserManager<IdentityUser>, IdentityUser, Task<string>> generate)
    {
        using var scope = api.Services.CreateScope();
        var users = scope.ServiceProvider.GetRequiredService<UserManager<IdentityUser>>();
        return await generate(users, (await users.FindByNameAsync(email))!);
    }

    [Fact]
    public async Task Log_in_returns_a_bearer_token_with_the_users_roles()
    {
        using var client = api.CreateClient();
        var response = await LogInAsync(client, ApiFactory.AdminEmail, ApiFactory.AdminPassword);

        var value = (await ReadAsync(response)).GetProperty("value");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("Bearer", value.GetProperty("token_type").GetString());
        Assert.False(string.IsNullOrEmpty(value.GetProperty("access_token").GetString()));
        // The user object in the answer lists its roles, and for the seeded admin these include
        // Super Admin.
        Assert.Contains(value.GetProperty("user").GetProperty("roles").EnumerateArray(),
            role => role.GetProperty("name").GetString() == "Super Admin");
    }

    [Fact]
    public async Task Log_in_with_a_wrong_password_is_refused()
    {
        using var client = api.CreateClient();
        var response = await LogInAsync(client, ApiFactory.UserEmail, "Wrong#2024pass");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // The error name ends with the e-mail that failed.
        Assert.Equal("User Login Failed " + ApiFactory.UserEmail, ErrorName(await ReadAsync(response)));
    }

    [Fact]
    public async Task Log_in_with_an_empty_email_is_refused()
    {
        using var client = api.CreateClient();
        var response = await LogInAsync(client, "", "x");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // This refusal is checked by error.code, User.LoginUser, rather than by the name.
        Assert.Equal("User.LoginUser", (await ReadAsync(response)).GetProperty("error").GetProperty("code").GetString());
    }

    [Fact]
    public async Task Log_out_signs_the_user_out_and_refuses_an_empty_email()
    {
        using var client = await api.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);

        var response = await client.PostAsJsonAsync("api/v1/users/log-out", new { email = ApiFactory.UserEmail });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("User logged out successfully", (await ReadAsync(response)).GetProperty("message").GetString());

        // An empty e-mail fails validation, and the errors array names the Email property.
        var empty = await client.PostAsJsonAsync("api/v1/users/log-out", new { email = "" });
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Contains((await ReadAsync(empty)).GetProperty("errors").EnumerateArray(),
            error => error.GetProperty("propertyName").GetString() == "Email");
    }

    [Fact]
    public async Task Register_creates_a_user_who_logs_in_once_the_email_is_verified_with_the_roles_asked_for()
    {
        using var admin = await api.CreateClientAsync();
        // The e-mail is left unconfirmed, so log-in must be refused until it is verified.
        var (email, id) = await RegisterAsync(admin, autoConfirmMail: false, isSuperAdmin: true, isMinistryAdmin: true);
        using var client = api.CreateClient();

        var before = await LogInAsync(client, email, Password);
        // The refusal names the e-mail that still needs verifying.
        Assert.Equal("User Email Address Not Verified " + email, ErrorName(await ReadAsync(before)));
        // The verification mail goes out as a notification holding the link with the token.
        Assert.True(InScope(sp => sp.GetRequiredService<ApplicationDbContext>().Set<Notification>()
            .Any(n => n.ToUserId == Guid.Parse(id) && n.Body.Contains("/verify?email="))));

        // The mailed token is not parsed here. UserManager generates a confirmation token for the
        // same user, and it is URL-escaped before it is posted.
        string token = await IdentityTokenAsync(email, (users, user) => users.GenerateEmailConfirmationTokenAsync(user));
        var verify = await client.PostAsJsonAsync("api/v1/users/verify-email", new { email, token = Uri.EscapeDataString(token) });
        Assert.Equal(HttpStatusCode.OK, verify.StatusCode);

        var logIn = await LogInAsync(client, email, Password);
        Assert.Equal(HttpStatusCode.OK, logIn.StatusCode);
        // The super user's token carries the Super Admin role it implies.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
            (await ReadAsync(logIn)).GetProperty("value").GetProperty("access_token").GetString());
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("api/v1/roles/get-all-roles")).StatusCode);
        // The admin reads the user back to check that the Ministry Admin role was assigned as
        // well.
        var user = (await ReadAsync(await admin.GetAsync("api/v1/users/get-user-by-id?userId=" + id))).GetProperty("value");
        Assert.Contains(user.GetProperty("roles").EnumerateArray(), role => role.GetProperty("name").GetString() == "Ministry Admin");
    }

    [Fact]
    public async Task Forgot_password_queues_the_reset_mail()
    {
        using var admin = await api.CreateClientAsync();
        var (email, id) = await RegisterAsync(admin);
        using var client = api.CreateClient();

        var response = await client.PostAsJsonAsync("api/v1/users/forgot-password",
            new { email, userResetPasswordUrl = "http://127.0.0.1:5080/reset-password" });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The notification body holds the given reset URL with the e-mail and a token appended as
        // query parameters.
        Assert.True(InScope(sp => sp.GetRequiredService<ApplicationDbContext>().Set<Notification>()
            .Any(n => n.ToUserId == Guid.Parse(id) && n.Body.Contains("http://127.0.0.1:5080/reset-password?email=" + email + "&token="))));
    }

    [Fact]
    public async Task Reset_password_with_the_token_lets_the_new_password_log_in()
    {
        using var admin = await api.CreateClientAsync();
        var (email, _) = await RegisterAsync(admin);
        using var client = api.CreateClient();
        string token = await IdentityTokenAsync(email, (users, user) => users.GeneratePasswordResetTokenAsync(user));

        // A token that Identity never issued is refused with 400.
        var bad = await client.PostAsJsonAsync("api/v1/users/reset-password", new { email, password = "Reset#2024pass", token = "not-a-token" });
        Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);

        var response = await client.PostAsJsonAsync("api/v1/users/reset-password",
            new { email, password = "Reset#2024pass", token = Uri.EscapeDataString(token) });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The new password logs in; the change is only proved through log-in.
        Assert.Equal(HttpStatusCode.OK, (await LogInAsync(client, email, "Reset#2024pass")).StatusCode);
    }

    [Fact]
    public async Task Change_password_changes_the_callers_password()
    {
        using var admin = await api.CreateClientAsync();
        var (email, _) = await RegisterAsync(admin);
        using var client = await api.CreateClientAsync(email, Password);

        // confirmNewPassword differs from newPassword, so the request is refused; the next call
        // still succeeds with Password, which shows nothing changed.
        var mismatch = await client.PostAsJsonAsync("api/v1/users/change-password",
            new { currentPassword = Password, newPassword = "Changed#2024pass", confirmNewPassword = "Other#2024pass" });
        Assert.Equal(HttpStatusCode.BadRequest, mismatch.StatusCode);

        var response = await client.PostAsJsonAsync("api/v1/users/change-password",
            new { currentPassword = Password, newPassword = "Changed#2024pass", confirmNewPassword = "Changed#2024pass" });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // A new client without a bearer token logs in with the changed password.
        Assert.Equal(HttpStatusCode.OK, (await LogInAsync(api.CreateClient(), email, "Changed#2024pass")).StatusCode);
    }

    [Fact]
    public async Task Two_factor_log_in_answers_with_the_mailed_code()
    {
        using var admin = await api.CreateClientAsync();
        var (email, id) = await RegisterAsync(admin);
        // The update route takes the Identity id, not the user id returned by registration, so it
        // is read from the User table by matching the Email value object.
        string identityId = InScope(sp => sp.GetRequiredService<ApplicationDbContext>().Set<User>()
            .Single(u => u.Email == new Email(email)).IdentityId!);
        // Only twoFactorRequired changes; the name and e-mail are sent unchanged and phoneNumber
        // is empty.
        var update = await admin.PostAsJsonAsync("api/v1/users/update-user", new
        {
            userIdentity = identityId, firstName = "Test", lastName = "User", email, phoneNumber = "", twoFactorRequired = true, suppressNotification = true
        });
        Assert.Equal(HttpStatusCode.OK, update.StatusCode);

        // The client keeps the two-factor cookie between the two calls.
        using var client = api.CreateClient();
        var logIn = await ReadAsync(await LogInAsync(client, email, Password));
        // With two-factor required, log-in returns an empty access token instead of a bearer
        // token.
        Assert.Equal("", logIn.GetProperty("value").GetProperty("access_token").GetString());
        // The code is read from the user row, since it only reaches the user by mail.
        string code = InScope(sp => sp.GetRequiredService<ApplicationDbContext>().Set<User>().AsNoTracking()
            .Single(u => u.Email == new Email(email)).TwoFactorCode!);

        // "000000x" is not the stored code and is refused with 400.
        var wrong = await client.PostAsJsonAsync("api/v1/users/two-factors", new { email, token = "000000x" });
        Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
        var response = await client.PostAsJsonAsync("api/v1/users/two-factors", new { email, token = code });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The stored code completes log-in with a non-empty access token.
        Assert.False(string.IsNullOrEmpty((await ReadAsync(response)).GetProperty("value").GetProperty("access_token").GetString()));
    }

    [Fact]
    public async Task Get_user_by_id_and_by_name_return_the_seeded_user()
    {
        using var admin = await api.CreateClientAsync();

        // Looked up by e-mail; the id from this answer feeds the by-id call below.
        var byName = (await ReadAsync(await admin.GetAsync("api/v1/users/get-user-by-name?email=" + ApiFactory.UserEmail))).GetProperty("value");
        Assert.Equal("Ada User", byName.GetProperty("displayName").GetString());
        string id = byName.GetProperty("id").GetString()!;

        var byId = await admin.GetAsync("api/v1/users/get-user-by-id?userId=" + id);
        Assert.Equal(HttpStatusCode.OK, byId.StatusCode);
        Assert.Equal(ApiFactory.UserEmail, (await ReadAsync(byId)).GetProperty("value").GetProperty("email").GetString());

        // A random GUID matches no user, and the error name says so.
        var unknown = await admin.GetAsync("api/v1/users/get-user-by-id?userId=" + Guid.NewGuid());
        Assert.Equal("User does not exist", ErrorName(await ReadAsync(unknown)));
    }

    [Fact]
    public async Task Get_all_users_lists_the_seeded_users()
    {
        using var admin = await api.CreateClientAsync();

        var response = await admin.GetAsync("api/v1/users/get-all-users");

        // The body is read as raw text, so this only checks that both e-mails appear somewhere in
        // it.
        string body = await response.Content.ReadAsStringAsync();
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains(ApiFactory.AdminEmail, body);
        Assert.Contains(ApiFactory.UserEmail, body);
    }

    [Fact]
    public async Task Update_user_changes_the_name_and_the_email_that_logs_in_once_verified()
    {
        using var admin = await api.CreateClientAsync();
        var (email, id) = await RegisterAsync(admin);
        string identityId = InScope(sp => sp.GetRequiredService<ApplicationDbContext>().Set<User>()
            .Single(u => u.Email == new Email(email)).IdentityId!);
        // Prefixing the unique address keeps the new one unique as well.
        string newEmail = "new-" + email;

        var response = await admin.PostAsJsonAsync("api/v1/users/update-user", new
        {
            userIdentity = identityId, firstName = "Renamed", lastName = "Person", email = newEmail, phoneNumber = "0800", twoFactorRequired = false, suppressNotification = true
        });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var user = (await ReadAsync(await admin.GetAsync("api/v1/users/get-user-by-id?userId=" + id))).GetProperty("value");
        // displayName is the first and last name joined with a space.
        Assert.Equal("Renamed Person", user.GetProperty("displayName").GetString());
        Assert.Equal("0800", user.GetProperty("phoneNumber").GetString());
        // The new address is confirmed with the token of the link mailed to it.
        string body = InScope(sp => sp.GetRequiredService<ApplicationDbContext>().Set<Notification>()
            .Single(n => n.ToUserId == Guid.Parse(id) && n.Body.Contains("/login?name=" + newEmail + "&token=")).Body);
        // The token runs from after "&token=" to the end of its line; for a body
        // "...&token=abc\nRegards" this gives "abc". It is posted as found, with no further
        // escaping.
        string token = body.Split("&token=")[1].Split('\n')[0];
        using var client = api.CreateClient();
        var verify = await client.PostAsJsonAsync("api/v1/users/verify-email", new { email = newEmail, token });
        Assert.Equal(HttpStatusCode.OK, verify.StatusCode);
        // Once verified, the new address logs in and the old one is refused with 400.
        Assert.Equal(HttpStatusCode.OK, (await LogInAsync(client, newEmail, Password)).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await LogInAsync(client, email, Password)).StatusCode);
    }

    [Fact]
    public async Task Disable_refuses_the_log_in_and_enable_allows_it_again()
    {
        using var admin = await api.CreateClientAsync();
        var (email, id) = await RegisterAsync(admin);
        using var client = api.CreateClient();

        // Disabling takes the user id returned by registration.
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("api/v1/users/disable-user", new { userId = id })).StatusCode);
        var refused = await LogInAsync(client, email, Password);
        // A disabled user's correct password is still refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("api/v1/users/enable-user", new { userId = id })).StatusCode);
        // The same client is reused, so only the enable call separates the refused log-in from the
        // accepted one.
        Assert.Equal(HttpStatusCode.OK, (await LogInAsync(client, email, Password)).StatusCode);
    }

    [Fact]
    public async Task Delete_user_removes_the_user_and_its_login()
    {
        using var admin = await api.CreateClientAsync();
        var (email, id) = await RegisterAsync(admin);

        var response = await admin.PostAsJsonAsync("api/v1/users/delete-user", new { userId = id });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("User does not exist", ErrorName(await ReadAsync(await admin.GetAsync("api/v1/users/get-user-by-id?userId=" + id))));
        // The two routes word a missing user differently: "User does not exist" from
        // get-user-by-id and "The user does not exist" from log-in.
        Assert.Equal("The user does not exist", ErrorName(await ReadAsync(await LogInAsync(api.CreateClient(), email, Password))));
    }

    [Fact]
    public async Task Routes_for_administrators_refuse_an_ordinary_user()
    {
        using var client = await api.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);
        // The ordinary user's token is accepted, but this administrators' route answers 403.
        var response = await client.GetAsync("api/v1/users/get-user-by-name?email=" + ApiFactory.AdminEmail);

        Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
    }
}
