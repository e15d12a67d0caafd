namespace MIS.Application.Dashboard.DTOs
{
    /// <summary>
    /// One point per calendar month in the revenue trend line.
    /// </summary>
    public class RevenueTrendDto
    {
        /// <summary>
        /// Three-letter English month abbreviation, Jan to Dec.
        /// </summary>
        public required string Month { get; set; }
        public decimal Revenue { get; set; }
    }
}
