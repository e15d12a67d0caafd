/*
 * Builds the certificates monitoring tab for a date range and agency codes by combining two tax
 * certificate service queries: a monthly issuance trend and a per-type certificate count. Both
 * lists are returned in one DTO, and each is left empty when its source data is missing.
 */
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Infrastructure.Services
{
    public partial class MetricService : IMetricService
    {
        public async Task<CertificatesMonitoringTabDto> GetCertificatesMonitoringTabAsync(DateTime startDate, DateTime endDate, string[] agencyCodes)
        {
            var issuanceTrends = await _taxCertificateService.GetCertificateIssuanceTrendsAsync(startDate, endDate, agencyCodes);
            List<CertificateIssuanceTrendDto>? certificateIssuanceTrend = [];
            
            if (issuanceTrends?.Labels != null && issuanceTrends.Data != null)
            {
                // Labels and counts are paired by position, so a length mismatch leaves the trend
                // empty instead of misaligning months. For example, labels Jan and Feb with data 5
                // and 7 give Jan→5 and Feb→7.
                if (issuanceTrends.Labels.Count() == issuanceTrends.Data.Count())
                {
                    certificateIssuanceTrend = issuanceTrends.Labels.Select((label, index) => new CertificateIssuanceTrendDto
                    {
                        Month = label,
                        Count = issuanceTrends.Data.ElementAt(index)
                    }).ToList();
                }
            }

            // Uses the same agency codes and date range as the trend query.
            var certificateQuery = _taxCertificateService.GetAllTaxCertificateFilterable(new TaxCertificateFilter
            {
                AgencyCodes = agencyCodes,
                DateFrom = startDate,
                DateTo = endDate
            });

            // Certificates with a null or empty code are excluded, groups are ordered from most to
            // least issued, and a null query gives an empty list.
            var certificatesByType = certificateQuery?
                .Where(t => !string.IsNullOrEmpty(t.CertificateCode))
                .GroupBy(t => t.CertificateCode ?? "Unknown")
                .Select(g => new CertificateIssuanceByTypeDto
                {
                    CertificateType = g.Key,
                    CertificatesIssued = g.Count()
                })
                .OrderByDescending(c => c.CertificatesIssued)
                .ToList() ?? [];

            var certificateIssuanceByType = certificatesByType;

            return new CertificatesMonitoringTabDto
            {
                CertificateIssuanceTrend = certificateIssuanceTrend,
                CertificateIssuanceByType = certificateIssuanceByType
            };
        }
    }
}
