/*
 * Flat read model of one withholding return. It adds agency and revenue office names and LGA
 * details to the contractor, contract, amount, period and file fields. It has no LiabilityDue or
 * Balance members, so those figures derived on the WithholdingReturn entity are not carried by
 * this shape. All setters are public and the class has no logic.
 */
namespace MIS.Domain.WithholdingReturn
{
    public class WithholdingReturnDto
    {
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public long? WithholdingReturnId { get; set; }

        public string? NameOfContractor { get; set; }

        public string? AddressOfBusinessOutfit { get; set; }

        public string? NatureOfContract { get; set; }

        public decimal? ContractSum { get; set; }

        /// <summary>
        /// Kept as text, so no arithmetic in the shown code uses it.
        /// </summary>
        public string? PercentOfTaxWithHeld { get; set; }

        public decimal? AmountWithHeld { get; set; }

        public string? CreatedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// No property of the same name exists on the WithholdingReturn entity.
        /// </summary>
        public int? FiscalPeriodId { get; set; }

        public int? InstitutionId { get; set; }

        public bool? IsDeleted { get; set; }

        public int? PeriodId { get; set; }

        public int? ReturnType { get; set; }

        public string? TaxAgentReferenceNumber { get; set; }

        public string? TaxAgentUtin { get; set; }

        public int? TaxYear { get; set; }

        public int? MonthId { get; set; }

        public int? MonthsMonthId { get; set; }

        public string? TypeOfReturn { get; set; }

        public string? WhtTransReferenceNumber { get; set; }

        public string? ReturnFileName { get; set; }

        public string? ReturnFilePath { get; set; }
        public decimal? ExpectedAmountWithHeld { get; set; }
        public decimal? AmountPaid { get; set; }
        public DateTime? AmountPaidOn { get; set; }
        public bool? WorkedOn { get; set; }
        /// <summary>
        /// Non-nullable string with no initializer, so it, like LgaName, is null until assigned.
        /// </summary>
        public string LgaId { get; set; }
        public string LgaName { get; set; }

    }
}
