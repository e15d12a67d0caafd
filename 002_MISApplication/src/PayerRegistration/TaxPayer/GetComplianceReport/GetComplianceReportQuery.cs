/*
 * Carries required start and end dates for the taxpayers' compliance report.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.PayerRegistration.TaxPayer.GetComplianceReport;

public sealed record GetComplianceReportQuery(DateTime StartDate, DateTime EndDate) : IQuery<ComplianceReportDto>;
