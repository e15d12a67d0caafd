/*
 * Registers the infrastructure layer in the service container: bound settings, the database
 * contexts and the Dapper connection factory, repositories and services, identity and user
 * services, caching, and scheduled background jobs. AddInfrastructure is the entry point and hands
 * off to AddPersistence, AddUsers and AddBackgroundJobs. Most repositories and services are
 * scoped, so each request or job scope gets its own instances, and those instances share that
 * scope's database contexts.
 */
using Dapper;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using MIS.Application.Abstractions.AppSettings;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Abstractions.Email;
using MIS.Application.Abstractions.ExternalApiData;
using MIS.Application.Abstractions.Localization;
using MIS.Application.Users.UserAgencies;
using MIS.Application.Abstractions.Clock;
using MIS.Application.Abstractions.Data;
using MIS.Application.Assessments;
using MIS.Application.InternalRevenue;
using MIS.Application.MDAAnalytics;
using MIS.Application.Taxreturns;
using MIS.Application.WithholdingsReturn;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Dashboard;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.TaxReturns;
using MIS.Domain.WithholdingReturn;
using MIS.Application.LGARegion;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using MIS.Domain.Bookings;
using MIS.Domain.Merchant;
using MIS.Domain.PayerRegistration;
using MIS.Application.PayerRegistration;
using MIS.Application.TaxCertificateService;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.Users.UserAgencies;
using MIS.Domain.Users.UserRevenueOffice;
using MIS.Domain.Menu;
using MIS.Domain.Notifications;
using MIS.Domain.Users;
using MIS.Application.Collections;
using MIS.Application.RevenueAndBudget;
using MIS.Domain.Budgets.MonthlyBudget;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Collections.Collection;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Infrastructure.Authentication;
using MIS.Infrastructure.Caching;
using MIS.Infrastructure.Clock;
using MIS.Infrastructure.Configurations;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Data;
using MIS.Infrastructure.Email;
using MIS.Infrastructure.ExternalApiData;
using MIS.Infrastructure.Helpers;
using MIS.Infrastructure.Services;
using MIS.Infrastructure.Localization;
using MIS.Infrastructure.Menu;
using MIS.Infrastructure.Outbox;
using MIS.Infrastructure.Repositories;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure;
using Quartz;

namespace MIS.Infrastructure;

