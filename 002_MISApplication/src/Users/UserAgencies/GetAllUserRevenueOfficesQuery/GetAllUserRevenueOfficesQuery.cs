/*
 * Parameterless query message whose answer is a sequence of UserRevenueOfficeDto values.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;

namespace MIS.Application.Users.UserAgencies.GetAllUserRevenueOfficesQuery
{
    public sealed record GetAllUserRevenueOfficesQuery: IQuery<IEnumerable<UserRevenueOfficeDto>>;
}
