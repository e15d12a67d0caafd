/*
 * Carries two trend series side by side: the collection points and the assessment points.
 */
using System.Collections.Generic;

namespace MIS.Application.InternalRevenue.DTOs;

public class CollectionAssessmentTrendResponse
{
    public List<TrendDataDto> Collections { get; set; }
    public List<TrendDataDto> Assessments { get; set; }
}
