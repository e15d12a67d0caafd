/*
 * Builds month-by-month registration counts from the taxpayer registration archive for trend
 * charts. Each method asks the archive repository for records that match a year or a date range
 * plus agency locations. It groups the records by the month of DateCreated, then walks a full
 * month list so that months with no records still appear with a count of zero. Labels are
 * formatted with the invariant culture and parsed back to order the rows. The two trend methods
 * catch and log failures, while the comparison method lets exceptions reach its caller.
 */
using MIS.Domain.PayerRegistration.PayerType;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System.Transactions;
using Microsoft.Extensions.Localization;
using MIS.Domain.ValueObjects;
using Microsoft.AspNetCore.Http.HttpResults;
using MIS.Domain.PayerRegistration.TaxpayerPayerReg;
using MIS.Application.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Domain.Shared;
using Microsoft.Extensions.Logging;
namespace MIS.Infrastructure.Services;
public partial class PayerService : IPayerService
{
    /// <summary>
    /// Returns twelve points for the given year, January to December, each labelled like "Mar
    /// 2024". The query runs only while the shared taxpayerPayerRegDtos collection is empty. When
    /// that collection holds items, the returned DTO is left as newly constructed, with no trend
    /// list assigned.
    /// </summary>
    public async Task<PayerRegistrationTrendDTO> GetAllJobsTrend(int year, string[] agencyLocations)
    {
        PayerRegistrationTrendDTO payerRegistrationTrendDTO = new();

        try
        {
            if (taxpayerPayerRegDtos.Count <= 0)
            {
                var queryData = await _taxpayerPayerRegArchiveRepository
                    .GetFilteredTaxPayerArchivesAsync(new TaxPayerArchiveFilter
                    {
                        Year = year,
                        AgencyLocations = agencyLocations
                    }, true);

                // The fixed 1 to 12 range drives the output, so a month with no matching group
                // gets Count 0 through the ?? fallback. For example, records only in March and May
                // give ten zero rows and two non-zero ones.
                var monthRange = Enumerable.Range(1, 12).ToList();

                // Records are grouped on their month and their year-month text. DateCreated.Value
                // throws when a record has no date, which lands in the catch block below before
                // any list is assigned.
                var taxpayerData = queryData
                    .GroupBy(t => new
                    {
                        Month = t.DateCreated.Value.Month,
                        YearMonth = t.DateCreated.Value.ToString("yyyy-MM")
                    })
                    .ToList();

                // Generate complete months for the year
                var completeMonths = monthRange
                    .Select(month => new PayerRegistrationTrendData
                    {
                        RegistrationMonth = new DateTime(year, month, 1).ToString("MMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                        Count = taxpayerData
                            .FirstOrDefault(t => t.Key.Month == month)
                            ?.Count() ?? 0
                    })
                    .OrderBy(x => DateTime.ParseExact(x.RegistrationMonth, "MMM yyyy", System.Globalization.CultureInfo.InvariantCulture))
                    .ToList();

                payerRegistrationTrendDTO.payerRegistrationTrendDatas = completeMonths ?? new List<PayerRegistrationTrendData>(1)
                {
                    new()
                    {
                        RegistrationMonth = "",
                        Count = 0
                    }
                };
            }
        }
        catch (Exception ex)
        {
            // Only the stack trace is passed to the log. After logging, the method returns the DTO
            // as it stood when the exception occurred.
            _logger.Log(LogLevel.Error, GetEventId(LogFunction.Private), "Unable To Get Tax Payer Data Async From Local DB - > {Errors}", ex.StackTrace);
        }

        return payerRegistrationTrendDTO;
    }

    /// <summary>
    /// This overload returns one point per month supplied by GetMonthsInRange. Each point is
    /// matched on both year and month, so a range such as November to February keeps the January of
    /// each year apart from other Januaries.
    /// </summary>
    public async Task<PayerRegistrationTrendDTO> GetAllJobsTrend(
    DateTime dateFrom,
    DateTime dateTo,
    string[] agencyLocations)
    {
        PayerRegistrationTrendDTO payerRegistrationTrendDTO = new();

        try
        {
            // The records are then filtered again in memory with inclusive bounds and a HasValue
            // check. As a result, undated records are dropped here instead of throwing during
            // grouping.
            var queryData = await _taxpayerPayerRegArchiveRepository
                .GetFilteredTaxPayerArchivesAsync(new TaxPayerArchiveFilter
                {
                    StartDate = dateFrom,
                    EndDate = dateTo,
                    AgencyLocations = agencyLocations
                }, true);

            // Get all months between dateFrom and dateTo
            var monthsInRange = GetMonthsInRange(dateFrom, dateTo);

            // Filter and group by month
            var taxpayerData = queryData
                .Where(t => t.DateCreated.HasValue &&
                           t.DateCreated.Value >= dateFrom &&
                           t.DateCreated.Value <= dateTo)
                .GroupBy(t => new
                {
                    Year = t.DateCreated.Value.Year,
                    Month = t.DateCreated.Value.Month
                })
                .Select(g => new
                {
                    g.Key.Year,
                    g.Key.Month,
                    Count = g.Count()
                })
                .ToList();

            // Generate complete months for the date range
            var completeMonths = monthsInRange
                .Select(monthInfo => new PayerRegistrationTrendData
                {
                    RegistrationMonth = new DateTime(monthInfo.Year, monthInfo.Month, 1)
                        .ToString("MMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    Count = taxpayerData
                        .FirstOrDefault(t =>
                            t.Year == monthInfo.Year &&
                            t.Month == monthInfo.Month)
                        ?.Count ?? 0
                })
                .OrderBy(x => DateTime.ParseExact(
                    x.RegistrationMonth,
                    "MMM yyyy",
                    System.Globalization.CultureInfo.InvariantCulture))
                .ToList();

            // When GetMonthsInRange yields no months, a single placeholder with an empty label and
            // a zero count is returned instead of an empty list.
            payerRegistrationTrendDTO.payerRegistrationTrendDatas = completeMonths.Any()
                ? completeMonths
                : new List<PayerRegistrationTrendData>
                {
                new()
                {
                    RegistrationMonth = "",
                    Count = 0
                }
                };
        }
        catch (Exception ex)
        {
            _logger.Log(
                LogLevel.Error,
                GetEventId(LogFunction.Private),
                "Unable To Get Tax Payer Data Async From Local DB - > {Errors}",
                ex.StackTrace);
        }

        return payerRegistrationTrendDTO;
    }

    /// <summary>
    /// Compares the given year with the year before it, month by month. There is no try/catch here,
    /// so repository errors and records without DateCreated, where Value throws, propagate to the
    /// caller.
    /// </summary>
    public async Task<PayerRegistrationTrendsCompare> GetAllPayerRegistrationsCompare(int year, string[] agencyLocations)
    {
        // Get current year data
        var queryData = await _taxpayerPayerRegArchiveRepository
            .GetFilteredTaxPayerArchivesAsync(new TaxPayerArchiveFilter
            {
                Year = year,
                AgencyLocations = agencyLocations
            });

        // This range fixes the output at twelve rows. The ordering step parses each "MMM" label
        // back into a date, which keeps January first as the range already does.
        var monthRange = Enumerable.Range(1, 12).ToList();

        var taxpayerData = queryData
            .GroupBy(t => new
            {
                Month = t.DateCreated.Value.Month,
                YearMonth = t.DateCreated.Value.ToString("yyyy-MM")
            })
            .ToList();

        // Get previous year data
        var queryDataBefore = await _taxpayerPayerRegArchiveRepository
            .GetFilteredTaxPayerArchivesAsync(new TaxPayerArchiveFilter
            {
                Year = year - 1,
                AgencyLocations = agencyLocations
            });

        // Previous-year records are grouped the same way, so each month number lines up with its
        // counterpart in the current-year groups.
        var taxpayerDataBefore = queryDataBefore
            .GroupBy(t => new
            {
                Month = t.DateCreated.Value.Month,
                YearMonth = t.DateCreated.Value.ToString("yyyy-MM")
            })
            .ToList();

        // Combine both datasets
        var combinedData = monthRange
            .Select(month => new PayerRegistrationTrendData
            {
                RegistrationMonth = new DateTime(2020, month, 1).ToString("MMM", System.Globalization.CultureInfo.InvariantCulture),
                Count = taxpayerData
                    .FirstOrDefault(t => t.Key.Month == month)
                    ?.Count() ?? 0,
                CountBefore = taxpayerDataBefore
                    .FirstOrDefault(t => t.Key.Month == month)
                    ?.Count() ?? 0
            })
            .OrderBy(x => DateTime.ParseExact(x.RegistrationMonth, "MMM", System.Globalization.CultureInfo.InvariantCulture))
            .ToList();

        // Labels come from the fixed year 2020 only to get the month abbreviation, so both years
        // share the labels "Jan" to "Dec". CurrentCount and PreviousCount count every record each
        // query returned, for example 40 this year against 35 the year before.
        return new PayerRegistrationTrendsCompare
        {
            Current = year.ToString(),
            Previous = (year - 1).ToString(),
            CurrentCount = queryData.Count(),
            PreviousCount = queryDataBefore.Count(),
            payerRegistrationTrendDatas = combinedData ?? new List<PayerRegistrationTrendData>(1)
            {
             new()
             {
                 RegistrationMonth = "",
                 Count = 0,
                 CountBefore = 0
             }
            }
        };
    }
}
