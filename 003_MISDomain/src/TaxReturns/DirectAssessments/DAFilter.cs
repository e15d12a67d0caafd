/*
 * Holds optional date, year and last-id bounds for selecting direct assessments; any may be null.
 */
using System;

namespace MIS.Domain.TaxReturns.DirectAssessments
{
    public class DAFilter
    {
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? YearFrom { get; set; }

        public int? YearTo { get; set; }

        public long? LastId { get; set; }
    }
}
