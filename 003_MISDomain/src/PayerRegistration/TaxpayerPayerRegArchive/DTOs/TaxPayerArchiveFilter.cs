/*
 * Carries optional criteria for querying archived taxpayer registrations; any field left unset is
 * null.
 */
using System;
using System.Collections.Generic;

namespace MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs
{
    public class TaxPayerArchiveFilter
    {
        public int? RevenueOfficeId { get; set; }
        public string[] AgencyLocations { get; set; }
        public string AgentUtin { get; set; }

        private DateTime? _startDate;
        public DateTime? StartDate
        {
            // Drops the time of day, so the range starts at midnight; a null value stays null.
            get => _startDate?.Date;
            set => _startDate = value;
        }

        private DateTime? _endDate;
        public DateTime? EndDate
        {
            // Moves the value to the last tick of its day, so a time of 14:30 reads back as
            // 23:59:59.9999999 and the whole end day is included.
            get => _endDate?.Date.AddDays(1).AddTicks(-1);
            set => _endDate = value;
        }

        public int? Year { get; set; }
        public int? LessThanOrEqualYear { get; set; }
        public HashSet<string> AgentUtins { get; set; }
        public int? FromYear { get; set; }
        public int? ToYear { get; set; }
    }
}
