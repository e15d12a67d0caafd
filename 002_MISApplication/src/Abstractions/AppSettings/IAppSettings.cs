namespace MIS.Application.Abstractions.AppSettings;

/// <summary>
/// Settings read by the application layer; the interface exposes setters, so values can be changed
/// after binding.
/// </summary>
public interface IAppSettings
{
    string PaymentCollectionServiceBaseUrl { get; set; }
    string ServiceBaseUrl { get; set; }
    string BarcodeServiceUrl { get; set; }
    string MerchantCode { get; set; }
    string StateId { get; set; }
    /// <summary>
    /// Both cache lifetimes are whole minutes.
    /// </summary>
    int CacheExpirationShortInMinute { get; set; }
    int CacheExpirationLongInMinute { get; set; }
    /// <summary>
    /// Null leaves the choice of expiry to the consumer.
    /// </summary>
    TimeSpan? CacheTimeExpiration { get; set; }

    /// <summary>
    /// Gets or sets the SQL command timeout in seconds.
    /// </summary>
    int SqlTimeoutSeconds { get; set; }

    /// <summary>
    /// Gets or sets the batch size for bulk operations.
    /// </summary>
    int BatchSize { get; set; }
}
