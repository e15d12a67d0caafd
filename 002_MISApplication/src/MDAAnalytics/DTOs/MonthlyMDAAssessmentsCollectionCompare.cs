/*
 * Holds two labelled series, one for assessments and one for collections, to compare.
 */
namespace MIS.Application.MDAAnalytics.DTOs;

public class MonthlyMDAAssessmentsCollectionCompare
{
    public List<ChartEntry> Assessments { get; set; }
    public List<ChartEntry> Collections { get; set; }
}
