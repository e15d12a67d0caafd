/*
 * Pairs a BudgetFilter with a date range whose getters widen the stored values to cover whole
 * days.
 */
namespace MIS.Domain.Budgets.TaxOffice.DTO
{
    public class DateBasedBudgetFilter
    {
        public BudgetFilter BudgetFilter { get; set; }
        private DateTime _dateFrom;
        public DateTime DateFrom
        {
            // Drops the time part, so a value stored at 14:30 reads back as midnight of the same
            // day.
            get { return _dateFrom.Date; }
            set { _dateFrom = value; }
        }

        private DateTime _dateTo;
        public DateTime DateTo
        {
            // Returns the last tick of the stored day, so an inclusive range check covers all of
            // the end day. A stored DateTime.MaxValue makes this getter throw, because adding a
            // day overflows.
            get { return _dateTo.Date.AddDays(1).AddTicks(-1); }
            set { _dateTo = value; }
        }
    }
}
