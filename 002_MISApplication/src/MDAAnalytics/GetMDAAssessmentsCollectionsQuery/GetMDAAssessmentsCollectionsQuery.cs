/*
 * Carries a start and end date and answers with a MonthlyMDAAssessmentsCollectionCompare of
 * assessments against collections.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;

namespace MIS.Application.MDAAnalytics.GetMDAAssessmentsCollectionsQuery;

public sealed record GetMDAAssessmentsCollectionsQuery(DateTime StartDate, DateTime EndDate) : IQuery<MonthlyMDAAssessmentsCollectionCompare>;
