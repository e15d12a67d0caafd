/*
 * Parameterless query message whose answer is a sequence of RevenueOfficeDto values.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;

namespace MIS.Application.Users.UserAgencies.GetAllRevenueOfficesQuery
{
    public sealed record GetAllRevenueOfficesQuery: IQuery<IEnumerable<RevenueOfficeDto>>;
}
