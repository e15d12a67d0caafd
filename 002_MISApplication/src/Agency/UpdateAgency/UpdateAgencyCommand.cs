/*
 * Carries an agency Code with new Name and IsActive values and declares an AgencyResponse result.
 */
using FluentValidation;
using MIS.Application.Abstractions.Messaging;
using MediatR;
using MIS.Domain.Abstractions;

namespace MIS.Application.Agency.UpdateAgency;

public sealed record UpdateAgencyCommand(string Code, string Name, bool IsActive) 
    : ICommand<AgencyResponse>;
