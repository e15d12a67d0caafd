/*
 * Holds one agency's performance figures, with a percentage derived from them.
 */
namespace MIS.Application.MDAAnalytics.DTOs;

public class AgencyPerformanceDto
{
    public string AgencyCode { get; set; }
    public string AgencyName { get; set; }
    public int TaxPayerRegistration { get; set; }
    public decimal Assessment { get; set; }
    public decimal Collection { get; set; }
    public decimal CollectedAmount { get; set; } 
    public decimal AssessmentCompletionRate { get; set; }

    /// <summary>
    /// A Collection of 50 against an Assessment of 200 gives 25; an Assessment of zero or less
    /// yields 0, so there is no division.
    /// </summary>
    public decimal CollectionEfficiency =>
        Assessment > 0 ? (Collection / Assessment) * 100 : 0;

}
