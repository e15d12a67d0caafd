/*
 * Carries required start and end dates for the tax agents' compliance report.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.PayerRegistration.TaxAgents.GetComplianceReport;

public sealed record GetComplianceReportQuery(DateTime StartDate, DateTime EndDate) : IQuery<ComplianceReportDto>;
