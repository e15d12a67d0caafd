/*
 * Registers a user in two stores: first the authentication service, then the local database
 * through the user repository and unit of work. The domain user is built, registered with the
 * authentication service, given the returned identity id, then saved. Optional email
 * auto-confirmation and role assignments follow, with a second save after the role links. Failures
 * come back as a Result holding the default Guid.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;
using MIS.Domain.Users.Events;
using Serilog;

namespace MIS.Application.Users.RegisterUser;

internal sealed class RegisterUserCommandHandler : ICommandHandler<RegisterUserCommand, Guid>
{
    private readonly IAuthenticationService _authenticationService;
    private readonly IUserRepository _userRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRoleRepository _roleRepository;
    private readonly IUserRoleRepository _userRoleRepository;
    public RegisterUserCommandHandler(
        IAuthenticationService authenticationService,
        IUserRepository userRepository,
        IUnitOfWork unitOfWork,
        IRoleRepository roleRepository,
        IUserRoleRepository userRoleRepository
        )
    {
        _authenticationService = authenticationService;
        _userRepository = userRepository;
        _unitOfWork = unitOfWork;
        _roleRepository = roleRepository;
        _userRoleRepository = userRoleRepository;
    }

    public async Task<Result<Guid>> Handle(RegisterUserCommand command, CancellationToken cancellationToken)
    {
        User user = _userRepository.Create(
           new UserId(Guid.NewGuid()),
           new FirstName(command.FirstName),
           new LastName(command.LastName),
           new Domain.Users.Email(command.Email),
           command.Password,
           command.PhoneNumber!
       );
        // BranchID is not a Create parameter, so it is set on the entity afterwards.
        user.BranchID = command.BranchId;

        Result<Guid> response = new Result<Guid>(default, false, new Error("User.RegisterUser", "User registration failed"));
        response.SetMessage("User registration failed");

        try
        {
            var result = await _authenticationService.RegisterAsync(user, cancellationToken);
            if (result.IsFailure)
            {
                // On an authentication failure the preset failure result is returned, with its
                // message replaced by the service's error name; nothing has been saved locally
                // yet.
                response.SetMessage(result.Error.Name);
                return response;
            }

            var identityId = result.Value;
            // UserCreatedDomainEventHandler reacts to this event by reloading the user by id and
            // queuing a notification email.
            user.RaiseDomainEvent(new UserCreatedDomainEvent(user.Id));
            user.SetIdentityId(identityId);
            _userRepository.Add(user);

            // This first save stores the user before email confirmation and role links; an
            // exception after it still returns a failed Result although the user is already saved.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            if (command.AutoConfirmMail)
            {
                await _authenticationService.AutoVerifyEmailAsync(user.Email.Value);
            }

            // The role from RoleId is linked only when found; an unknown id is skipped without
            // error.
            var roleFound = _roleRepository.GetRole(command.RoleId);
            if (roleFound is not null)
            {
                _userRoleRepository.AddUserRole(new UserRole(user.Id, roleFound.Id));
            }

            // Each of the three flags adds a fixed role looked up by name, independent of RoleId,
            // so one user can receive several roles.
            if (command.IsSuperAdmin)
            {
                var roleFound1 = _roleRepository.GetRoleByRoleName("Super User");
                _userRoleRepository.AddUserRole(new UserRole(user.Id, roleFound1.Id));
            }

            if (command.IsMinistryAdmin)
            {
                var roleFound2 = _roleRepository.GetRoleByRoleName("Ministry Admin");
                _userRoleRepository.AddUserRole(new UserRole(user.Id, roleFound2.Id));
            }

            if (command.IsBranchAdmin)
            {
                var roleFound3 = _roleRepository.GetRoleByRoleName("Ministry Branch Admin");
                _userRoleRepository.AddUserRole(new UserRole(user.Id, roleFound3.Id));
            }

            // The second save follows all role assignments.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            response = new Result<Guid>(user.Id.Value, true, new Error("", ""));
            response.SetMessage(response.IsSuccess ? "User was successfully registered" : response.Error.Name);
            return response;
        }
        catch (Exception ex)
        {
            // The exception text goes into the error, while the message stays a fixed generic
            // sentence.
            var errorResponse = new Result<Guid>(default, false, new Error("User.RegisterUser", ex.Message));
            errorResponse.SetMessage("There is error registering users");
            return errorResponse;
        }
    }
}
