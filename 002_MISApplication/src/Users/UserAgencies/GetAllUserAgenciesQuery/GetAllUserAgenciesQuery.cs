/*
 * Parameterless query message whose answer is a sequence of UserAgencyDto values.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;

namespace MIS.Application.Users.UserAgencies.GetAllUserAgenciesQuery
{
    public sealed record GetAllUserAgenciesQuery: IQuery<IEnumerable<UserAgencyDto>>;
}
