/*
 * Exercises the user-role endpoints over HTTP through the shared ApiFactory host, mostly with a
 * Super Admin client from CreateClientAsync. RolesOfAsync reads a user's assignments from the
 * value array of get-roles-by-user-id, and AssignAsync posts a role for the Clerk id. The write
 * tests create a role with AddRoleAsync, assign it, then read the result back through
 * RolesOfAsync. ReadAsync and AddRoleAsync come in through the static import of
 * RolesControllerTests. The classes of the Api collection share one host and one database, so
 * assignments made here persist for later tests.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using MIS.Tests.Support;
using static MIS.Tests.Roles.RolesControllerTests;

namespace MIS.Tests.Roles;

/// <summary>
/// api/v1/user-roles as the seeded Super Admin. Writes touch only roles.clerk@mis.local (stubs/db/seed/20-roles.sql),
/// which never logs in.
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class UserRolesControllerTests(ApiFactory api)
{
    /// <summary>
    /// Admin and Clerk are user ids from the seed; reads check Admin's assignments, and every write
    /// in this class goes to Clerk.
    /// </summary>
    private const string Admin = "9e2a41c7-3b8d-4f60-a1e5-000000000001";
    private const string Clerk = "9e2a41c7-3b8d-4f60-a1e5-000000000020";

    /// <summary>
    /// Returns the elements of the value array as they are; callers pick roleName, roleId or
    /// userRoleId from each one.
    /// </summary>
    private static async Task<JsonElement[]> RolesOfAsync(HttpClient client, string userId) =>
        (await ReadAsync(await client.GetAsync($"api/v1/user-roles/get-roles-by-user-id?UserId={userId}")))
            .GetProperty("value").EnumerateArray().ToArray();

    /// <summary>
    /// Always assigns to Clerk; the anonymous object serialises to userId and roleId, the two
    /// fields the endpoint is posted.
    /// </summary>
    private static async Task<HttpResponseMessage> AssignAsync(HttpClient client, int roleId) =>
        await client.PostAsJsonAsync("api/v1/user-roles/assign-role-to-user", new { userId = Clerk, roleId });

    [Fact]
    public async Task Get_all_user_roles_pages_and_sorts_with_names()
    {
        using var client = await api.CreateClientAsync();
        // The sort parameter is the URL-encoded JSON array ["userRoleId"], so rows come in
        // ascending assignment id and take=2 keeps the first two. requireTotalCount adds
        // totalCount, which is only checked as a lower bound because other tests add assignments
        // to the same database.
        var body = await ReadAsync(await client.GetAsync(
            "api/v1/user-roles/get-all-user-roles?take=2&requireTotalCount=true&sort=%5B%22userRoleId%22%5D"));

        var rows = body.GetProperty("data").EnumerateArray().ToArray();
        Assert.Equal(2, rows.Length);
        Assert.True(body.GetProperty("totalCount").GetInt32() >= 5);
        // The lowest assignment id is expected to be the admin's Super Admin assignment, with role
        // name and user e-mail joined into the row.
        Assert.Equal("Super Admin", rows[0].GetProperty("roleName").GetString());
        Assert.Equal("admin@mis.local", rows[0].GetProperty("userEmail").GetString());
    }

    [Fact]
    public async Task Get_roles_by_user_id_lists_the_admins_assignments()
    {
        using var client = await api.CreateClientAsync();
        var names = (await RolesOfAsync(client, Admin)).Select(r => r.GetProperty("roleName").GetString()).ToArray();

        Assert.Contains("Super Admin", names);
        Assert.Contains("All Users", names);
    }

    [Fact]
    public async Task Get_roles_by_user_id_refuses_an_id_that_is_no_guid()
    {
        using var client = await api.CreateClientAsync();
        // 42 is not a GUID, so the request is refused with 400 and the error code InvalidUserId.
        var response = await client.GetAsync("api/v1/user-roles/get-roles-by-user-id?UserId=42");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("InvalidUserId", (await ReadAsync(response)).GetProperty("error").GetProperty("code").GetString());
    }

    [Fact]
    public async Task Assign_role_to_user_adds_the_assignment()
    {
        using var client = await api.CreateClientAsync();
        // A new role per test keeps the assertion independent of any role Clerk already holds.
        int roleId = await AddRoleAsync(client, "Test role to assign");

        var response = await AssignAsync(client, roleId);

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains(await RolesOfAsync(client, Clerk), r => r.GetProperty("roleId").GetInt32() == roleId);
    }

    [Fact]
    public async Task Delete_user_role_removes_one_assignment_and_fails_on_a_missing_one()
    {
        using var client = await api.CreateClientAsync();
        int roleId = await AddRoleAsync(client, "Test role to unassign");
        await AssignAsync(client, roleId);
        // Single works because the role was just created, so only this test's assignment carries
        // its roleId.
        int userRoleId = (await RolesOfAsync(client, Clerk)).Single(r => r.GetProperty("roleId").GetInt32() == roleId)
            .GetProperty("userRoleId").GetInt32();

        // The id is sent wrapped in an object with a value property. The same body is posted
        // twice: the first call removes the row, and the second finds nothing and must answer with
        // the code DeleteUserRole.Failed.
        var deleted = await client.PostAsJsonAsync("api/v1/user-roles/delete-user-role", new { userRoleId = new { value = userRoleId } });
        var missing = await client.PostAsJsonAsync("api/v1/user-roles/delete-user-role", new { userRoleId = new { value = userRoleId } });

        Assert.Equal(HttpStatusCode.OK, deleted.StatusCode);
        Assert.DoesNotContain(await RolesOfAsync(client, Clerk), r => r.GetProperty("roleId").GetInt32() == roleId);
        Assert.Equal("DeleteUserRole.Failed", (await ReadAsync(missing)).GetProperty("error").GetProperty("code").GetString());
    }

    [Fact]
    public async Task Delete_all_roles_for_user_empties_the_users_roles()
    {
        using var client = await api.CreateClientAsync();
        // Role 7 is assigned first so that Clerk holds at least one role and the empty result
        // proves something was deleted; the status of this call is not checked. This test leaves
        // Clerk with no roles.
        await AssignAsync(client, 7);

        var response = await client.PostAsJsonAsync("api/v1/user-roles/delete-all-roles-for-user", new { userId = new { value = Clerk } });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Empty(await RolesOfAsync(client, Clerk));
    }

    [Fact]
    public async Task An_ordinary_user_is_refused()
    {
        // Logs in as the ordinary seeded user instead of the Super Admin. The route answers 403
        // rather than 401, because the token itself is accepted.
        using var client = await api.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);

        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("api/v1/user-roles/get-all-user-roles")).StatusCode);
    }
}
