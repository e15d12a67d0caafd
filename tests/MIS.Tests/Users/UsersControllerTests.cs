using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using MIS.Tests.Support;

namespace MIS.Tests.Users;

[Collection(ApiCollection.Name)]
public sealed class UsersControllerTests(ApiFactory api)
{
    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    [Fact]
    public async Task Log_in_returns_a_bearer_token_with_the_users_roles()
    {
        using var client = api.CreateClient();
        var response = await client.PostAsJsonAsync("api/v1/users/log-in",
            new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword });

        var value = (await ReadAsync(response)).GetProperty("value");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("Bearer", value.GetProperty("token_type").GetString());
        Assert.False(string.IsNullOrEmpty(value.GetProperty("access_token").GetString()));
        Assert.Contains(value.GetProperty("user").GetProperty("roles").EnumerateArray(),
            role => role.GetProperty("name").GetString() == "Super Admin");
    }

    [Fact]
    public async Task Log_in_with_a_wrong_password_is_refused()
    {
        using var client = api.CreateClient();
        var response = await client.PostAsJsonAsync("api/v1/users/log-in",
            new { email = ApiFactory.UserEmail, password = "Wrong#2024pass" });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("User Login Failed " + ApiFactory.UserEmail,
            (await ReadAsync(response)).GetProperty("error").GetProperty("name").GetString());
    }

    [Fact]
    public async Task Log_in_with_an_empty_email_is_refused()
    {
        using var client = api.CreateClient();
        var response = await client.PostAsJsonAsync("api/v1/users/log-in", new { email = "", password = "x" });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("User.LoginUser", (await ReadAsync(response)).GetProperty("error").GetProperty("code").GetString());
    }

    [Fact]
    public async Task Routes_for_administrators_refuse_an_ordinary_user()
    {
        using var client = await api.CreateClientAsync(ApiFactory.UserEmail, ApiFactory.UserPassword);
        var response = await client.GetAsync("api/v1/users/get-user-by-name?email=" + ApiFactory.AdminEmail);

        Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
    }
}
