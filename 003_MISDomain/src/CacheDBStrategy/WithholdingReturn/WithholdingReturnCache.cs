/*
 * Holds one withholding tax return as a flat cached record keyed by a WithholdingReturnId handed
 * to the Entity base. Besides agency, revenue office and period data, it keeps the contractor, the
 * contract sum, the withheld and expected amounts, the payment made, and the name and path of a
 * return file. The full constructor copies each argument into its property, and nothing is
 * calculated or validated.
 */
using MIS.Domain.Abstractions;
namespace MIS.Domain.CacheDBStrategy.WithholdingReturn
{
    public class WithholdingReturnCache : Entity<WithholdingReturnId>
    {
        /// <summary>
        /// Every property is nullable, so this constructor leaves all of them null. It passes no
        /// WithholdingReturnId to the base.
        /// </summary>
        public WithholdingReturnCache()
        {
        }
        /// <summary>
        /// Arguments follow the assignment order below, and every property has one. workedOn is a
        /// plain bool, so a record built here always has WorkedOn set to true or false, although
        /// the property itself also allows null. isDeleted, by contrast, may be passed as null.
        /// </summary>
        public WithholdingReturnCache(
            WithholdingReturnId withholdingReturnId,
            string agencyCode,
            string agencyName,
            int? revenueOfficeId,
            string revenueOfficeName,
            string nameOfContractor,
            string addressOfBusinessOutfit,
            string natureOfContract,
            decimal? contractSum,
            string percentOfTaxWithHeld,
            decimal? amountWithHeld,
            string createdBy,
            DateTime? createdOn,
            int? fiscalPeriodId,
            int? institutionId,
            bool? isDeleted,
            int? periodId,
            int? returnType,
            string taxAgentReferenceNumber,
            string taxAgentUtin,
            int? taxYear,
            int? monthId,
            int? monthsMonthId,
            string typeOfReturn,
            string whtTransReferenceNumber,
            string returnFileName,
            string returnFilePath,
            decimal? expectedAmountWithHeld,
            decimal? amountPaid,
            DateTime? amountPaidOn,
            bool workedOn,
            string lgaId,
            string lgaName
        ): base(withholdingReturnId)
        {
            AgencyCode = agencyCode;
            AgencyName = agencyName;
            RevenueOfficeId = revenueOfficeId;
            RevenueOfficeName = revenueOfficeName;
            NameOfContractor = nameOfContractor;
            AddressOfBusinessOutfit = addressOfBusinessOutfit;
            NatureOfContract = natureOfContract;
            ContractSum = contractSum;
            PercentOfTaxWithHeld = percentOfTaxWithHeld;
            AmountWithHeld = amountWithHeld;
            CreatedBy = createdBy;
            CreatedOn = createdOn;
            FiscalPeriodId = fiscalPeriodId;
            InstitutionId = institutionId;
            IsDeleted = isDeleted;
            PeriodId = periodId;
            ReturnType = returnType;
            TaxAgentReferenceNumber = taxAgentReferenceNumber;
            TaxAgentUtin = taxAgentUtin;
            TaxYear = taxYear;
            MonthId = monthId;
            MonthsMonthId = monthsMonthId;
            TypeOfReturn = typeOfReturn;
            WhtTransReferenceNumber = whtTransReferenceNumber;
            ReturnFileName = returnFileName;
            ReturnFilePath = returnFilePath;
            ExpectedAmountWithHeld = expectedAmountWithHeld;
            AmountPaid = amountPaid;
            AmountPaidOn = amountPaidOn;
            WorkedOn = workedOn;
            LgaId = lgaId;
            LgaName = lgaName;
        }

		public string? LgaId { get; set; } 
		public string? LgaName { get; set; } 
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public string? NameOfContractor { get; set; }
        public string? AddressOfBusinessOutfit { get; set; }
        public string? NatureOfContract { get; set; }
        public decimal? ContractSum { get; set; }
        /// <summary>
        /// The withheld percentage is kept as text, not as a number, so any arithmetic with
        /// ContractSum needs it parsed first; the class never multiplies the two.
        /// </summary>
        public string? PercentOfTaxWithHeld { get; set; }
        public decimal? AmountWithHeld { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public int? FiscalPeriodId { get; set; }
        public int? InstitutionId { get; set; }
        public bool? IsDeleted { get; set; }
        public int? PeriodId { get; set; }
        public int? ReturnType { get; set; }
        public string? TaxAgentReferenceNumber { get; set; }
        public string? TaxAgentUtin { get; set; }
        public int? TaxYear { get; set; }
        /// <summary>
        /// MonthId and MonthsMonthId are separate fields, each filled from its own argument.
        /// </summary>
        public int? MonthId { get; set; }
        public int? MonthsMonthId { get; set; }
        public string? TypeOfReturn { get; set; }
        public string? WhtTransReferenceNumber { get; set; }
        /// <summary>
        /// Only the file name and path are stored; this record does not hold the file's content.
        /// </summary>
        public string? ReturnFileName { get; set; }
        public string? ReturnFilePath { get; set; }
        /// <summary>
        /// ExpectedAmountWithHeld, AmountWithHeld and AmountPaid are independent values; no
        /// difference or balance between them is derived here.
        /// </summary>
        public decimal? ExpectedAmountWithHeld { get; set; }
        public decimal? AmountPaid { get; set; }
        public DateTime? AmountPaidOn { get; set; }
        public bool? WorkedOn { get; set; }

    }


}
