/*
 * Holds a single setting: an interval given in whole minutes.
 */
namespace MIS.Infrastructure.ExternalApiData
{
    public sealed class ExternalApiDataOptions
    {
        public int IntervalInMinutes { get; set; }
    }
}
