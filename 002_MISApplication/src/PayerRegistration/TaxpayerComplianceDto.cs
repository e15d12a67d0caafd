/*
 * Plain data shapes for compliance reporting. TaxpayerComplianceDto and TaxAgentComplianceDto each
 * gather totals, counts, percentages and lists of breakdown rows. The smaller classes below are
 * those rows, each pairing a label with an amount and its percentage contribution. None of the
 * classes hold logic, so every figure is whatever the code that fills them sets.
 */
namespace MIS.Application.PayerRegistration
{
    public class TaxpayerComplianceDto
    {
        /// <summary>
        /// Every list property starts as an empty list rather than null, so callers can add or
        /// enumerate rows without a null check; TaxAgentComplianceDto does the same.
        /// </summary>
        public List<TopTaxpayerDto> TopTaxpayers { get; set; } = new();
        public List<IndustriesClassificationDto> IndustriesClassification { get; set; } = new();
        public List<RevenueLGADto> RevenueLGA { get; set; } = new();
        public List<TaxOfficesRevenueDto> TaxOfficesRevenue { get; set; } = new();
        public int TotalTaxpayers { get; set; }
        public int CompliantCount { get; set; }
        public int OutstandingCount { get; set; }
        public int NonCompliantCount { get; set; }
        public int NewPayersCount { get; set; }
        /// <summary>
        /// These three percentages are nullable and stay null unless assigned, unlike the
        /// non-nullable decimals on TaxAgentComplianceDto.
        /// </summary>
        public decimal? CompliancePercentage { get; set; }
        public decimal? OutstandingPercentage { get; set; }
        public decimal? NewPayersPercentage { get; set; }
        public int IndividualsCount { get; set; }
        public decimal IndividualsRevenueShare { get; set; }
        public List<IndividualComplianceDto> PayerCompliance { get; set; } = new();
        public decimal NewPayersCompliance { get; set; }
        /// <summary>
        /// The element type here is NewPayersCompliance, while the property of the same name on
        /// TaxAgentComplianceDto holds PayerComplianceDto rows, so the two lists can't be copied
        /// across directly.
        /// </summary>
        public List<NewPayersCompliance> RevenueGeneratedRaNewPayers { get; set; } = new();
        public List<PayerComplianceDto> RevenueGeneratedRaIndividuals { get; set; } = new();
    }

    public class TaxAgentComplianceDto
    {
        public List<TopTaxAgentsDto> TopTaxAgents { get; set; } = new();
        public List<IndustriesClassificationDto> IndustriesClassification { get; set; } = new();
        public List<RevenueLGADto> RevenueLGA { get; set; } = new();
        public List<TaxOfficesRevenueDto> TaxOfficesRevenue { get; set; } = new();
        public int TotalAgents { get; set; }
        public int RequiredBeforeCount { get; set; }
        public int MetRequiredBeforeCount { get; set; }
        /// <summary>
        /// Non-nullable, so an unset percentage reads as 0 rather than null.
        /// </summary>
        public decimal ComplianceRequiredBeforePercentage { get; set; }
        public int RequiredAfterCount { get; set; }
        public int MetRequiredAfterCount { get; set; }
        public decimal ComplianceRequiredAfterPercentage { get; set; }
        public int ManualCount { get; set; }
        public List<AgentComplianceDto> AgentCompliances { get; set; } = new();
        public decimal AverageComplianceScore { get; set; }
        public decimal NewPayerComplianceAmount { get; set; }
        public decimal NewPayerCompliancePercentage { get; set; }
        public decimal IndividualAmountPaid { get; set; }
        public List<NewPayersComplianceDto> Payers { get; set; } = new();
        public List<PayerComplianceDto> RevenueGeneratedRaNewPayers { get; set; } = new();
        public List<PayerComplianceDto> RevenueGeneratedRaIndividuals { get; set; } = new();
        /// <summary>
        /// Uses the same AgentComplianceDto element type as AgentCompliances, so rows can move
        /// between the two lists.
        /// </summary>
        public List<AgentComplianceDto> negativeTaxAgents { get; set; } = new();
    }

    /// <summary>
    /// Has the same three members as TopTaxAgentsDto; the string label has no initializer and is
    /// null until set.
    /// </summary>
    public class TopTaxpayerDto
    {
        public string Taxpayer { get; set; }
        public decimal Amount { get; set; }
        public decimal PercentageContribution { get; set; }
    }

    public class TopTaxAgentsDto
    {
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

    /// <summary>
    /// Unlike the row classes, all three members are strings, so these values are carried as text
    /// rather than numbers.
    /// </summary>
    public class ComplianceReportDto
    {
        public string ReturnsCompliance { get; set; }
        public string PaymentsCompliance { get; set; }
        public string EnforcementBOJCases { get; set; }
    }
}
