/*
 * Declares tax office storage keyed by TaxOfficeId. Offices are available as a list or as a
 * composable query, and an existence test takes an expression-tree predicate.
 */
using System.Linq.Expressions;

namespace MIS.Domain.PayerRegistration.TaxOffice;

public interface ITaxOfficeRepository
{
    Task<TaxOffice> GetByIdAsync(TaxOfficeId id);
    Task<IEnumerable<TaxOffice>> GetAllAsync();
    Task<IQueryable<TaxOffice>> GetAllQAsync();
    Task<TaxOffice> AddAsync(TaxOffice taxOffice);
    Task UpdateAsync(TaxOffice taxOffice);
    Task DeleteAsync(TaxOfficeId id);
    Task<bool> AnyAsync(Expression<Func<TaxOffice, bool>> predicate);
}