public static class DependencyInjection
{
    /// <summary>
    /// Returns the same collection, so the call can be chained.
    /// </summary>
    public static IServiceCollection AddInfrastructure(this IServiceCollection services, IConfiguration configuration)
    {
        // AppSettings, MicroserviceSettings, HeaderKeyValue and ExternalApiDataOptions are bound
        // by section name through the options system, so consumers read them as IOptions of the
        // type.
        services.Configure<AppSettings>(configuration.GetSection(nameof(AppSettings)));
        // IAppSettings is the single AppSettings instance taken from IOptions. IOptions never
        // reloads, so later configuration changes are not seen.
        services.AddSingleton<IAppSettings>(sp => sp.GetRequiredService<IOptions<AppSettings>>().Value);
        services.Configure<MicroserviceSettings>(configuration.GetSection(nameof(MicroserviceSettings)));
        services.Configure<HeaderKeyValue>(configuration.GetSection(nameof(HeaderKeyValue)));
        services.Configure<ExternalApiDataOptions>(configuration.GetSection(nameof(ExternalApiDataOptions)));
        // EmailConfiguration is bound once, right here, and registered as its concrete type; a
        // missing section yields a default-constructed instance rather than no registration.
        services.AddSingleton(configuration.GetSection(nameof(EmailConfiguration)).Get<EmailConfiguration>() ?? new EmailConfiguration());

        // Transient, so each consumer gets its own DateTimeProvider.
        services.AddTransient<IDateTimeProvider, DateTimeProvider>();

        AddPersistence(services, configuration);

        // Agencies, locations, merchants and registration repositories
        services.AddScoped<IAgencyRepository, AgencyRepository>();
        services.AddScoped<IAgencyLocationRepository, AgencyLocationRepository>();
        services.AddScoped<ILocationRepository, LocationRepository>();
        services.AddScoped<IMerchantRepository, MerchantRepository>();
        services.AddScoped<IBookingRepository, BookingRepository>();
        services.AddScoped<ILgaRegionService, LgaRegionService>();

        // User agency and revenue-office mapping
        services.AddScoped<IUserAgencyRepository, UserAgencyRepository>();
        services.AddScoped<IUserRevenueOfficeRepository, UserRevenueOfficeRepository>();
        services.AddScoped<IRevenueOfficeRepository, RevenueOfficeRepository>();
        services.AddScoped<IUserAgencyLocationMappingService, UserAgencyLocationMappingService>();

        // Tax returns, with the assessments and withholding they combine
        services.AddScoped<ITaxpayerPayerRegArchiveRepository, TaxpayerPayerRegArchiveRepository>();
        services.AddScoped<ICollectionAgencyRepository, CollectionAgencyRepository>();
        services.AddScoped<IAssessmentRepository, AssessmentRepository>();
        services.AddScoped<IAssessmentService, AssessmentService>();
        services.AddScoped<IWithholdingReturnRepository, WithholdingReturnRepository>();
        services.AddScoped<IWithholdingReturnService, WithholdingReturnService>();
        services.AddScoped<ITaxReturnRepository, TaxReturnRepository>();
        services.AddScoped<ITaxReturnService, TaxReturnService>();

        /* Tax certificates */
        services.AddScoped<ITaxCertificateRepository, TaxCertificateRepository>();
        services.AddScoped<ITaxCertificateService, TaxCertificateService>();
        services.AddScoped<IPayerService, PayerService>();

        // Assessments, internal revenue and MDA analytics
        services.AddScoped<IInternalRevenueService, InternalRevenueService>();
        services.AddScoped<IRevenuePerformanceService, RevenuePerformanceService>();

        // AddUsers also registers ICacheService and IMenuPermissionRepository, which services
        // registered here may depend on. The container resolves dependencies only when a service
        // is requested, so registration order does not matter for these single registrations.
        AddUsers(services, configuration);

        // Collections and revenue budgets
        services.AddScoped<ICollectionReportRepository, CollectionReportRepository>();
        services.AddScoped<IRevenueBudgetRepository, RevenueBudgetRepository>();
        services.AddScoped<IRevenueBudgetMonthlyRepository, RevenueBudgetMonthlyRepository>();
        services.AddScoped<IRevenueBudgetTaxOfficeMonthlyRepository, RevenueBudgetTaxOfficeMonthlyRepository>();
        services.AddScoped<ICollectionService, CollectionService>();
        services.AddScoped<IRevenueBudgetService, RevenueBudgetService>();
        services.AddScoped<IRevenueAndBudgetService, RevenueAndBudgetService>();

        // Dashboard and metrics
        services.AddHttpClient<ApiService>();
        services.AddScoped<IMetricsRepository, MetricsRepository>();
        services.AddScoped<MIS.Application.Dashboard.IMetricService, MetricService>();

        // Menus and payer registration (IPayerService and IMenuPermissionRepository are registered above)
        services.AddScoped<IMenuRepository, MenuRepository>();

        AddBackgroundJobs(services, configuration);

        return services;
    }

    /// <summary>
    /// Background imports: the three Quartz jobs and the cache fill, each first one
    /// ExternalApiDataOptions.IntervalInMinutes after start and then every interval.
    /// </summary>
    private static void AddBackgroundJobs(IServiceCollection services, IConfiguration configuration)
    {
        // ApiService's typed HttpClient is registered with the dashboard services.
        services.AddScoped<IExternalApiDataService, ExternalApiDataService>();

        // The interval is read straight from configuration at registration time, not through
        // IOptions. A missing section or value gives 0, which then serves as both the start delay
        // and the repeat interval.
        int intervalInMinutes = configuration.GetSection(nameof(ExternalApiDataOptions)).Get<ExternalApiDataOptions>()?.IntervalInMinutes ?? 0;
        services.AddQuartz(quartz =>
        {
            // Registers one job and its trigger, both keyed by the job's class name, so two job
            // classes sharing a name would clash. Example: with 15 minutes, the first run comes 15
            // minutes after the trigger is built and then every 15 minutes.
            void Schedule<TJob>() where TJob : IJob
            {
                var jobKey = new JobKey(typeof(TJob).Name);
                quartz.AddJob<TJob>(jobKey);
                quartz.AddTrigger(trigger => trigger
                    .ForJob(jobKey)
                    .WithIdentity(typeof(TJob).Name + "Trigger")
                    .StartAt(DateBuilder.FutureDate(intervalInMinutes, IntervalUnit.Minute))
                    .WithSimpleSchedule(schedule => schedule.WithIntervalInMinutes(intervalInMinutes).RepeatForever()));
            }

            Schedule<PayerRegistrationTaxAgentAPiDataJob>();
            Schedule<PayerRegistrationTaxPayerAPiDataJob>();
            Schedule<SetupTaxOfficeMonthlyBudgetJob>();
            Schedule<CacheAllDataJob>();
        });
        // Runs the Quartz scheduler as a hosted service, so the jobs start and stop with the host.
        services.AddQuartzHostedService();
    }

