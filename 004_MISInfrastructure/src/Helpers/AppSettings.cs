using MIS.Application.Abstractions.AppSettings;

namespace MIS.Infrastructure.Helpers;

/// <summary>
/// The "AppSettings" section: codes, cache lifetimes and the flags the services and repositories
/// read, and the members of IAppSettings that the user handlers read.
/// </summary>
public sealed class AppSettings : IAppSettings
{
    public string PaymentCollectionServiceBaseUrl { get; set; }
    public string ServiceBaseUrl { get; set; }
    public string BarcodeServiceUrl { get; set; }
    public string MerchantCode { get; set; }
    public string StateId { get; set; }
    public int CacheExpirationShortInMinute { get; set; }
    public int CacheExpirationLongInMinute { get; set; }
    public TimeSpan? CacheTimeExpiration { get; set; }
    public int SqlTimeoutSeconds { get; set; }
    public int BatchSize { get; set; }

    public string BIRCode { get; set; }
    public string DirectAssessementRevenueCode { get; set; }
    public string HeadquaterName { get; set; }
    public string HeadquaterId { get; set; }
    public string ApplicationDb { get; set; }
    public string? WithHoldRevenueCode { get; set; }
    public string PAYE_RevenueCode { get; set; }
    public bool IsTableStorageStrategy { get; set; }
    public string CertificatesExpiringSoonNoOfDays { get; set; }
    public int CacheExecutionFlag { get; set; }
}
