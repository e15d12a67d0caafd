namespace MIS.Api.Controllers.Users;

/// <summary>
/// Defines register user request
/// </summary>
/// <param name="Email">Defines the user email</param>
/// <param name="FirstName">defines the users first name</param>
/// <param name="LastName">defines the user last name</param>
/// <param name="Password">defines the user password</param>
public sealed record RegisterUserRequest(string Email, string FirstName, string LastName, string Password,
    string PhoneNumber = "", string BranchId = "", int RoleId = 4,
    [Swashbuckle.AspNetCore.Annotations.SwaggerParameter("false")]
    bool AutoConfirmMail = false,
    [Swashbuckle.AspNetCore.Annotations.SwaggerParameter("false")]
    bool IsSuperAdmin = false,
    [Swashbuckle.AspNetCore.Annotations.SwaggerParameter("false")]
    bool IsMinistryAdmin = false,
    [Swashbuckle.AspNetCore.Annotations.SwaggerParameter("false")]
    bool IsBranchAdmin = false);
