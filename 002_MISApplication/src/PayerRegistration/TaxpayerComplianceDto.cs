namespace MIS.Application.PayerRegistration
{
    public class TaxpayerComplianceDto
    {
        /// <summary>
        /// Every list starts empty rather than null, so a report with no rows still serialises as
        /// empty arrays.
        /// </summary>
        public List<TopTaxpayerDto> TopTaxpayers { get; set; } = new();
        public List<IndustriesClassificationDto> IndustriesClassification { get; set; } = new();
        public List<RevenueLGADto> RevenueLGA { get; set; } = new();
        public List<TaxOfficesRevenueDto> TaxOfficesRevenue { get; set; } = new();
    }

    /// <summary>
    /// Same sections as the taxpayer report, with top tax agents in place of top taxpayers.
    /// </summary>
    public class TaxAgentComplianceDto
    {
        public List<TopTaxAgentsDto> TopTaxAgents { get; set; } = new();
        public List<IndustriesClassificationDto> IndustriesClassification { get; set; } = new();
        public List<RevenueLGADto> RevenueLGA { get; set; } = new();
        public List<TaxOfficesRevenueDto> TaxOfficesRevenue { get; set; } = new();
    }

    public class TopTaxpayerDto
    {
        public string Taxpayer { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// The share of the total is carried alongside the amount, not worked out here.
        /// </summary>
        public decimal PercentageContribution { get; set; }
    }

    public class TopTaxAgentsDto
    {
        /// <summary>
        /// Uses the property name Taxpayer even though it holds a tax agent, so serialised field
        /// names match TopTaxpayerDto.
        /// </summary>
        public string Taxpayer { get; set; }
        public decimal Amount { get; set; }
        public decimal PercentageContribution { get; set; }
    }

    public class IndustriesClassificationDto
    {
        public string Industry { get; set; }
        public decimal RevenueContribution { get; set; }
        public decimal PercentageContribution { get; set; }
    }

    public class TaxOfficesRevenueDto
    {
        public string TaxOffice { get; set; }
        public decimal RevenueGenerated { get; set; }
        public decimal PercentageContribution { get; set; }
    }

    public class RevenueLGADto
    {
        public string LGA { get; set; }
        public decimal Amount { get; set; }
        public decimal PercentageContribution { get; set; }
    }

    public class ComplianceReportDto
    {
        /// <summary>
        /// Compliance figures are held as text, so any formatting is already applied before they
        /// reach this object.
        /// </summary>
        public string ReturnsCompliance { get; set; }
        public string PaymentsCompliance { get; set; }
        public string EnforcementBOJCases { get; set; }
    }
}