    /// <summary>
    /// Users: Identity over UserDbContext, JWT tokens, the user context, caching, texts and e-mail.
    /// </summary>
    private static void AddUsers(IServiceCollection services, IConfiguration configuration)
    {
        // JWT settings come from the "Jwt" section, not from a section named after JwtOptions.
        services.Configure<JwtOptions>(configuration.GetSection("Jwt"));
        // AddIdentityCore registers the user manager without roles or cookie schemes. The sign-in
        // manager and default token providers are added explicitly, and users are stored through
        // UserDbContext.
        services.AddIdentityCore<IdentityUser>()
            .AddSignInManager()
            .AddEntityFrameworkStores<UserDbContext>()
            .AddDefaultTokenProviders();

        services.AddScoped<IUserRepository, UserRepository>();
        services.AddScoped<IUserRoleRepository, UserRoleRepository>();
        services.AddScoped<IRoleRepository, RoleRepository>();
        services.AddScoped<INotificationRepository, NotificationRepository>();
        services.AddScoped<IMenuPermissionRepository, MenuPermissionRepository>();

        services.AddScoped<IJwtService, JwtService>();
        services.AddScoped<IUserContext, UserContext>();
        services.AddScoped<IAuthenticationService, AuthenticationService>();

        // Registers an in-process IDistributedCache: entries live in this process's memory, are
        // lost on restart and are not shared between instances.
        services.AddDistributedMemoryCache();
        // CacheService is a singleton, and its only dependency, IDistributedCache, is registered
        // as a singleton too, so no scoped service is held beyond its scope.
        services.AddSingleton<ICacheService, CacheService>();
        services.AddSingleton<ILocalizationService, LocalizationService>();
        services.AddTransient<IEmailService, EmailService>();
        // Runs ProcessOutboxMessagesService for the lifetime of the host.
        services.AddHostedService<ProcessOutboxMessagesService>();
    }

    /// <summary>
    /// "DatabaseProvider" picks SQL Server (the default) or MySql, the stand-in database.
    /// </summary>
    private static void AddPersistence(IServiceCollection services, IConfiguration configuration)
    {
        // The comparison ignores case: "MySql" or "mysql" picks MySQL, and any other value, or
        // none at all, picks SQL Server.
        bool useMySql = string.Equals(configuration["DatabaseProvider"], "MySql", StringComparison.OrdinalIgnoreCase);

        // Runs each time a context's options are built, so a missing connection string throws when
        // that context is first resolved, not at startup.
        void UseDatabase(DbContextOptionsBuilder options, string name)
        {
            string connectionString = configuration.GetConnectionString(name)
                ?? throw new InvalidOperationException($"Connection string '{name}' is missing.");
            if (useMySql)
            {
                // The fixed server version spares Pomelo from connecting to the server to detect
                // it. Ignoring schemas maps, for example, Registration.Taxpayer to a plain
                // Taxpayer table.
                options.UseMySql(connectionString, ServerVersion.Parse("10.11.0-mariadb"),
                    mySql => mySql.SchemaBehavior(MySqlSchemaBehavior.Ignore));
            }
            else
            {
                options.UseSqlServer(connectionString);
            }
        }

        // Nine contexts are registered, each with its own connection string name but all with the
        // same provider choice.
        services.AddDbContext<ApplicationDbContext>(options => UseDatabase(options, "Application"));
        services.AddDbContext<UserDbContext>(options => UseDatabase(options, "User"));
        services.AddDbContext<TaxSmartSuiteDbContext>(options => UseDatabase(options, "TaxSmartSuite"));
        services.AddDbContext<CollectionProviderDbContext>(options => UseDatabase(options, "CollectionProvider"));
        services.AddDbContext<RegistrationProviderDbContext>(options => UseDatabase(options, "RegistrationProvider"));
        services.AddDbContext<SelfServiceProviderDbContext>(options => UseDatabase(options, "SelfServiceProvider"));
        services.AddDbContext<PaymentOnlineProviderDbContext>(options => UseDatabase(options, "PaymentOnlineProvider"));
        services.AddDbContext<DratetraBudgetDbContext>(options => UseDatabase(options, "DratetraBudget"));
        services.AddDbContext<AssessmentDbContext>(options => UseDatabase(options, "Assessment"));

        // IUnitOfWork resolves to the scope's ApplicationDbContext, so saving through it commits
        // only that context, even though AssessmentDbContext also implements the interface.
        services.AddScoped<IUnitOfWork>(sp => sp.GetRequiredService<ApplicationDbContext>());

        // Scoped, so the container disposes the factory, and the connections it tracks, when the
        // scope ends. It uses the same "Application" connection string as ApplicationDbContext.
        services.AddScoped<ISqlConnectionFactory>(_ =>
            new SqlConnectionFactory(configuration.GetConnectionString("Application")!, useMySql));
        // Dapper type handlers are process-wide static state, so this handler applies to every
        // Dapper call in the process, not only to calls made through the factory.
        SqlMapper.AddTypeHandler(new DateOnlyTypeHandler());
    }
}
