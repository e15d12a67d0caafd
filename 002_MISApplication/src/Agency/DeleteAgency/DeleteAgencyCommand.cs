/*
 * Requests deletion of the agency with this Code and declares a bool result.
 */
using FluentValidation;
using MIS.Application.Abstractions.Messaging;
using MediatR;
using MIS.Domain.Abstractions;

namespace MIS.Application.Agency.DeleteAgency;

public sealed record DeleteAgencyCommand(string Code) : ICommand<bool>;
