/*
 * Exposes revenue offices only as a query narrowed by a RevenueOfficeFilter, which the caller can
 * compose further.
 */
using MIS.Domain.PayerRegistration.RevenueOffice.DTOs;

namespace MIS.Domain.PayerRegistration.RevenueOffice;

public interface IRevenueOfficeRepository
{
    Task<IQueryable<RevenueOffice>> GetFilterableAllQAsync(RevenueOfficeFilter revenueOfficeFilter);
}
