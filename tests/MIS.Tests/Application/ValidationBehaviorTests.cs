using FluentValidation;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Tests.Application;

public sealed record ProbeQuery(DateTime? DateFrom, DateTime? DateTo) : IQuery<string>;

internal sealed class ProbeQueryHandler : IQueryHandler<ProbeQuery, string>
{
    public Task<Result<string>> Handle(ProbeQuery request, CancellationToken cancellationToken) =>
        Task.FromResult(Result.Success("handled"));
}

internal sealed class ProbeQueryValidator : AbstractValidator<ProbeQuery>
{
    public ProbeQueryValidator()
    {
        RuleFor(query => query).Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}

public class ValidationBehaviorTests
{
    private static ISender BuildSender()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<ICacheService>(_ => null!);
        services.AddApplication();
        services.AddMediatR(configuration => configuration.RegisterServicesFromAssembly(typeof(ValidationBehaviorTests).Assembly));
        services.AddScoped<IValidator<ProbeQuery>, ProbeQueryValidator>();
        return services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<ISender>();
    }

    [Fact]
    public async Task Failed_rule_stops_the_request_before_its_handler()
    {
        var sender = BuildSender();

        var exception = await Assert.ThrowsAsync<MIS.Application.Exceptions.ValidationException>(
            () => sender.Send(new ProbeQuery(new DateTime(2024, 2, 1), new DateTime(2024, 1, 1))));

        Assert.Contains(exception.Errors, error => error.ErrorMessage.StartsWith("FromDate must be earlier"));
        Assert.Equal("handled", (await sender.Send(new ProbeQuery(new DateTime(2024, 1, 1), new DateTime(2024, 2, 1)))).Value);
    }
}
