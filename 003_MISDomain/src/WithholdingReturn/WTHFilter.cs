/*
 * Criteria for withholding return queries. The date getters normalize on each read while the
 * setters store values raw. Initialize swaps a null AgencyCodes for an empty array and leaves
 * every other property untouched.
 */
namespace MIS.Domain.WithholdingReturn
{
    public class WTHFilter
    {
        public DateTime? StartDate
        {
            // Drops the time part on read, so a value set at 14:30 on any day reads back as
            // midnight of that day.
            get => _startDate?.Date;
            set => _startDate = value;
        }

        public DateTime? EndDate
        {
            // Reads back as the last tick of the stored day. A value set at 14:30 returns
            // 23:59:59.9999999 of the same day, so an inclusive upper bound covers that whole day.
            get => _endDate?.Date.AddDays(1).AddTicks(-1);
            set => _endDate = value;
        }

        public string TaxAgentUtin { get; set; }
        public string[] AgencyCodes { get; set; }
        private DateTime? _endDate;
        private DateTime? _startDate;
        public string WTHTaxType { get; set; }
        public DateTime? LastDate { get; set; }
        public long? LastId { get; set; }

        /// <summary>
        /// Gives the list criteria an empty value where the caller left them unset.
        /// </summary>
        public void Initialize()
        {
            AgencyCodes ??= [];
        }
    }
}
