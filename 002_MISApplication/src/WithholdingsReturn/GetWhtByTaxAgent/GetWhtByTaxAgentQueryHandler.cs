using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtByTaxAgent;

/// <summary>
/// Handles <see cref="GetWhtByTaxAgentQuery"/> requests.
/// </summary>
internal class GetWhtByTaxAgentQueryHandler : IQueryHandler<GetWhtByTaxAgentQuery, IEnumerable<WithholdingReturnDto>>
{
	private readonly IWithholdingReturnService _withholdingReturnService;

	/// <summary>
	/// Initializes a new instance of the <see cref="GetWhtByTaxAgentQueryHandler"/> class.
	/// </summary>
	/// <param name="withholdingReturnService">Withholding return service.</param>
	public GetWhtByTaxAgentQueryHandler(IWithholdingReturnService withholdingReturnService)
	{
		_withholdingReturnService = withholdingReturnService;
	}

	/// <summary>
	/// Handles transactions by tax agent retrieval requests.
	/// </summary>
	/// <param name="query">Transactions by tax agent query.</param>
	/// <param name="cancellationToken">Cancellation token.</param>
	/// <returns>Transactions response.</returns>
	public async Task<Result<IEnumerable<WithholdingReturnDto>>> Handle(GetWhtByTaxAgentQuery query, CancellationToken cancellationToken)
	{
		const string errorCode = "WithholdingReturn.GetTransactionsByTaxAgent";
		// This failure result is the starting value and is always replaced, either by the success
		// result or by the catch block.
		var response = new Result<IEnumerable<WithholdingReturnDto>>(null, false, new Error(errorCode, "Unable to retrieve withholding transactions by Tax Agent"));

		try
		{
			// The cancellation token is not passed on, so a cancelled request still waits for the
			// service call to finish.
			var result = await _withholdingReturnService.GetWhtByTaxAgentAsync(query.AgentUtin, query.StartDate, query.EndDate);
			// A success result carries an Error with empty code and message.
			response = new Result<IEnumerable<WithholdingReturnDto>>(result, true, new Error("", ""));
			response.SetMessage("Withholding transactions by Tax Agent retrieved successfully");
		}
		catch (Exception ex)
		{
			// Any exception becomes a failed result carrying the exception message, so callers get
			// no exception and must check the success flag.
			response = new Result<IEnumerable<WithholdingReturnDto>>(null, false, new Error(errorCode, $"{ex.Message}"));
			response.SetMessage(ex.Message);
		}

		return response;
	}
}
