/*
 * Builds two five-year payer registration series ending at the requested year from archived
 * taxpayer records: new registrations per year and a running total per year. A single repository
 * query supplies the records. Per-year counts are grouped in memory, and both series are derived
 * from that grouping plus the overall record count. On failure the error is logged and the
 * comparison object is returned, lacking any series not yet assigned.
 */
using MIS.Application.Contracts;
using MIS.Application.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Domain.PayerRegistration.CreatePayerRegistration.DTOs;
using MIS.Domain.PayerRegistration.CreatePayerRegistration.Events;
using MIS.Domain.PayerRegistration.CreatePayerRegistration.Interfaces;
using MIS.Domain.PayerRegistration.CreatePayerRegistration.Validations;
using MIS.Domain.PayerRegistration.ManagePayerRegistration.DTOs;
using MIS.Domain.PayerRegistration.ManagePayerRegistration.Interfaces;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.Interfaces;
using MIS.Domain.PayerRegistration.ViewPayerRegistration.DTOs;
using MIS.Domain.PayerRegistration.ViewPayerRegistration.Interfaces;
using MIS.Domain.Shared;
using System;
using System.Linq.Expressions;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.Validations;
using Microsoft.AspNetCore.Http;
using MIS.Domain.Entities.PayerRegistration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using MIS.Application.PayerRegistration.UpdatePayerRegistration.Validations;
using MIS.Domain.PayerRegistration.UpdatePayerRegistration.DTOs;
using MIS.Domain.PayerRegistration.UpdatePayerRegistration.Interfaces;
using MIS.Application.PayerRegistration.UpdatePayerRegistration.Events;
using Quartz;
using Newtonsoft.Json;
using MIS.Domain.Entities.CronDefinition;
using MIS.Domain.Entities.Jobs;
using MIS.Application.PayerRegistration.Jobs;
using MIS.Application.Common.Models.Notification.RegisterCorporateTaxpayer;
using MIS.Domain.PayerRegistration.CreatePayerRegistration.Entities;
using MIS.Application.Services.Audits;
using System.Net.Http;
using MIS.Domain.Interfaces.Serilog;
using MIS.Application.Common.Interfaces.Service.State;
using MIS.Domain.Entities.FeedbackUpdates;
using MIS.Domain.Entities.MasterDataAggregate;
using Microsoft.Extensions.Logging.Abstractions;
using MIS.Domain.Entities.Accrual.CreateAccrual.Entities;
using MIS.Domain.Enums;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.Entities;
using MIS.Application.Common.Utilities;
using MIS.Application.PayerRegistration.UpdatePayerRegistration.Notification;
using MIS.Application.PayerRegistration.UpdatePayerRegistration.AutoCategorisation.Interfaces;
using MIS.Domain.PayerRegistration.ManagePayerRegistration.Events;
using Newtonsoft.Json.Linq;
using MIS.Domain.Helper;
using Quartz.Impl.Triggers;
using MIS.Infrastructure.MessageBroker;

namespace MIS.Infrastructure.Services
{
    public partial class PayerService : IPayerService
    {
        public async Task<PayerRegistrationTrendsCompare> GetPayerRegistrationTrendsCompareAsync(int year, string[] agencyLocations)
        {
            // Created before the try block so the catch path still has an object to return.
            var trendComparer = new PayerRegistrationTrendsCompare();
            try
            {
                var activePayerData = await _taxpayerPayerRegArchiveRepository.GetFilteredTaxPayerArchivesAsync(
                    new TaxPayerArchiveFilter { ToYear = year, AgencyLocations = agencyLocations }, true
                );

                // Five consecutive years ending at the requested one, e.g. 2020 through 2024 for
                // 2024.
                var years = Enumerable.Range(year - 4, 5).ToList();

                // A record with a null DateCreated makes Value throw here when ToList runs, which
                // sends control to the catch block; records outside the window are dropped from
                // this grouping only.
                var activePayerDataByYear = activePayerData
                    .Where(t => years.Contains(t.DateCreated.Value.Year))
                    .GroupBy(t => t.DateCreated.Value.Year)
                    .Select(x => new { Year = x.Key, Count = x.Count() })
                    .ToList();

                // Counts every returned record, including those created before the five-year
                // window, so running totals include the full earlier history.
                var totalCumlativeCount = activePayerData.Count();

                // Years with no registrations get 0 through the null-coalescing fallback, so this
                // series always has five entries.
                var activePayerTrendData = years
                    .Select(s => new YearlyTrendData { YearName = s.ToString(), Year = s, Count = activePayerDataByYear.FirstOrDefault(a => a.Year == s)?.Count ?? 0 })
                    .ToList();
                // The running total for year s is the overall count minus registrations in later
                // window years. With a total of 100, 5 in 2024 and 10 in 2023, this gives 100 for
                // 2024, 95 for 2023 and 85 for 2022.
                var payerYearlyTrendDatas = years.OrderByDescending(x => x)
                    .Select(s => new YearlyTrendData { YearName = s.ToString(), Year = s, Count = totalCumlativeCount - activePayerDataByYear.Where(a => a.Year > s).Sum(a => a.Count) })
                    .ToList();
                // The string sort on YearName matches numeric order for four-digit years, and it
                // alone sets the final order of both series.
                trendComparer.PayerYearlyTrendDatas = payerYearlyTrendDatas.OrderBy(x => x.YearName).ToList();
                trendComparer.ActivePayerYearlyTrendDatas = activePayerTrendData.OrderBy(x => x.YearName).ToList();
            }
            catch (Exception ex)
            {
                // Only the stack trace is written, not the exception message.
                _logger.LogError(GetEventId(LogFunction.Create), "Unable To Get Tax Payer Data Async From Local DB - > {Errors}", ex.StackTrace);
            }
            // The same object is returned on success and on failure.
            return trendComparer;
        }
    }

}
