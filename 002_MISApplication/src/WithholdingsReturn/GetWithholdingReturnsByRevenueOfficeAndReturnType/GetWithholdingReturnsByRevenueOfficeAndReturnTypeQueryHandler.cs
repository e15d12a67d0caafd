/*
 * Lists withholding returns for a revenue office, return type and date range, adding the current
 * user's agency and location codes from IUserContext to the service call. Results and exceptions
 * are wrapped the same way as in the single-return query, under this handler's own error code.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWithholdingReturnsByRevenueOfficeAndReturnType;

internal class GetWithholdingReturnsByRevenueOfficeAndReturnTypeQueryHandler : IQueryHandler<GetWithholdingReturnsByRevenueOfficeAndReturnTypeQuery, IEnumerable<WithholdingReturnDto>>
{


    private readonly IWithholdingReturnService _withholdingReturnService;
    /// <summary>
    /// Supplies the caller's agency and location codes; they are read on each call to Handle, not
    /// stored in the handler.
    /// </summary>
    private readonly IUserContext _userContext;

    public GetWithholdingReturnsByRevenueOfficeAndReturnTypeQueryHandler(IWithholdingReturnService withholdingReturnService, IUserContext userContext)
    {
        _withholdingReturnService = withholdingReturnService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<WithholdingReturnDto>>> Handle(GetWithholdingReturnsByRevenueOfficeAndReturnTypeQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "WithholdingReturns.GetWithHoldingReturnsByRevenueOfficeAndReturnType";
        var result = new Result<IEnumerable<WithholdingReturnDto>>(null, false, new Error(errorCode, "Unable to retrieve withholding returns"));

        try
        {
            // All six arguments go to the service by position, so their order must match its
            // parameter list.
            var withholdingReturn = await _withholdingReturnService.GetWithHoldingReturnsByRevenueOfficeAndReturnType(
                query.RevenueOfficeId, query.TypeOfReturn, query.StartDate, query.EndDate, _userContext.UserAgencyCodes(), _userContext.UserLocationCodes());
            result = new Result<IEnumerable<WithholdingReturnDto>>(withholdingReturn, true, new Error("", ""));
            result.SetMessage("Withholding returns retrieved successfully");
        }
        catch (Exception ex)
        {
            // Any exception yields a null value and the exception text as the message.
            result = new Result<IEnumerable<WithholdingReturnDto>>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
