/*
 * Request message asking for the revenue detail list of one fiscal year, optionally narrowed by
 * dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.TaxOffice;
using System;
using System.Collections.Generic;

namespace MIS.Application.RevenueAndBudget.GetRevenueDetails;

/// <summary>
/// Both dates are nullable, so either bound may be left out.
/// </summary>
public sealed record GetRevenueDetailsQuery(
    int FiscalYear,
    DateTime? StartDate,
    DateTime? EndDate
) : IQuery<List<RevenueDetail>>;
