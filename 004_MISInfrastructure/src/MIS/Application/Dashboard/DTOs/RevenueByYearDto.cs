namespace MIS.Application.Dashboard.DTOs
{
    /// <summary>
    /// One point on the revenue by year line.
    /// </summary>
    public class RevenueByYearDto
    {
        public int Year { get; set; }
        public decimal Revenue { get; set; }
    }
}
