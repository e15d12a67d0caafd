using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWithholdingReturnsByRevenueOfficeAndReturnType;

/// <param name="RevenueOfficeId"><b>int</b> type <b>Inbound Parameter</b></param>
/// <param name="TypeOfReturn"><b>string</b> type <b>Inbound Parameter</b></param>
public sealed record GetWithholdingReturnsByRevenueOfficeAndReturnTypeQuery(
    int RevenueOfficeId,
    string TypeOfReturn,
    DateTime? StartDate,
    DateTime? EndDate
) : IQuery<IEnumerable<WithholdingReturnDto>>;
