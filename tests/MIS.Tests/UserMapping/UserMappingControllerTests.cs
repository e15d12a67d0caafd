/*
 * Drives the user-mapping endpoints for agencies and revenue offices over HTTP with Super Admin
 * clients. ReadAsync fails the test on any non-success status and returns the parsed root.
 * ListAsync and LoadAsync take the value array or the data array of a GET, the two response shapes
 * these routes use. Write tests create mappings under a new GUID through AddAgencyAsync or
 * AddOfficeAsync, so the user has exactly one row and its id can be read with Assert.Single.
 * Refusals are read from the raw response; AssertRefusedAsync checks validation messages in
 * detail.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using MIS.Tests.Support;

namespace MIS.Tests.UserMapping;

/// <summary>
/// api/v1/user-mapping as the seeded Super Admin, over stubs/db/seed/30-mapping.sql (mappings of
/// user@mis.local). Writes go to fresh user ids, so the seeded mappings stay as they are.
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class UserMappingControllerTests(ApiFactory api)
{
    /// <summary>
    /// Every action name, including its query string, is appended to this prefix.
    /// </summary>
    private const string Route = "api/v1/user-mapping/";
    /// <summary>
    /// The seeded user whose agency and office mappings the read tests expect.
    /// </summary>
    private const string SeededUser = "9e2a41c7-3b8d-4f60-a1e5-000000000002";

    /// <summary>
    /// The body becomes the assertion message, so a refused call shows the server's answer.
    /// </summary>
    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response)
    {
        string body = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, body);
        return JsonDocument.Parse(body).RootElement;
    }

    /// <summary>
    /// For routes that return their rows under value.
    /// </summary>
    private static async Task<JsonElement[]> ListAsync(HttpClient client, string action) =>
        (await ReadAsync(await client.GetAsync(Route + action))).GetProperty("value").EnumerateArray().ToArray();

    /// <summary>
    /// For the get-all routes, which return their rows under data.
    /// </summary>
    private static async Task<JsonElement[]> LoadAsync(HttpClient client, string action) =>
        (await ReadAsync(await client.GetAsync(Route + action))).GetProperty("data").EnumerateArray().ToArray();

    /// <summary>
    /// A null body is sent as an empty JSON object. The response is only checked for success and
    /// then discarded.
    /// </summary>
    private static async Task PostAsync(HttpClient client, string action, object? body = null) =>
        await ReadAsync(await client.PostAsJsonAsync(Route + action, body ?? new { }));

    /// <summary>
    /// ToString turns string and number properties alike into text, and Order makes the result
    /// independent of row order. Numbers are therefore sorted as text, so "10" would come before
    /// "2".
    /// </summary>
    private static string[] Values(IEnumerable<JsonElement> items, string name) =>
        items.Select(item => item.GetProperty(name).ToString()).Order().ToArray();

    /// <summary>A new user id with one agency mapping; returns the user id and the mapping id.</summary>
    private static async Task<(Guid UserId, int Id)> AddAgencyAsync(HttpClient client, string agencyCode)
    {
        // A new id starts with no mappings, so the lookup after the add must return exactly the
        // new one.
        var userId = Guid.NewGuid();
        await PostAsync(client, "user-agencies-add", new { userId, agencyCode, isActive = true, createdBy = "test" });
        var agencies = await ListAsync(client, $"user-agencies-get-by-user-id?userId={userId}");
        // Assert.Single fails if the add produced no row or more than one; the mapping id is read
        // from its id field.
        return (userId, Assert.Single(agencies).GetProperty("id").GetInt32());
    }

    private static async Task<(Guid UserId, int Id)> AddOfficeAsync(HttpClient client, string revenueOfficeCode)
    {
        var userId = Guid.NewGuid();
        await PostAsync(client, "user-offices-add", new { userId, revenueOfficeCode, isActive = true, createdBy = "test" });
        var offices = await ListAsync(client, $"user-offices-get-by-user-id?userId={userId}");
        // Office mappings return their id as userRevenueOfficeId rather than id.
        return (userId, Assert.Single(offices).GetProperty("userRevenueOfficeId").GetInt32());
    }

    /// <summary>A refused request answers 400 with the entity's message.</summary>
    private static async Task AssertRefusedAsync(HttpResponseMessage response, string message)
    {
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // Only the start of detail is compared, so text after the entity's message is allowed.
        Assert.StartsWith(message, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("detail").GetString());
    }

    [Fact]
    public async Task User_agencies_by_user_id_join_the_agency_names()
    {
        using var client = await api.CreateClientAsync();
        var agencies = await ListAsync(client, $"user-agencies-get-by-user-id?userId={SeededUser}");
        // The names are joined in from the agency codes of the seeded mappings.
        Assert.Equal(["BOARD OF INTERNAL REVENUE", "MINISTRY OF EDUCATION"], Values(agencies, "agencyName"));
    }

    [Fact]
    public async Task User_agency_by_id_returns_the_mapping_and_null_for_a_missing_id()
    {
        using var client = await api.CreateClientAsync();
        var (userId, id) = await AddAgencyAsync(client, "MOE");

        // The mapping created above is read back by its id; agencyName shows that the code MOE is
        // joined to its agency.
        var agency = (await ReadAsync(await client.GetAsync(Route + $"user-agency-get-by-id?id={id}"))).GetProperty("value");
        Assert.Equal(userId, agency.GetProperty("userId").GetGuid());
        Assert.Equal("MINISTRY OF EDUCATION", agency.GetProperty("agencyName").GetString());
        // An unknown id still returns success, with a null value rather than a 404.
        var missing = await ReadAsync(await client.GetAsync(Route + "user-agency-get-by-id?id=987654"));
        Assert.Equal(JsonValueKind.Null, missing.GetProperty("value").ValueKind);
    }

    [Fact]
    public async Task All_user_agencies_hold_the_seeded_mappings()
    {
        using var client = await api.CreateClientAsync();
        var agencies = await LoadAsync(client, "user-agencies-get-all");
        // userId is compared as a string, so its text form must match SeededUser exactly.
        Assert.Contains(agencies, a => a.GetProperty("agencyCode").GetString() == "MOE"
            && a.GetProperty("userId").GetString() == SeededUser);
    }

    [Fact]
    public async Task User_office_by_id_joins_the_office_name()
    {
        using var client = await api.CreateClientAsync();
        // Mapping 1 is a seeded row; revenueOffice holds the joined office name, not a code.
        var office = (await ReadAsync(await client.GetAsync(Route + "user-office-get-by-id?id=1"))).GetProperty("value");
        Assert.Equal("Yaba Tax Office", office.GetProperty("revenueOffice").GetString());
    }

    [Fact]
    public async Task All_user_offices_hold_the_seeded_mappings()
    {
        using var client = await api.CreateClientAsync();
        var offices = await LoadAsync(client, "user-offices-get-all");
        Assert.Contains(offices, o => o.GetProperty("revenueOffice").GetString() == "Surulere Tax Office"
            && o.GetProperty("userId").GetString() == SeededUser);
    }

    [Fact]
    public async Task Collection_agencies_are_listed()
    {
        using var client = await api.CreateClientAsync();
        var agencies = await LoadAsync(client, "collection-agency-get-all");
        // The seed holds exactly these four collection agencies.
        Assert.Equal(["BIR", "MOE", "MOH", "MOT"], Values(agencies, "agencyCode"));
    }

    [Fact]
    public async Task Revenue_offices_are_listed_with_their_ids_as_codes()
    {
        using var client = await api.CreateClientAsync();
        var offices = await LoadAsync(client, "revenue-office-get-all");
        // The codes are the office ids as text, the same "1", "2" and "3" used as
        // revenueOfficeCode in the office mappings.
        Assert.Equal(["1", "2", "3"], Values(offices, "revenueOfficeCode"));
        Assert.Contains(offices, o => o.GetProperty("revenueOfficeName").GetString() == "Yaba Tax Office");
    }

    [Fact]
    public async Task Adding_a_user_agency_shows_at_once_in_the_user_agencies_and_a_blank_code_or_empty_body_is_refused()
    {
        using var client = await api.CreateClientAsync();
        var userId = Guid.NewGuid();
        // Read once before the add: the add must not leave these answers cached.
        Assert.Empty(await ListAsync(client, $"user-agencies-get-by-user-id?userId={userId}"));
        // The get-all list is read before the add as well, so it is also covered by the cache
        // check.
        Assert.DoesNotContain(await LoadAsync(client, "user-agencies-get-all"), a => a.GetProperty("userId").GetGuid() == userId);
        await PostAsync(client, "user-agencies-add", new { userId, agencyCode = "MOH", isActive = true, createdBy = "test" });
        var agencies = await ListAsync(client, $"user-agencies-get-by-user-id?userId={userId}");
        // The add must appear in both lists at once, with the agency name joined for the new code.
        Assert.Equal("MINISTRY OF HEALTH", Assert.Single(agencies).GetProperty("agencyName").GetString());
        Assert.Contains(await LoadAsync(client, "user-agencies-get-all"), a => a.GetProperty("userId").GetGuid() == userId);

        // An empty body has neither user id nor code and is refused with 400; only the status is
        // checked.
        var empty = await client.PostAsJsonAsync(Route + "user-agencies-add", new { });
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        // A code of a single space counts as blank and is refused with the entity's message.
        await AssertRefusedAsync(await client.PostAsJsonAsync(Route + "user-agencies-add", new { userId, agencyCode = " ", isActive = true }),
            "AgencyCode cannot be null or empty.");
    }

    [Fact]
    public async Task Updating_a_user_agency_changes_its_code_and_keeps_it_active()
    {
        using var client = await api.CreateClientAsync();
        var (userId, id) = await AddAgencyAsync(client, "MOE");
        // The update sends the mapping id and the same user id; only the code changes.
        await PostAsync(client, "user-agencies-update", new { id, userId, agencyCode = "MOT", isActive = true });
        var agency = Assert.Single(await ListAsync(client, $"user-agencies-get-by-user-id?userId={userId}"));
        Assert.Equal("MINISTRY OF TRANSPORT", agency.GetProperty("agencyName").GetString());
        // The single row now has the new agency's name and is still active.
        Assert.True(agency.GetProperty("isActive").GetBoolean());
    }

    [Fact]
    public async Task Deleting_a_user_agency_removes_it()
    {
        using var client = await api.CreateClientAsync();
        var (userId, id) = await AddAgencyAsync(client, "BIR");
        // The id goes in the query string, and PostAsync sends an empty object as the body.
        await PostAsync(client, $"user-agencies-delete?id={id}");
        Assert.Empty(await ListAsync(client, $"user-agencies-get-by-user-id?userId={userId}"));
    }

    [Fact]
    public async Task User_offices_by_user_id_join_the_office_names()
    {
        using var client = await api.CreateClientAsync();
        var offices = await ListAsync(client, $"user-offices-get-by-user-id?userId={SeededUser}");
        Assert.Equal(["Surulere Tax Office", "Yaba Tax Office"], Values(offices, "revenueOffice"));
    }

    [Fact]
    public async Task Adding_a_user_office_shows_in_the_user_offices_and_a_blank_code_is_refused()
    {
        using var client = await api.CreateClientAsync();
        // Office code 3 is joined to Surulere Tax Office in the seed.
        var (userId, _) = await AddOfficeAsync(client, "3");
        var offices = await ListAsync(client, $"user-offices-get-by-user-id?userId={userId}");
        Assert.Equal("Surulere Tax Office", Assert.Single(offices).GetProperty("revenueOffice").GetString());

        await AssertRefusedAsync(await client.PostAsJsonAsync(Route + "user-offices-add", new { userId, revenueOfficeCode = " ", isActive = true }),
            "RevenueOfficeCode cannot be null or empty.");
    }

    [Fact]
    public async Task Updating_a_user_office_changes_it_and_a_missing_id_is_refused()
    {
        using var client = await api.CreateClientAsync();
        var (userId, id) = await AddOfficeAsync(client, "1");
        // Moves the mapping from office 1 to office 2; the user still has exactly one row.
        await PostAsync(client, "user-offices-update", new { id, userId, revenueOfficeCode = "2", isActive = true });
        var offices = await ListAsync(client, $"user-offices-get-by-user-id?userId={userId}");
        Assert.Equal("Yaba Tax Office", Assert.Single(offices).GetProperty("revenueOffice").GetString());

        // 987654 is expected not to exist, so the update is refused with 400. The message is in
        // error.name, not in detail as for validation refusals.
        var missing = await client.PostAsJsonAsync(Route + "user-offices-update",
            new { id = 987654, userId, revenueOfficeCode = "2", isActive = true });
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        Assert.Equal("The UserRevenueOffice to update was not found.",
            JsonDocument.Parse(await missing.Content.ReadAsStringAsync()).RootElement.GetProperty("error").GetProperty("name").GetString());
    }

    [Fact]
    public async Task Deleting_a_user_office_removes_it()
    {
        using var client = await api.CreateClientAsync();
        var (userId, id) = await AddOfficeAsync(client, "2");
        await PostAsync(client, $"user-offices-delete?id={id}");
        Assert.Empty(await ListAsync(client, $"user-offices-get-by-user-id?userId={userId}"));
    }

    [Fact]
    public async Task Add_or_update_replaces_the_users_agency_and_offices()
    {
        using var client = await api.CreateClientAsync();
        var userId = Guid.NewGuid();
        // The first call creates the agency mapping with offices 1 and 2.
        await PostAsync(client, "user-agencies-revenue-offices-add-or-update", new
        {
            userId, agencyCode = "BIR", userRevenueOffices = new[] { new { revenueOfficeCode = "1" }, new { revenueOfficeCode = "2" } }
        });
        // Same agency again and an overlapping set of offices: the old office 1 goes, 2 stays, 3 comes.
        await PostAsync(client, "user-agencies-revenue-offices-add-or-update", new
        {
            userId, agencyCode = "BIR", userRevenueOffices = new[] { new { revenueOfficeCode = "2" }, new { revenueOfficeCode = "3" } }
        });

        var agencies = await ListAsync(client, $"user-agencies-get-by-user-id?userId={userId}");
        // The second call with the same agency does not add another row, so exactly one remains.
        Assert.Equal("BIR", Assert.Single(agencies).GetProperty("agencyCode").GetString());
        var offices = await ListAsync(client, $"user-offices-get-by-user-id?userId={userId}");
        // Values sorts the codes, so this checks the set of offices, not their order.
        Assert.Equal(["2", "3"], Values(offices, "revenueOfficeCode"));
    }
}
