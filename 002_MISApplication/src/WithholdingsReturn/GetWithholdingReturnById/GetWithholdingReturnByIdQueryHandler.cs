/*
 * Fetches one withholding return by its id from the withholding return service and wraps it in a
 * Result; any exception is turned into a failure carrying the code WithholdingReturn.GetById and
 * the exception message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWithholdingReturnById;

internal class GetWithholdingReturnByIdQueryHandler : IQueryHandler<GetWithholdingReturnByIdQuery, WithholdingReturnDto>
{
    private readonly IWithholdingReturnService _withholdingReturnService;

    public GetWithholdingReturnByIdQueryHandler(IWithholdingReturnService withholdingReturnService)
    {
        _withholdingReturnService = withholdingReturnService;
    }

    public async Task<Result<WithholdingReturnDto>> Handle(GetWithholdingReturnByIdQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "WithholdingReturn.GetById";
        var result = new Result<WithholdingReturnDto>(null, false, new Error(errorCode, "Unable to retrieve withholding return"));

        try
        {
            var withholdingReturn = await _withholdingReturnService.GetWithholdingReturnByIdAsync(query.WithholdingReturnId);
            // The service's DTO is passed through unchanged, with an empty error and a fixed
            // success message.
            result = new Result<WithholdingReturnDto>(withholdingReturn, true, new Error("", ""));
            result.SetMessage("Withholding return retrieved successfully");
        }
        catch (Exception ex)
        {
            // The exception message is used both as the error name and as the result message.
            result = new Result<WithholdingReturnDto>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
