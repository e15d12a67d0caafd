/*
 * Id and name pair for a single office, and both may be null.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;


public class MyOffice {
    public int? Id { get; set; }
    public string Name { get; set; }
}
