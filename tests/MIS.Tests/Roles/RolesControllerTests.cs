/*
 * Calls the roles endpoints over HTTP on the shared ApiFactory host, logged in as the seeded admin
 * unless a test passes other credentials, and reads each body as a raw JsonElement. Tests that
 * change data make their own roles first with AddRoleAsync, so they never rename or delete a
 * seeded role.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using MIS.Tests.Support;

namespace MIS.Tests.Roles;

/// <summary>
/// api/v1/roles as the seeded Super Admin, against the stand-in database (roles of RoleConfiguration).
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class RolesControllerTests(ApiFactory api)
{
    /// <summary>
    /// Parses the body whatever the status, so error bodies are read the same way; a body that is
    /// not JSON throws here.
    /// </summary>
    internal static async Task<JsonElement> ReadAsync(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    /// <summary>
    /// Creates the role with isAutoAssigned false and returns the id the API reports under
    /// value.id; any status other than 200 fails the calling test.
    /// </summary>
    internal static async Task<int> AddRoleAsync(HttpClient client, string name)
    {
        var response = await client.PostAsJsonAsync("api/v1/roles/add-role",
            new { name, description = "made by a test", isAutoAssigned = false });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return (await ReadAsync(response)).GetProperty("value").GetProperty("id").GetInt32();
    }

    /// <summary>
    /// Takes the name of each row in the data array; a row without a name property throws.
    /// </summary>
    private static string[] Names(JsonElement loadResult) =>
        loadResult.GetProperty("data").EnumerateArray().Select(r => r.GetProperty("name").GetString()!).ToArray();

    [Fact]
    public async Task Get_all_roles_sorts_and_pages_without_the_excluded_role()
    {
        using var client = await api.CreateClientAsync();
        const string sort = "sort=%5B%7B%22selector%22%3A%22name%22%2C%22desc%22%3Afalse%7D%5D";

        // The first call lists every role under the sort; the second skips one and takes two under
        // the same sort, so it must match positions 1 and 2 of the full list.
        var all = await client.GetAsync($"api/v1/roles/get-all-roles?{sort}&requireTotalCount=true");
        var page = await ReadAsync(await client.GetAsync($"api/v1/roles/get-all-roles?{sort}&skip=1&take=2"));

        Assert.Equal(HttpStatusCode.OK, all.StatusCode);
        // Only the presence of the header is checked, not its value.
        Assert.True(all.Headers.Contains("X-Data-As-Of-Utc"));
        var names = Names(await ReadAsync(all));
        Assert.Equal("All Users", names[0]);
        Assert.DoesNotContain("Super User", names);
        // The range 1..3 covers indices 1 and 2.
        Assert.Equal(names[1..3], Names(page));
    }

    [Fact]
    public async Task Get_role_by_id_reads_the_seeded_role()
    {
        using var client = await api.CreateClientAsync();
        var body = await ReadAsync(await client.GetAsync("api/v1/roles/get-role-by-id?RoleId=3"));

        Assert.Equal("Super Admin", body.GetProperty("value").GetProperty("name").GetString());
    }

    [Fact]
    public async Task Get_role_by_id_of_a_missing_role_fails()
    {
        using var client = await api.CreateClientAsync();
        var response = await client.GetAsync("api/v1/roles/get-role-by-id?RoleId=987654");

        // A missing id gives 400 with the error code in error.code, not 404.
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("UserRole.GetRole", (await ReadAsync(response)).GetProperty("error").GetProperty("code").GetString());
    }

    [Fact]
    public async Task Get_user_roles_by_user_id_lists_the_admins_roles()
    {
        using var client = await api.CreateClientAsync();
        var body = await ReadAsync(await client.GetAsync(
            "api/v1/roles/get-user-roles-by-user-id?UserId=9e2a41c7-3b8d-4f60-a1e5-000000000001"));

        Assert.Contains(body.GetProperty("value").EnumerateArray(), r => r.GetProperty("name").GetString() == "Super Admin");
    }

    [Fact]
    public async Task Add_role_clears_the_cached_list()
    {
        using var client = await api.CreateClientAsync();
        // The first read fills the cache, so the second is expected to report HIT; the Guid suffix
        // keeps the new name from matching an earlier run's role.
        await client.GetAsync("api/v1/roles/get-all-roles");
        var cached = await client.GetAsync("api/v1/roles/get-all-roles");
        string name = "Test role " + Guid.NewGuid().ToString("N")[..8];

        await AddRoleAsync(client, name);
        var after = await client.GetAsync("api/v1/roles/get-all-roles");

        Assert.Equal("HIT", cached.Headers.GetValues("X-Cache").Single());
        // Adding a role has to drop the cached list, so the next read is a MISS that already holds
        // the new name.
        Assert.Equal("MISS", after.Headers.GetValues("X-Cache").Single());
        Assert.Contains(name, Names(await ReadAsync(after)));
    }

    [Fact]
    public async Task Update_role_renames_the_role()
    {
        using var client = await api.CreateClientAsync();
        int id = await AddRoleAsync(client, "Test role to rename");

        // The flag changes from false to true, so the read-back shows whether the update reached
        // isAutoAssigned as well as the name.
        var response = await client.PostAsJsonAsync("api/v1/roles/update-role",
            new { roleId = id, name = "Test role renamed", description = "renamed", isAutoAssigned = true });
        var read = await ReadAsync(await client.GetAsync($"api/v1/roles/get-role-by-id?RoleId={id}"));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("Test role renamed", read.GetProperty("value").GetProperty("name").GetString());
        Assert.True(read.GetProperty("value").GetProperty("isAutoAssigned").GetBoolean());
    }

    [Fact]
    public async Task Delete_role_removes_it_and_a_second_delete_fails()
    {
        using var client = await api.CreateClientAsync();
        int id = await AddRoleAsync(client, "Test role to delete");

        var deleted = await client.PostAsJsonAsync("api/v1/roles/delete-role", new { roleId = id });
        // The same id is deleted again; the role is gone by then, so this call must fail with
        // UserRole.DeleteRole.
        var again = await client.PostAsJsonAsync("api/v1/roles/delete-role", new { roleId = id });

        Assert.Equal(HttpStatusCode.OK, deleted.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
        Assert.Equal("UserRole.DeleteRole", (await ReadAsync(again)).GetProperty("error").GetProperty("code").GetString());
    }

    [Fact]
    public async Task An_ordinary_user_is_refused()
    {
        // Logged in with the ordinary user's credentials, the same list call must give 403.
        using var client = await api.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);

        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("api/v1/roles/get-all-roles")).StatusCode);
    }
}
