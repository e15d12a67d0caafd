/*
 * Looks up one location by code, reading from revenue offices rather than a location store. It
 * filters the revenue office repository on the query's code, takes the first match and maps it to
 * a LocationResponse, using the office Id value as Code and the office name as Name. No match
 * gives a not-found failure, and any exception gives a failure carrying its message, both under
 * code Location.GetByCode.
 */
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.RevenueOffice.DTOs;

namespace MIS.Application.Location.GetLocationByCode;

using MIS.Application.Abstractions.Messaging;
using MIS.Application.Location.GetLocationById;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using System.Threading;
using System.Threading.Tasks;

internal sealed class GetLocationByCodeQueryHandler
    : IQueryHandler<GetLocationByCodeQuery, LocationResponse>
{
    private readonly IRevenueOfficeRepository _locationRepository;

    public GetLocationByCodeQueryHandler(IRevenueOfficeRepository locationRepository)
    {
        _locationRepository = locationRepository;
    }

    public async Task<Result<LocationResponse>> Handle(GetLocationByCodeQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Location.GetByCode";
        var errorResult = new Result<LocationResponse>(default, false, new Error(errorCode, "Location could not be retrieved"));
        errorResult.SetMessage("Location could not be retrieved");

        try
        {
            // The single code is wrapped in a one-element collection for RevenueOfficeCodes. If
            // several offices match, FirstOrDefault keeps the first and ignores the rest.
            var location =
                (await _locationRepository.GetFilterableAllQAsync(new RevenueOfficeFilter()
                    {
                        RevenueOfficeCodes = [query.Code]
                    }
                )).FirstOrDefault();

            if (location is null)
            {
                var notFoundResult = new Result<LocationResponse>(default, false, new Error(errorCode, "Location not found"));
                notFoundResult.SetMessage("Location not found");
                return notFoundResult;
            }

            // IsActive, CreatedBy and CreatedDate are not set here, so they keep their defaults of
            // false, null and null.
            var successResult =
                new Result<LocationResponse>(
                    new LocationResponse {Code = location.Id.Value.ToString(), Name = location.RevenueOfficeName},
                    true, new Error("", ""));
            successResult.SetMessage("Location retrieved successfully");
            return successResult;
        }
        catch (Exception ex)
        {
            var failureResult = new Result<LocationResponse>(default, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
