/*
 * Total amount and count grouped by assessment type, with free text in OtherInfo.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;


public class AssessmentTypeDto {
    public string Type { get; set; }
    public string TypeName { get; set; }
    public decimal? TotalAmount { get; set; }
    public decimal? TotalCount { get; set; }
    public string OtherInfo { get; set; }
}
