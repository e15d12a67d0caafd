/*
 * Holds one withholding return, with private setters, so values come from the full constructor or
 * stay null after the parameterless one. Two read-only members derive figures on every read, with
 * each null counted as zero. LiabilityDue is the expected withheld amount minus what was withheld.
 * Balance is LiabilityDue minus the amount paid.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.WithholdingReturn;


/// <summary>
/// Identity is a WithholdingReturnsId passed to the Entity base.
/// </summary>
public class WithholdingReturn : Entity<WithholdingReturnsId>
{
    public string? NameOfContractor { get; private set; }

    public string? AddressOfBusinessOutfit { get; private set; }

    public string? NatureOfContract { get; private set; }

    public decimal? ContractSum { get; private set; }

    /// <summary>
    /// Stored as text. LiabilityDue uses ExpectedAmountWithHeld, not this percentage applied to
    /// ContractSum.
    /// </summary>
    public string? PercentOfTaxWithHeld { get; private set; }

    public decimal? AmountWithHeld { get; private set; }

    public string? CreatedBy { get; private set; }

    public DateTime? CreatedOn { get; private set; }

    public int? InstitutionId { get; private set; }

    public bool? IsDeleted { get; private set; }

    public int? PeriodId { get; private set; }

    public int? ReturnType { get; private set; }

    public string? TaxAgentReferenceNumber { get; private set; }

    public string? TaxAgentUtin { get; private set; }

    public int? TaxYear { get; private set; }

    public int? MonthId { get; private set; }

    public int? MonthsMonthId { get; private set; }

    public string? TypeOfReturn { get; private set; }
    public string? WhtTransReferenceNumber { get; private set; }
    public string? ReturnFileName { get; private set; }
    public string? ReturnFilePath { get; private set; }
    public decimal? ExpectedAmountWithHeld { get; private set; }
    /// <summary>
    /// Nulls count as 0. With 1,000 expected and 600 withheld it is 400. With expected null and 600
    /// withheld it is -600, so it goes negative when more was withheld than expected.
    /// </summary>
    public decimal LiabilityDue => ExpectedAmountWithHeld.GetValueOrDefault() - AmountWithHeld.GetValueOrDefault();
    public decimal? AmountPaid { get; private set; }
    public DateTime? AmountPaidOn { get; private set; }

    public bool? WorkedOn { get; private set; }
    /// <summary>
    /// Computed each read from LiabilityDue. With LiabilityDue 400 and 150 paid it is 250, and it
    /// stays 400 when AmountPaid is null.
    /// </summary>
    public decimal Balance => this.LiabilityDue - AmountPaid.GetValueOrDefault();

    /// <summary>
    /// Several parameters are non-nullable, so an entity built this way always has them set:
    /// contractSum, amountWithHeld, createdOn, isDeleted, taxYear, monthId and workedOn. Every
    /// argument is stored without validation.
    /// </summary>
    public WithholdingReturn(WithholdingReturnsId id, string nameOfContractor, string addressOfBusinessOutfit, string natureOfContract, decimal contractSum, string percentOfTaxWithHeld, decimal amountWithHeld, string createdBy, DateTime createdOn, int? institutionId, bool isDeleted, int? periodId, int? returnType, string taxAgentReferenceNumber, string taxAgentUtin, int taxYear, int monthId, int? monthsMonthId, string typeOfReturn, string whtTransReferenceNumber, string returnFileName, string returnFilePath, decimal? expectedAmountWithHeld, decimal? amountPaid, DateTime? amountPaidOn, bool workedOn) : base(id)
	{
		NameOfContractor = nameOfContractor;
		AddressOfBusinessOutfit = addressOfBusinessOutfit;
		NatureOfContract = natureOfContract;
		ContractSum = contractSum;
		PercentOfTaxWithHeld = percentOfTaxWithHeld;
		AmountWithHeld = amountWithHeld;
		CreatedBy = createdBy;
		CreatedOn = createdOn;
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
	}

	/// <summary>
	/// Leaves every property null, so both LiabilityDue and Balance read 0.
	/// </summary>
	public WithholdingReturn()
	{
	}
}
