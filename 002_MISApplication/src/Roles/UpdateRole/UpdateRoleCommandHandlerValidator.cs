/*
 * Validates an update-role command. Both RoleId and Name must be non-empty, and each failing field
 * produces its own FluentValidation error.
 */
using System.Linq.Expressions;
using FluentValidation;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;
namespace MIS.Application.Roles.UpdateRole;

internal sealed class UpdateRoleCommandHandlerValidator : AbstractValidator<UpdateRoleCommand>
{
    public UpdateRoleCommandHandlerValidator()
    {
        RuleFor(c => c.RoleId).NotEmpty();
        RuleFor(c => c.Name).NotEmpty();
    }
}
