/*
 * Represents one employee's line in an employer's annual tax return, keyed by
 * EmployeeAnnualReturnsId. It carries identity, pay components, tax deducted and remitted,
 * reliefs, and the batch, upload, approval and TaxSmart status. The full constructor copies each
 * argument into a property with a private setter, while the parameterless constructor leaves every
 * property at its default. Payer and agent UTINs, reference numbers, period and institution use
 * their own types, whereas EmployerReturns uses plain strings and integers for the same names, so
 * moving data between the two needs conversion.
 */
using System;

namespace MIS.Domain.TaxReturns.EmployerAnnual
{
    public class EmployerAnnualReturns : Abstractions.Entity<EmployeeAnnualReturnsId>
    {
		/// <summary>
		/// Assigns without validation or arithmetic: TotalIncome, TotalDeductions, Reliefs and
		/// TaxPayable are stored as given, and no sum across the income, relief or tax fields is
		/// computed or checked here.
		/// </summary>
		public EmployerAnnualReturns(
			EmployeeAnnualReturnsId id,  string surname,  string othernames,  string staffId,  TaxPayerUtin taxPayerUtin,  string months,  decimal? totalIncome,  decimal? basicSalary,  decimal? housingAllowance,  decimal? transportAllowance,  decimal? otherAllowances,  decimal? taxDeducted,  decimal? taxRemitted,  decimal? totalDeductions,  decimal? reliefs,  decimal? taxPayable,  TaxAgentUtin taxAgentUtin,  TaxAgentReferenceNumber taxAgentReferenceNumber,  TaxPayerReferenceNumber taxPayerReferenceNumber,  int? taxYear,  PeriodId periodId,  string batchId,  DateTime? createdOn,  string createdBy,  InstitutionId institutionId,  bool? isTransferedToTaxsmart,  bool? isAuthorizedToTaxsmart,  bool isDeleted,  bool? isApproved,  DateTime? authorizedOn,  string authorizedBy,  string uploadMode,  int? returnType,  FiscalPeriodPeriodId fiscalPeriodPeriodId,  decimal? nhf,  decimal? pensionContribution,  string classOfEmployee,  decimal? benefitInKind,  decimal? healthInsurance,  decimal? lifeAssurance,  decimal? otherReliefs,  bool workedOn		) : base(id: id)
		{
			Surname = surname;
			Othernames = othernames;
			StaffId = staffId;
			TaxPayerUtin = taxPayerUtin;
			Months = months;
			TotalIncome = totalIncome;
			BasicSalary = basicSalary;
			HousingAllowance = housingAllowance;
			TransportAllowance = transportAllowance;
			OtherAllowances = otherAllowances;
			TaxDeducted = taxDeducted;
			TaxRemitted = taxRemitted;
			TotalDeductions = totalDeductions;
			Reliefs = reliefs;
			TaxPayable = taxPayable;
			TaxAgentUtin = taxAgentUtin;
			TaxAgentReferenceNumber = taxAgentReferenceNumber;
			TaxPayerReferenceNumber = taxPayerReferenceNumber;
			TaxYear = taxYear;
			PeriodId = periodId;
			BatchId = batchId;
			CreatedOn = createdOn;
			CreatedBy = createdBy;
			InstitutionId = institutionId;
			IsTransferedToTaxsmart = isTransferedToTaxsmart;
			IsAuthorizedToTaxsmart = isAuthorizedToTaxsmart;
			IsDeleted = isDeleted;
			IsApproved = isApproved;
			AuthorizedOn = authorizedOn;
			AuthorizedBy = authorizedBy;
			UploadMode = uploadMode;
			ReturnType = returnType;
			FiscalPeriodPeriodId = fiscalPeriodPeriodId;
			NHF = nhf;
			PensionContribution = pensionContribution;
			ClassOfEmployee = classOfEmployee;
			BenefitInKind = benefitInKind;
			HealthInsurance = healthInsurance;
			LifeAssurance = lifeAssurance;
			OtherReliefs = otherReliefs;
			WorkedOn = workedOn;
		}

		/// <summary>
		/// Public and empty, so strings and nullable values start as null and IsDeleted and
		/// WorkedOn as false; because the setters are private, nothing outside the class can then
		/// fill them except by reflection.
		/// </summary>
		public EmployerAnnualReturns() {}

        public string Surname { get; private set; }
		
		public string Othernames { get; private set; }
		
		public string StaffId { get; private set; }
		
		public TaxPayerUtin TaxPayerUtin { get; private set; }
		
		/// <summary>
		/// Kept as a string, so no month count or range is enforced here.
		/// </summary>
		public string Months { get; private set; }
		
		/// <summary>
		/// All amounts are nullable decimals, and in C# a sum that includes a null yields null, so
		/// callers adding these fields must handle missing values explicitly.
		/// </summary>
		public decimal? TotalIncome { get; private set; }
		
		public decimal? BasicSalary { get; private set; }
		
		public decimal? HousingAllowance { get; private set; }
		
		public decimal? TransportAllowance { get; private set; }
		
		public decimal? OtherAllowances { get; private set; }
		
		public decimal? TaxDeducted { get; private set; }
		
		public decimal? TaxRemitted { get; private set; }
		
		public decimal? TotalDeductions { get; private set; }
		
		public decimal? Reliefs { get; private set; }
		
		public decimal? TaxPayable { get; private set; }
		
		public TaxAgentUtin TaxAgentUtin { get; private set; }
		
		public TaxAgentReferenceNumber TaxAgentReferenceNumber { get; private set; }

		public TaxPayerReferenceNumber TaxPayerReferenceNumber { get; private set; }

		public int? TaxYear { get; private set; }
		
		public PeriodId PeriodId { get; private set; }
		
		public string BatchId { get; private set; }
		
		public DateTime? CreatedOn { get; private set; }

		public string CreatedBy { get; private set; }
		
		public InstitutionId InstitutionId { get; private set; }
		
		public bool? IsTransferedToTaxsmart { get; private set; }
		
		public bool? IsAuthorizedToTaxsmart { get; private set; }
		
		/// <summary>
		/// Non-nullable here, unlike EmployerReturns.IsDeleted, which is bool?.
		/// </summary>
		public bool IsDeleted { get; private set; }
		
		/// <summary>
		/// Nullable, like IsTransferedToTaxsmart and IsAuthorizedToTaxsmart, so each can be unknown
		/// as well as true or false.
		/// </summary>
		public bool? IsApproved { get; private set; }
		
		public DateTime? AuthorizedOn { get; private set; }
		
		public string AuthorizedBy { get; private set; }
		
		public string UploadMode { get; private set; }
		
		public int? ReturnType { get; private set; }
		
		public FiscalPeriodPeriodId FiscalPeriodPeriodId { get; private set; }
		
		public decimal? NHF { get; private set; }
		
		public decimal? PensionContribution { get; private set; }
		
		public string ClassOfEmployee { get; private set; }
		
		public decimal? BenefitInKind { get; private set; }
		
		public decimal? HealthInsurance { get; private set; }
		
		public decimal? LifeAssurance { get; private set; }
		
		public decimal? OtherReliefs { get; private set; }
		
		public bool WorkedOn { get; private set; }
    }
}
