/*
 * Read-only request for one agency looked up by its Code, answered with an AgencyResponse.
 */
using FluentValidation;
using MIS.Application.Abstractions.Messaging;
using MediatR;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.Agency.GetAgencyById;

public sealed record GetAgencyByCodeQuery(string Code) : IQuery<AgencyResponse>;
