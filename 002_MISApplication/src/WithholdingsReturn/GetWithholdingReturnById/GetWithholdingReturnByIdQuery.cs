using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWithholdingReturnById;

/// <param name="WithholdingReturnId"><b>string</b> type <b>Inbound Parameter</b></param>
public sealed record GetWithholdingReturnByIdQuery(string WithholdingReturnId) : IQuery<WithholdingReturnDto>;
