/*
 * Stores one tax return as a flat cached record, keyed by a TaxReturnId passed to the Entity base.
 * The full constructor copies each argument into the matching property, with no checks and no
 * derived values. The empty constructor leaves every value for the caller to set.
 */
using MIS.Domain.Abstractions;
namespace MIS.Domain.CacheDBStrategy.TaxReturns
{
    public class TaxReturnCache : Entity<TaxReturnId>
    {
        /// <summary>
        /// After this constructor the non-nullable string properties, such as RevenueOfficeName and
        /// TaxType, stay null until they are assigned. InstitutionID is 0 and IsDeleted is false.
        /// </summary>
        public TaxReturnCache()
        {
        }
        /// <summary>
        /// Every property has a parameter here, in the same order as the assignments. institutionID
        /// and isDeleted are plain value types, so a record built here always carries a concrete
        /// institution number and deletion flag.
        /// </summary>
        public TaxReturnCache(
			TaxReturnId taxReturnId,
			long? employeeAnnualReturnsId,
			long? employerMonthlyReturnsId,
			int? revenueOfficeId,
			string revenueOfficeName,
			string agencyCode,
			string agencyName,
			string taxType,
			string taxPayerID,
			string taxPayerName,
			int institutionID,
			string taxAgentUtin,
			string taxAgentReferenceNumber,
			int? taxYear,
			int? periodId,
			DateTime? createdOn,
			int? returnType,
			int? fiscalPeriodPeriodId,
			string classOfEmployee,
			bool? workedOn,
			bool isDeleted,
			decimal? totalTax,
			decimal? totalTaxPayable,
			string lgaId,
			string lgaName
		) : base(taxReturnId)
		{
			EmployeeAnnualReturnsId   = employeeAnnualReturnsId;
			EmployerMonthlyReturnsId  = employerMonthlyReturnsId;
			RevenueOfficeId			  = revenueOfficeId;
			RevenueOfficeName		  = revenueOfficeName;
			AgencyCode				  = agencyCode;
			AgencyName				  = agencyName;
			TaxType					  = taxType;
			TaxPayerID				  = taxPayerID;
			TaxPayerName			  = taxPayerName;
			InstitutionID			  = institutionID;
			TaxAgentUtin			  = taxAgentUtin;
			TaxAgentReferenceNumber   = taxAgentReferenceNumber;
			TaxYear					  = taxYear;
			PeriodId				  = periodId;
			CreatedOn				  = createdOn;
			ReturnType				  = returnType;
			FiscalPeriodPeriodId	  = fiscalPeriodPeriodId;
			ClassOfEmployee			  = classOfEmployee;
			WorkedOn				  = workedOn;
			IsDeleted				  = isDeleted;
			TotalTax				  = totalTax;
			TotalTaxPayable			  = totalTaxPayable;
			LgaId                     = lgaId;
			LgaName                   = lgaName;
		}
		public string? LgaId { get; set; }
        public string? LgaName { get; set; }
        /// <summary>
        /// Both return ids are nullable and are set independently; nothing here ties one to the
        /// other.
        /// </summary>
        public long? EmployeeAnnualReturnsId { get; set; }
        public long? EmployerMonthlyReturnsId { get; set; }
        public int? RevenueOfficeId { get; set; }
        public string RevenueOfficeName { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        public string TaxType { get; set; }
        public string TaxPayerID { get; set; }
        public string TaxPayerName { get; set; }
        public int InstitutionID { get; set; }
        public string TaxAgentUtin { get; set; }
        public string TaxAgentReferenceNumber { get; set; }
        public int? TaxYear { get; set; }
        public int? PeriodId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public int? ReturnType { get; set; }
        public int? FiscalPeriodPeriodId { get; set; }
        public string ClassOfEmployee { get; set; }
        public bool? WorkedOn { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// TotalTax and TotalTaxPayable are stored side by side as given; neither is computed from
        /// the other.
        /// </summary>
        public decimal? TotalTax { get; set; }
        public decimal? TotalTaxPayable { get; set; }
    }
}
