/*
 * Six roles, numbered 0 to 5 in declared order by default.
 */
namespace MIS.Application.Enums;

public enum Roles
{
    SystemAdmin,
    SuperAdmin,
    SuperUser,
    MinistryAdmin,
    MinistryBranchAdmin,
    MinistryBranchUser
}
