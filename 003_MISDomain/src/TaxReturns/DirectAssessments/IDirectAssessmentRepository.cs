/*
 * Provides direct assessment access by DirectAssessmentId, as a full list, or as a composable
 * query narrowed by a DAFilter.
 */
namespace MIS.Domain.TaxReturns.DirectAssessments;

public interface IDirectAssessmentRepository
{
    Task<DirectAssessment> GetByIdAsync(DirectAssessmentId id);
    Task<IEnumerable<DirectAssessment>> GetAllAsync();
    Task<IQueryable<DirectAssessment>> GetFiltrableAllQAsync(DAFilter daFilter);
}
