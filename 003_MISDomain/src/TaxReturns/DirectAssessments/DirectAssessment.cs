/*
 * Records a direct tax assessment as an entity keyed by DirectAssessmentId. It holds the payment
 * code, amounts, approval state and TaxSmart processing status. All setters are private, so every
 * value is fixed through the single constructor.
 */
using System;

namespace MIS.Domain.TaxReturns.DirectAssessments
{
    public class DirectAssessment : Abstractions.Entity<DirectAssessmentId>
    {
		/// <summary>
		/// Assigns each argument to its property without checks, so values enter only here, and
		/// nothing relates Amount to TotalAmountPaid or AssessmentCount to PreviousAssessment.
		/// </summary>
		public DirectAssessment(
			DirectAssessmentId id,  string paymentCode,  string assessmentNumber,  string payerUtin,  string taxYear,  bool isAssessmentRepositoryUpdated,  bool? isApproved,  decimal amount,  decimal totalAmountPaid,  string previousAssessment,  int assessmentCount,  DateTime addedOn,  DateTime? modifiedOn,  bool isTaxSmartProcessCompleted,  string selfServiceComment,  string taxSmartComment,  string jsonToSentToTaxSmart		) : base(id: id)
		{
			PaymentCode = paymentCode;
			AssessmentNumber = assessmentNumber;
			PayerUtin = payerUtin;
			TaxYear = taxYear;
			IsAssessmentRepositoryUpdated = isAssessmentRepositoryUpdated;
			IsApproved = isApproved;
			Amount = amount;
			TotalAmountPaid = totalAmountPaid;
			PreviousAssessment = previousAssessment;
			AssessmentCount = assessmentCount;
			AddedOn = addedOn;
			ModifiedOn = modifiedOn;
			IsTaxSmartProcessCompleted = isTaxSmartProcessCompleted;
			SelfServiceComment = selfServiceComment;
			TaxSmartComment = taxSmartComment;
			JsonToSentToTaxSmart = jsonToSentToTaxSmart;
		}

        public string PaymentCode { get; private set; }

        public string AssessmentNumber { get; private set; }

        public string PayerUtin { get; private set; }

        /// <summary>
        /// Held as a string, unlike the nullable integer tax years on the employer return entities.
        /// </summary>
        public string TaxYear { get; private set; }

        public bool IsAssessmentRepositoryUpdated { get; private set; }

        /// <summary>
        /// Nullable, so null, true and false are three distinct approval states.
        /// </summary>
        public bool? IsApproved { get; private set; }

        public decimal Amount { get; private set; }

        public decimal TotalAmountPaid { get; private set; }

        public string PreviousAssessment { get; private set; }

        public int AssessmentCount { get; private set; }

        public DateTime AddedOn { get; private set; }

        public DateTime? ModifiedOn { get; private set; }

        public bool IsTaxSmartProcessCompleted { get; private set; }

        public string SelfServiceComment { get; private set; }

        public string TaxSmartComment { get; private set; }

        /// <summary>
        /// Holds the text exactly as passed; the class neither parses nor produces it.
        /// </summary>
        public string JsonToSentToTaxSmart { get; private set; }
    }
}
