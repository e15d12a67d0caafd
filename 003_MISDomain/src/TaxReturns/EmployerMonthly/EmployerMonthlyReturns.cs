/*
 * Holds one employer monthly tax return as an entity keyed by EmployerMonthlyReturnsId, with
 * agent, institution, period, upload-file, audit and tax-amount fields. The full constructor
 * copies each argument unchanged into its property and passes the id to the base Entity. Every
 * setter is private, and no method here changes a value afterwards.
 */
using MIS.Domain.Abstractions;
using System;

namespace MIS.Domain.TaxReturns.EmployerMonthly
{
    public class EmployerMonthlyReturns : Entity<EmployerMonthlyReturnsId>
    {
        public TaxAgentUtin? TaxAgentUtin { get; private set; }

        public TaxAgentReferenceNumber? TaxAgentReferenceNumber { get; private set; }

        public string? TaxAgentName { get; private set; }

        public InstitutionId? InstitutionId { get; private set; }

        public int? TaxYear { get; private set; }

        public string? PeriodValue { get; private set; }

        public MonthId? MonthId { get; private set; }

        public PeriodId? PeriodId { get; private set; }

        public string? UploadMode { get; private set; }

        public string? ReturnFilePath { get; private set; }

        public string? ReturnFileName { get; private set; }

        /// <summary>
        /// TotalTaxDeducted is the only amount that is not nullable. A return built with the
        /// parameterless constructor reports 0 here, while TotalIncome and TaxComputed stay null.
        /// </summary>
        public decimal TotalTaxDeducted { get; private set; }

        public int? ReturnType { get; private set; }

        public string? BatchId { get; private set; }

        public string? CreatedBy { get; private set; }

        public DateTime? CreatedOn { get; private set; }

        /// <summary>
        /// IsDeleted, DeletedBy and DeletedDate are stored independently. Nothing in this class
        /// requires a name or date when IsDeleted is true, or clears them when it is false.
        /// </summary>
        public bool IsDeleted { get; private set; }

        public string? DeletedBy { get; private set; }

        public DateTime? DeletedDate { get; private set; }

        public bool? WorkedOn { get; private set; }

        public bool IsDirectFiling { get; private set; }

        public string? ContactMail { get; private set; }

        public int? FiscalPeriodPeriodId { get; private set; }

        public string? ClassOfEmployee { get; private set; }

        public decimal? TotalIncome { get; private set; }

        public decimal? TaxComputed { get; private set; }

        /// <summary>
        /// Performs no validation or normalisation. Nulls, empty strings and negative amounts are
        /// stored as given, so any checks must happen before this call.
        /// </summary>
        public EmployerMonthlyReturns(EmployerMonthlyReturnsId id, TaxAgentUtin? taxAgentUtin, TaxAgentReferenceNumber? taxAgentReferenceNumber, string? taxAgentName, InstitutionId? institutionId, int? taxYear, string? periodValue, MonthId? monthId, PeriodId? periodId, string? uploadMode, string? returnFilePath, string? returnFileName, decimal totalTaxDeducted, int? returnType, string? batchId, string? createdBy, DateTime? createdOn, bool isDeleted, string? deletedBy, DateTime? deletedDate, bool? workedOn, bool isDirectFiling, string? contactMail, int? fiscalPeriodPeriodId, string? classOfEmployee, decimal? totalIncome, decimal? taxComputed) : base(id)
        {
            TaxAgentUtin = taxAgentUtin;
            TaxAgentReferenceNumber = taxAgentReferenceNumber;
            TaxAgentName = taxAgentName;
            InstitutionId = institutionId;
            TaxYear = taxYear;
            PeriodValue = periodValue;
            MonthId = monthId;
            PeriodId = periodId;
            UploadMode = uploadMode;
            ReturnFilePath = returnFilePath;
            ReturnFileName = returnFileName;
            TotalTaxDeducted = totalTaxDeducted;
            ReturnType = returnType;
            BatchId = batchId;
            CreatedBy = createdBy;
            CreatedOn = createdOn;
            IsDeleted = isDeleted;
            DeletedBy = deletedBy;
            DeletedDate = deletedDate;
            WorkedOn = workedOn;
            IsDirectFiling = isDirectFiling;
            ContactMail = contactMail;
            FiscalPeriodPeriodId = fiscalPeriodPeriodId;
            ClassOfEmployee = classOfEmployee;
            TotalIncome = totalIncome;
            TaxComputed = taxComputed;
        }

        /// <summary>
        /// Leaves every property at its default: references and nullable values null,
        /// TotalTaxDeducted 0, and IsDeleted and IsDirectFiling false. No id is passed to the base
        /// here.
        /// </summary>
        public EmployerMonthlyReturns() { }
    }
}
