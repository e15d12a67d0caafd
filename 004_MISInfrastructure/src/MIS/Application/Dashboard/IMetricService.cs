/*
 * Declares the metric service behind two dashboard views: the other-agencies analytics tab and the
 * second-version revenue overview. Both are asynchronous and filter by arrays of codes. The tab
 * takes a required date range, while the overview's date range is optional and it also filters by
 * location and activity codes.
 */
using MIS.Application.Dashboard.DTOs;
using MIS.Domain.Collections.PaymentReceiptReports.DTOs;
using System;
using System.Threading.Tasks;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Application.Collections;

namespace MIS.Application.Dashboard
{
    public interface IMetricService
    {
        #region Other Agencies Analytics Tab
        Task<OtherMDAsAnalyticsTabDto> GetOtherAgenciesAnalyticsTabAsync(string[] agencyCodes,
                                                DateTime startDate, DateTime endDate, string[] agencyLocations);
        #endregion

        #region New API Version
        Task<RevenueOverviewDashV2Dto> GetRevenueOverviewDashUpdatedAsync(
                                                    DateTime? fromDate, DateTime? toDate, string[] agencyCodes, 
                                                    string[] locationCodes, string[] activityCodes
                                                    );

        #endregion
    }
}
