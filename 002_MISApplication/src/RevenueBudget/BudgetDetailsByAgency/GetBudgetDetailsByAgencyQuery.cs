/*
 * Takes a fiscal year and answers with an IQueryable of budget detail rows, which runs only when
 * enumerated.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.BudgetDetailsByAgency;

public sealed record GetBudgetDetailsByAgencyQuery(int FiscalYear) : IQuery<IQueryable<RevenueBudgetDetailDto>>;
