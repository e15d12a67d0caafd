/*
 * Holds one employee's line in an employer's monthly return: tax agent and payer identifiers,
 * income, deductions, reliefs and tax figures, period fields, upload batch details, and
 * authorization and deletion markers. Every property has a private setter, so values come only
 * from the full constructor, or stay null after the parameterless one. The full constructor copies
 * each argument unchanged, except that a null deletion flag becomes false. No member of the class
 * changes state after construction or derives one amount from another.
 */
using MIS.Domain.Abstractions;

namespace SelfService.Domain.Entities;

/// <summary>
/// Identity is a MonthlyReturnsId handed to the Entity base through the full constructor; the
/// parameterless constructor passes no id here.
/// </summary>
public class EmployerMonthlyReturnDetails : Entity<MonthlyReturnsId>
{
    public string? TaxAgentUtin { get; private set; }

    public string? TaxAgentReferenceNumber { get; private set; }

    public string? Surname { get; private set; }

    public string? Othernames { get; private set; }

    public string? StaffId { get; private set; }

    public string? TaxPayerUtin { get; private set; }

    public string? Designation { get; private set; }

    public string? StaffLocation { get; private set; }

    public string? SubsidiaryCompany { get; private set; }

    /// <summary>
    /// The money amounts are stored as given, with no computation. NetTax, for example, is not
    /// worked out from TaxPayable or TaxDeducted, so the constructor's caller must keep them
    /// consistent.
    /// </summary>
    public decimal? TotalMonthIncome { get; private set; }

    public decimal? TotalDeductions { get; private set; }

    public decimal? Reliefs { get; private set; }

    public decimal? TaxDeducted { get; private set; }

    public decimal? TaxPayable { get; private set; }

    public decimal? NetTax { get; private set; }

    public string? PeriodValue { get; private set; }

    public int? MonthId { get; private set; }

    public int? TaxYear { get; private set; }

    public int? PeriodId { get; private set; }

    public string? CreatedBy { get; private set; }

    public DateTime? CreatedOn { get; private set; }

    public string? BatchId { get; private set; }

    public string? UploadMode { get; private set; }

    public int? InstitutionId { get; private set; }

    public long? EmployerMonthlyReturnsId { get; private set; }

    public bool? IsTransferedToTaxsmart { get; private set; }

    public bool? IsAuthorizedToTaxsmart { get; private set; }

    public DateTime? AuthorizedOn { get; private set; }

    public string? AuthorizedBy { get; private set; }

    public int? ReturnType { get; private set; }

    public bool? IsApproved { get; private set; }

    /// <summary>
    /// Nullable, but the full constructor never leaves it null; only an instance from the
    /// parameterless constructor has null here.
    /// </summary>
    public bool? IsDeleted { get; private set; }

    public string? DeletedBy { get; private set; }

    public DateTime? DeletedOn { get; private set; }

    public int? FiscalPeriodPeriodId { get; private set; }

    public string? ClassOfEmployee { get; private set; }

	/// <summary>
	/// The string parameters are declared non-nullable while the properties accept null; nothing
	/// here validates or trims any argument before storing it.
	/// </summary>
	public EmployerMonthlyReturnDetails(MonthlyReturnsId id, string taxAgentUtin,
	string taxAgentReferenceNumber, string surname, string othernames, string staffId,
	string taxPayerUtin, string designation, string staffLocation, string subsidiaryCompany,decimal? totalMonthIncome,
	decimal? totalDeductions, decimal? reliefs, decimal? taxDeducted, decimal? taxPayable,decimal? netTax,
	string periodValue, int? monthId, int? taxYear, int? periodId, string createdBy, DateTime? createdOn,
	string batchId, string uploadMode, int? institutionId, long? employerMonthlyReturnsId, bool? isTransferedToTaxsmart,
	bool? isAuthorizedToTaxsmart, DateTime? authorizedOn, string authorizedBy, int? returnType, bool? isApproved,
	bool? isDeleted, string deletedBy, DateTime? deletedOn, int? fiscalPeriodPeriodId, string classOfEmployee) : base(id)
	{
		TaxAgentUtin = taxAgentUtin;
		TaxAgentReferenceNumber = taxAgentReferenceNumber;
		Surname = surname;
		Othernames = othernames;
		StaffId = staffId;
		TaxPayerUtin = taxPayerUtin;
		Designation = designation;
		StaffLocation = staffLocation;
		SubsidiaryCompany = subsidiaryCompany;
		TotalMonthIncome = totalMonthIncome;
		TotalDeductions = totalDeductions;
		Reliefs = reliefs;
		TaxDeducted = taxDeducted;
		TaxPayable = taxPayable;
		NetTax = netTax;
		PeriodValue = periodValue;
		MonthId = monthId;
		TaxYear = taxYear;
		PeriodId = periodId;
		CreatedBy = createdBy;
		CreatedOn = createdOn;
		BatchId = batchId;
		UploadMode = uploadMode;
		InstitutionId = institutionId;
		EmployerMonthlyReturnsId = employerMonthlyReturnsId;
		IsTransferedToTaxsmart = isTransferedToTaxsmart;
		IsAuthorizedToTaxsmart = isAuthorizedToTaxsmart;
		AuthorizedOn = authorizedOn;
		AuthorizedBy = authorizedBy;
		ReturnType = returnType;
		IsApproved = isApproved;
		// A null isDeleted is stored as false, so a row built this way counts as not deleted
		// unless told otherwise. DeletedBy and DeletedOn are stored independently, with no check
		// that they agree with this flag.
		IsDeleted = isDeleted ?? false;
		DeletedBy = deletedBy;
		DeletedOn = deletedOn;
		FiscalPeriodPeriodId = fiscalPeriodPeriodId;
		ClassOfEmployee = classOfEmployee;
	}

	/// <summary>
	/// Leaves every property null, IsDeleted included, which differs from the full constructor's
	/// false default.
	/// </summary>
	public EmployerMonthlyReturnDetails()
	{
	}
}
