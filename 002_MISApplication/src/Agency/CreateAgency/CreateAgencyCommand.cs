/*
 * Request to create an agency from its code, name and active flag, answered with an
 * AgencyResponse.
 */
using FluentValidation;
using MIS.Application.Abstractions.Messaging;
using MediatR;
using MIS.Domain.Abstractions;

namespace MIS.Application.Agency.CreateAgency;

public sealed record CreateAgencyCommand(string Code, string Name, bool IsActive) 
    : ICommand<AgencyResponse>;
