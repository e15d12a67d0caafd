using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtCategories;

/// <summary>
/// Handles <see cref="GetWhtCategoriesQuery"/> requests.
/// </summary>
internal class GetWhtCategoriesQueryHandler : IQueryHandler<GetWhtCategoriesQuery, IEnumerable<WithholdingCategoryDto>>
{
	private readonly IWithholdingReturnService _withholdingReturnService;

	/// <summary>
	/// Initializes a new instance of the <see cref="GetWhtCategoriesQueryHandler"/> class.
	/// </summary>
	/// <param name="withholdingReturnService">Withholding return service.</param>
	public GetWhtCategoriesQueryHandler(IWithholdingReturnService withholdingReturnService)
	{
		_withholdingReturnService = withholdingReturnService;
	}

	/// <summary>
	/// Handles categories retrieval requests.
	/// </summary>
	/// <param name="query">Categories query.</param>
	/// <param name="cancellationToken">Cancellation token.</param>
	/// <returns>Categories response.</returns>
	public async Task<Result<IEnumerable<WithholdingCategoryDto>>> Handle(GetWhtCategoriesQuery query, CancellationToken cancellationToken)
	{
		const string errorCode = "WithholdingReturn.GetCategories";
		// This failure result is the starting value and is always replaced, either by the success
		// result or by the catch block.
		var response = new Result<IEnumerable<WithholdingCategoryDto>>(null, false, new Error(errorCode, "Unable to retrieve withholding categories"));

		try
		{
			// The cancellation token is not passed on, so a cancelled request still waits for the
			// service call to finish.
			var result = await _withholdingReturnService.GetWhtCategoriesAsync(query.StartDate, query.EndDate);
			// A success result carries an Error with empty code and message.
			response = new Result<IEnumerable<WithholdingCategoryDto>>(result, true, new Error("", ""));
			response.SetMessage("Withholding categories retrieved successfully");
		}
		catch (Exception ex)
		{
			// Any exception becomes a failed result carrying the exception message, so callers get
			// no exception and must check the success flag.
			response = new Result<IEnumerable<WithholdingCategoryDto>>(null, false, new Error(errorCode, $"{ex.Message}"));
			response.SetMessage(ex.Message);
		}

		return response;
	}
}
