/*
 * Answers the parameterless all-locations query by reading revenue offices with an empty filter
 * and projecting each one into a LocationResponse. Code is the office Id's underlying value as a
 * string, and Name is the office name. The other response fields keep their defaults. Exceptions
 * are caught and returned as a failed result with code Location.GetAll.
 */
using MIS.Domain.PayerRegistration.RevenueOffice.DTOs;

namespace MIS.Application.Location.GetAllLocations;

using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using MIS.Domain.PayerRegistration.RevenueOffice;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Takes no parameters, and the handler always applies a new, unset RevenueOfficeFilter.
/// </summary>
public sealed record GetAllLocationsQuery : IQuery<IEnumerable<LocationResponse>>;

internal sealed class GetAllLocationsQueryHandler
    : IQueryHandler<GetAllLocationsQuery, IEnumerable<LocationResponse>>
{
    private readonly IRevenueOfficeRepository _locationRepository;

    public GetAllLocationsQueryHandler(IRevenueOfficeRepository locationRepository)
    {
        _locationRepository = locationRepository;
    }

    public async Task<Result<IEnumerable<LocationResponse>>> Handle(GetAllLocationsQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Location.GetAll";
        var errorResult = new Result<IEnumerable<LocationResponse>>(default, false, new Error(errorCode, "Locations could not be retrieved"));
        errorResult.SetMessage("Locations could not be retrieved");

        try
        {
            // ToList materialises the projection inside the try, so a failure during enumeration
            // is caught below and does not surface after the result is returned.
            var locations = (await _locationRepository.GetFilterableAllQAsync(new RevenueOfficeFilter())).Select(
                l => new LocationResponse()
                {
                    Code = l.Id.Value.ToString(),
                    Name = l.RevenueOfficeName
                }).ToList();

            var successResult = new Result<IEnumerable<LocationResponse>>(locations, true, new Error("", ""));
            successResult.SetMessage("Locations retrieved successfully");
            return successResult;
        }
        catch (Exception ex)
        {
            // A failure carries default (null) as its value, and the exception message serves as
            // both error text and message.
            var failureResult = new Result<IEnumerable<LocationResponse>>(default, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
