/*
 * Represents an employer's return filing as a whole, keyed by EmployeeReturnId. It holds the
 * filing agent, the uploaded file's path and name, the batch, period and fiscal period, the total
 * amount, mailing address fields, review flags and verified payment. Values enter through the full
 * constructor into private setters, and the public parameterless constructor yields an instance
 * with every property at its default. Identifiers here are plain strings and nullable integers,
 * while EmployerAnnualReturns wraps the same names in dedicated types.
 */
using System;

namespace MIS.Domain.TaxReturns.EmployerAnnual
{
    public class EmployerReturns : Abstractions.Entity<EmployeeReturnId>
    {
		/// <summary>
		/// Takes isDeleted as a non-nullable bool while the property is bool?, so every instance
		/// built through this constructor has IsDeleted set to true or false, never null.
		/// </summary>
		public EmployerReturns(
			EmployeeReturnId id,  string taxAgentUtin,  string taxAgentName,  string returnFilePath,  string returnFileName,  string createdBy,  bool isDeleted,  string deletedBy,  bool workedOn,  bool isDirectFiling,  string contactMail,  string batchId,  DateTime? createdOn,  DateTime? deletedOn,  int? fiscalPeriodPeriodId,  int? institutionId,  int? periodId,  int? returnType,  string taxAgentReferenceNumber,  int? taxYear,  decimal totalAmount,  string uploadMode,  string courtesyTitle,  string houseNumber,  string area,  string city,  string salutation,  bool? isReviewLetterPrinted,  bool? isReviewed,  decimal? verifiedAmountPaid,  string verifiedAmountPaidCreatedBy,  string paymentCode		) : base(id: id)
		{
			TaxAgentUtin = taxAgentUtin;
			TaxAgentName = taxAgentName;
			ReturnFilePath = returnFilePath;
			ReturnFileName = returnFileName;
			CreatedBy = createdBy;
			IsDeleted = isDeleted;
			DeletedBy = deletedBy;
			WorkedOn = workedOn;
			IsDirectFiling = isDirectFiling;
			ContactMail = contactMail;
			BatchId = batchId;
			CreatedOn = createdOn;
			DeletedOn = deletedOn;
			FiscalPeriodPeriodId = fiscalPeriodPeriodId;
			InstitutionId = institutionId;
			PeriodId = periodId;
			ReturnType = returnType;
			TaxAgentReferenceNumber = taxAgentReferenceNumber;
			TaxYear = taxYear;
			TotalAmount = totalAmount;
			UploadMode = uploadMode;
			CourtesyTitle = courtesyTitle;
			HouseNumber = houseNumber;
			Area = area;
			City = city;
			Salutation = salutation;
			IsReviewLetterPrinted = isReviewLetterPrinted;
			IsReviewed = isReviewed;
			VerifiedAmountPaid = verifiedAmountPaid;
			VerifiedAmountPaidCreatedBy = verifiedAmountPaidCreatedBy;
			PaymentCode = paymentCode;
		}

		/// <summary>
		/// Leaves IsDeleted and the other nullable values null, TotalAmount at 0, and WorkedOn and
		/// IsDirectFiling false.
		/// </summary>
		public EmployerReturns() {}

        public string TaxAgentUtin { get; private set; }
		
		public string TaxAgentName { get; private set; }
		
		public string ReturnFilePath { get; private set; }
		
		public string ReturnFileName { get; private set; }
		
		public string CreatedBy { get; private set; }
		
		public bool? IsDeleted { get; private set; }
		
		public string DeletedBy { get; private set; }
		
		public bool WorkedOn { get; private set; }
		
		public bool IsDirectFiling { get; private set; }
		
		public string ContactMail { get; private set; }
		
		public string BatchId { get; private set; }
		
		public DateTime? CreatedOn { get; private set; }
		
		public DateTime? DeletedOn { get; private set; }
		
		public int? FiscalPeriodPeriodId { get; private set; }
		
		public int? InstitutionId { get; private set; }
		
		public int? PeriodId { get; private set; }
		
		public int? ReturnType { get; private set; }
		
		public string TaxAgentReferenceNumber { get; private set; }
		
		public int? TaxYear { get; private set; }
		
		/// <summary>
		/// TotalAmount is non-nullable while VerifiedAmountPaid is nullable, so a return can carry
		/// a filed total with no verified payment; nothing here compares the two.
		/// </summary>
		public decimal TotalAmount { get; private set; }
		
		public string UploadMode { get; private set; }
		
		public string CourtesyTitle { get; private set; }
		
		public string HouseNumber { get; private set; }
		
		public string Area { get; private set; }
		
		public string City { get; private set; }
		
		public string Salutation { get; private set; }
		
		public bool? IsReviewLetterPrinted { get; private set; }
		
		public bool? IsReviewed { get; private set; }
		
		public decimal? VerifiedAmountPaid { get; private set; }
		
		public string VerifiedAmountPaidCreatedBy { get; private set; }
		
		public string PaymentCode { get; private set; }
    }
}
