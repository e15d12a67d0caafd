/*
 * Parameterless query asking for every collection agency as a sequence of CollectionAgencyDto.
 */
namespace MIS.Application.Users.UserAgencies.GetAllCollectionAgenciesQuery;

using MIS.Application.Abstractions.Messaging;
using System.Collections.Generic;
using MIS.Application.Users.UserAgencies.DTO;

public sealed record GetAllCollectionAgenciesQuery : IQuery<IEnumerable<CollectionAgencyDto>>;
