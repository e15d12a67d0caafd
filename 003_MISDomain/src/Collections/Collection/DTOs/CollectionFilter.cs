/*
 * Gathers optional criteria for querying collections; its date getters widen the stored dates to
 * whole days.
 */
namespace MIS.Domain.Collections.Collection.DTOs
{
    public class CollectionFilter
    {
        public string? PaymentRefNumber { get; set; }

        private DateTime? _startDate;
        public DateTime? StartDate
        {
            // Drops the time part, so a value at 14:30 reads back as midnight of that day; null
            // stays null.
            get => _startDate?.Date;
            set => _startDate = value;
        }
        private DateTime? _endDate;
        public DateTime? EndDate
        {
            // Returns the last tick of the stored day, which makes the end inclusive. On the final
            // representable day, AddDays throws.
            get => _endDate?.Date.AddDays(1).AddTicks(-1);
            set => _endDate = value;
        }
        public string[]? AgencyCodes { get; set; }
        public int? Year { get; set; }
        public string? RevenueCode { get; set; }
        public DateTime? LastDate { get; set; }
        public long? LastId { get; set; }
        public int? FromYear { get; set; }
        public int? ToYear { get; set; }
        public string[]? NotAgencyCodes { get; set; }
		
		public string? PayerType { get; set; }
        public bool IsV1 { get; set; }
	}
}
