/*
 * Requests an agency-location update keyed by agency and location codes, which both default to
 * null, and declares a bool result.
 */
using FluentValidation;
using MIS.Application.Abstractions.Messaging;
using MediatR;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.AgencyLocation.UpdateAgencyLocation;

public sealed record UpdateAgencyLocationCommand(AgencyCode? AgencyCode = null, LocationCode? LocationCode = null) : ICommand<bool>;
