/*
 * Builds one compliance report for a date range, limited to the current user's agency and location
 * codes. Handle pulls both arrays from IUserContext and passes them, with the query dates and a
 * final flag of false, to IPayerService.GetComplianceReport. It returns the report wrapped in a
 * Result. Any exception is caught and returned as a failed Result, so callers must inspect the
 * Result instead of catching.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxPayer.GetComplianceReport
{
    internal class GetComplianceReportQueryHandler : IQueryHandler<GetComplianceReportQuery, ComplianceReportDto>
    {
        private readonly IPayerService _payerService;
        private readonly IUserContext _userContext;

        public GetComplianceReportQueryHandler(IPayerService payerService, IUserContext userContext)
        {
            _payerService = payerService;
            _userContext = userContext;
        }

        /// <summary>
        /// No await is used, so the whole call runs synchronously and the task is already complete
        /// when it is returned.
        /// </summary>
        public async Task<Result<ComplianceReportDto>> Handle(GetComplianceReportQuery query, CancellationToken cancellationToken)
        {
            string processName = "PayerService.GetComplianceReport";
            var result = new Result<ComplianceReportDto>(null, false, new Error(processName, "Unable to retrieve compliance report"));
            try
            {
                string[] agencyCodes = _userContext.UserAgencyCodes();
                string[] locationCodes = _userContext.UserLocationCodes();

                result = new Result<ComplianceReportDto>(_payerService.GetComplianceReport(query.StartDate, query.EndDate, agencyCodes, locationCodes, false), true, new Error("", ""));
                result.SetMessage("Compliance report retrieved successfully");
            }
            catch (Exception e)
            {
                result = new Result<ComplianceReportDto>(null, false, new Error(processName, e.Message));
                result.SetMessage(e.Message);
            }
            return result;
        }
    }
}
