/*
 * Registers the application layer: MediatR handlers and four open pipeline behaviors, every
 * FluentValidation validator in this assembly, and the pricing service.
 */
using FluentValidation;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Behaviors;
using MIS.Domain.Bookings;

namespace MIS.Application;

public static class DependencyInjection
{
    public static IServiceCollection AddApplication(this IServiceCollection services)
    {
        services.AddMediatR(configuration =>
        {
            configuration.RegisterServicesFromAssembly(typeof(DependencyInjection).Assembly);
            // MediatR runs behaviors in registration order, so logging wraps validation, which
            // wraps query caching, with timing innermost around the handler.
            configuration.AddOpenBehavior(typeof(LoggingBehavior<,>),ServiceLifetime.Transient);
            configuration.AddOpenBehavior(typeof(ValidationBehavior<,>), ServiceLifetime.Transient);
            configuration.AddOpenBehavior(typeof(QueryCachingBehavior<,>), ServiceLifetime.Transient);
            configuration.AddOpenBehavior(typeof(TimingBehavior<,>), ServiceLifetime.Transient);

        });

        // Internal validator classes are picked up only because of includeInternalTypes.
        services.AddValidatorsFromAssembly(
            typeof(DependencyInjection).Assembly,
            ServiceLifetime.Scoped,
            includeInternalTypes: true
        );
        services.AddTransient<PricingService>();
        return services;
    }
}
