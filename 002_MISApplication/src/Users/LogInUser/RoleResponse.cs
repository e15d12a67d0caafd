/*
 * A plain role shape: identifier, name, description, and a nullable auto-assignment flag.
 */
namespace MIS.Application.Users.LogInUser;
public class RoleResponse
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public bool? IsAutoAssigned { get; set; }
}
