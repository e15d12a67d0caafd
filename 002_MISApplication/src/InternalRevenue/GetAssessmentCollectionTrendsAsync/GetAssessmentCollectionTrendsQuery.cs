/*
 * Carries a start and end date and answers with a CollectionAssessmentTrendResponse for internal
 * revenue.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;

namespace MIS.Application.InternalRevenue.GetAssessmentCollectionTrendsAsync;

public sealed record GetAssessmentCollectionTrendsQuery(DateTime StartDate, DateTime EndDate) : IQuery<CollectionAssessmentTrendResponse>;
