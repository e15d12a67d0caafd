/*
 * Answers a compliance-report query by passing the query's date range and the current user's
 * agency and location codes to the payer service. The result starts as a generic failure and is
 * replaced only when the service call returns. Any exception replaces it with a failure that
 * carries the exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxAgents.GetComplianceReport;

internal class GetComplianceReportQueryHandler : IQueryHandler<GetComplianceReportQuery, ComplianceReportDto>
{
    private readonly IPayerService _payerService;
    private readonly IUserContext _userContext;
    
    public GetComplianceReportQueryHandler(
        IPayerService payerService,
        IUserContext userContext)
    {
        _payerService = payerService;
        _userContext = userContext;
    }

    public async Task<Result<ComplianceReportDto>> Handle(GetComplianceReportQuery query, CancellationToken cancellationToken)
    {
        string methodName = $"PayerService.GetComplianceReport";
        // This default is never returned as it stands: the try block either overwrites it with a
        // success or throws into the catch, which overwrites it again.
        var result = new Result<ComplianceReportDto>(null!, false, new Error(methodName, "Unable to retrieve compliance report"));
        try
        {
            // Agency codes are passed to the service in its roles position.
            string[] roles = _userContext.UserAgencyCodes();
            string[] localGovt = _userContext.UserLocationCodes();
            result = new Result<ComplianceReportDto>(_payerService.GetComplianceReport(query.StartDate, query.EndDate, roles, localGovt, true), true, new Error("", ""));
            result.SetMessage("Compliance report retrieved successfully");
        }
        catch (Exception ex)
        {
            // The error code stays the method name, so failures from either user-context lookup or
            // the service report under one code.
            result = new Result<ComplianceReportDto>(null!, false, new Error(methodName, ex.Message));
            result.SetMessage(ex.Message);
        }
        
        return result;
    }
} 
