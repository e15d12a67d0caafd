using Microsoft.EntityFrameworkCore;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.RevenueOffice.DTOs;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

/// <summary>
/// Reads the revenue offices (Setting.RevenueOffice) of the registration provider, as PayerService does.
/// </summary>
internal class RevenueOfficeRepository : IRevenueOfficeRepository
{
    private readonly DbSet<RevenueOffice> _revenueOffices;

    public RevenueOfficeRepository(RegistrationProviderDbContext dbContext)
    {
        _revenueOffices = dbContext.Set<RevenueOffice>();
    }

    /// <summary>
    /// Returns an unexecuted query. An office code is the office id as text (see
    /// UserAgencyLocationMappingService); no codes means every office.
    /// </summary>
    public Task<IQueryable<RevenueOffice>> GetFilterableAllQAsync(RevenueOfficeFilter revenueOfficeFilter)
    {
        IQueryable<RevenueOffice> query = _revenueOffices.AsQueryable();

        if (revenueOfficeFilter.RevenueOfficeCodes is { Length: > 0 } codes)
        {
            var ids = codes
                .Select(code => int.TryParse(code, out var id) ? new RevenueOfficeCode(id) : null)
                .Where(id => id != null)
                .ToList();
            query = query.Where(office => ids.Contains(office.Id));
        }

        return Task.FromResult(query);
    }
}
