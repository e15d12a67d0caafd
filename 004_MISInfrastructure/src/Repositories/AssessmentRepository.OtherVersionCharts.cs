/*
 * Builds assessment data for charts and lists from the assessment cache. GetFilteredAssessments
 * narrows the cache by an AssessmentFilter plus a taxpayer-archive filter and loads the matches;
 * GetAssessmentChartData and the list path of GetAssessmentList call it first. The chart figures
 * come from the GetTopAssessmentChartData stored procedure. List rows come from a separate
 * database query that left-joins assessments to revenue codes, agencies and ESB users.
 * GetAssessmentFilteredData matches cached assessments to taxpayer registration archive rows to
 * filter by revenue office, state, LGA and taxpayer type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;


namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : IAssessmentRepository
    {
        /// <summary>
        /// Applies both filters to the assessment cache and loads the rows that pass. Filter fields
        /// that are null, or arrays that are empty, add no constraint.
        /// </summary>
        private async Task<List<AssessmentCache>> GetFilteredAssessments(AssessmentFilter filter, MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            // Each Where keeps a row when its filter field is unset, so an empty AssessmentFilter
            // leaves the cache unfiltered. The year bounds compare only the Year part of
            // DateCreated, so FromYear 2020 with ToYear 2021 keeps any date in 2020 or 2021.
            var cache = __assessmentCacheRepository.Where(x =>
                (filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length == 0) ||
                !filter.NotAgencyCodes.Contains(x.AgencyCode))
            .Where(x =>
                (filter.AgencyCodes == null || filter.AgencyCodes.Length == 0) ||
                    filter.AgencyCodes.Contains(x.AgencyCode))

            .Where(x =>
                (filter.PayerUtin == null || filter.PayerUtin.Length == 0) ||
                    filter.PayerUtin.Contains(x.AgentUtin))
            .Where(x => filter.RevenueCode == null || x.RevenueCode == filter.RevenueCode)
            .Where(x => filter.NotRevenueCode == null || x.RevenueCode != filter.NotRevenueCode)
            .Where(x => filter.AssessmentId == null || x.Id == new AssessmentID(filter.AssessmentId.Value))
            .Where(x => !filter.StartDate.HasValue || x.DateCreated >= filter.StartDate.Value)
            .Where(x => !filter.EndDate.HasValue || x.DateCreated <= filter.EndDate.Value)
            .Where(x => !filter.FromYear.HasValue || x.DateCreated.Value.Year >= filter.FromYear.Value)
            .Where(x => !filter.ToYear.HasValue || x.DateCreated.Value.Year <= filter.ToYear.Value);

            // A single RevenueOfficeId replaces any AgencyLocations list with one string entry.
            // This change is written into the caller's filter object, so the caller sees it after
            // the call.
            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
                taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];

            if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
            {
                // Offices are matched as strings, because AgencyLocations holds text while
                // RevenueOfficeId is converted with ToString.
                cache = cache.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }

            if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
            {
                // A null AgentUtin is compared as "~", so an assessment with no agent passes only
                // when the list itself contains "~".
                cache = cache.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.AgentUtin ?? "~"));
            }

            // This exact-match check is applied on top of the AgentUtins list, so a row must
            // satisfy both when both are set.
            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {
                cache = cache.Where(t => t.AgentUtin == taxPayerArchiveFilter.AgentUtin);
            }

            // Materialising here runs the built query once and returns the rows as a list.
            return cache.ToList();
        }

        /// <summary>
        /// Returns one tuple per row of the GetTopAssessmentChartData stored procedure, holding
        /// office id, office name and total assessment. Only topCount is passed to the procedure.
        /// </summary>
        public async Task<List<(string revenueOfficeId, string officeName, TotalCollection data)>> GetAssessmentChartData(AssessmentFilter filter, MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter, int topCount, DateTime[] years, string[] agencies)
        {
            var assessments = await GetFilteredAssessments(filter, taxPayerArchiveFilter);
            // The command is disposed when the method ends, because it is declared with a using
            // statement.
            using var dbCmd = _setupDbCommand(_context, System.Data.CommandType.StoredProcedure, "GetTopAssessmentChartData", new Microsoft.Data.SqlClient.SqlParameter("@topCount", topCount));

            var tbl = new DataTable();
            // Loading the reader into a DataTable reads every row into memory before the rows are
            // mapped.
            tbl.Load(await dbCmd.ExecuteReaderAsync());

            var retValue = new List<(string revenueOfficeId, string officeName, TotalCollection data)>();

            foreach (DataRow row in tbl.Rows)
            {
                // A null office name becomes an empty string. The TotalAssessment column must hold
                // a decimal, because the unboxing cast needs that exact type.
                retValue.Add(new(row["RevenueOfficeId"]?.ToString(), row["RevenueOfficeName"]?.ToString() ?? "", new TotalCollection((decimal)row["TotalAssessment"])));
            }

            return retValue;
        }


        /// <summary>
        /// Filters cached assessments by merchant code and the AssessmentFilter, then matches them
        /// to taxpayer registration archive rows by AgentUtin. It returns a new empty list.
        /// </summary>
        private async Task<List<AssessmentCache>> GetAssessmentFilteredData(AssessmentFilter filter, string merchantCode = null)
        {
            // Unlike GetFilteredAssessments, a row whose own field is null or default passes the
            // date and code checks, so only rows that have a value are tested against the bounds.
            var ___list = __assessmentCacheRepository
                .Where(x => merchantCode == null || x.RevenueCode == merchantCode)
                .Where(x => x.AgentUtin == null || filter.PayerUtin.Contains(x.AgentUtin))
                .Where(x => x.RevenueCode == null || filter.RevenueCode == null || x.RevenueCode == filter.RevenueCode)
                .Where(x => x.RevenueCode == null || filter.NotRevenueCode == null || x.RevenueCode != filter.NotRevenueCode)
                .Where(x => x.DateCreated == null || filter.StartDate == null || x.DateCreated >= filter.StartDate)
                .Where(x => x.DateCreated == null || filter.EndDate == null || x.DateCreated <= filter.EndDate)
                .Where(x => x.DateCreated == null || x.DateCreated == default || x.DateCreated.Value.Year >= filter.FromYear)
                .Where(x => x.DateCreated == null || x.DateCreated == default || x.DateCreated.Value.Year <= filter.ToYear).ToList();

            // Archive lookups run only when some cached assessment matched, which avoids querying
            // the archive with an empty id list.
            if (___list.Any())
            {
                // Selects archive rows whose TaxpayerId appears among the matched assessments'
                // AgentUtin values.
                var whr = _taxpayerPayerRegArchiveRepository.Where(x => ___list.Select(x => x.AgentUtin).Contains(x.TaxpayerId));
                // For each taxpayer, keeps the archive row with the latest DateCreated, so one
                // registration per taxpayer remains among the dated rows.
                var _regArchive2 = await whr.Where(x => x.DateCreated != null).GroupBy(x => x.TaxpayerId).Select(x => x.OrderByDescending(t => t.DateCreated).FirstOrDefault()).ToListAsync();
                var _regArchive = (await whr.Where(x => x.DateCreated == null).ToListAsync()).Where(archive1 => _regArchive2.Any(archive2 => archive2.Id == archive1.Id));

                // Loads every revenue office into a dictionary keyed by its Id as a string,
                // carrying code, name and state name.
                var revenueOffices = await _revenueOfficeRepository.ToDictionaryAsync(x => x.Id.ToString(), x => new MyOffice { Id = x.Id, Code = x.Code, Name = x.Name, State = x.RevenueState.Name });

                // The office, state and LGA filters are applied to both archive sets so that the
                // later joins see the same restriction.
                if (filter?.RevenueOfficeId != null)
                {
                    _regArchive = _regArchive2.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId.Value);
                    _regArchive2 = _regArchive2.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId.Value).ToList();
                }

                if (filter?.StateId != null)
                {
                    _regArchive = _regArchive.Where(t => t.LGA.StateId == filter.StateId);
                    _regArchive2 = _regArchive2.Where(t => t.LGA.StateId == filter.StateId).ToList();
                }

                if (filter?.LGAId != null)
                {
                    _regArchive = _regArchive.Where(t => t.LGAId == filter.LGAId);
                    _regArchive2 = _regArchive2.Where(t => t.LGAId == filter.LGAId).ToList();
                }


                // Both joins are left joins, so an assessment is kept even with no archive match.
                // The location check uses the office of the latest dated archive row when there is
                // one, and otherwise the undated row's office.
                var dataWithArchives = from A in ___list
                                       join ar1 in _regArchive on A.AgentUtin equals ar1.TaxpayerId into GROUP1
                                       from ar1 in GROUP1.DefaultIfEmpty()
                                       join ar2 in _regArchive2 on A.AgentUtin equals ar2.TaxpayerId into GROUP2
                                       from ar2 in GROUP2.DefaultIfEmpty()
                                       where
                                           !filter.AgencyLocations.Any() ||
                                           (
                                               filter.AgencyLocations.Contains(ar2 != null ? ar2.RevenueOfficeId.ToString() : ar1?.RevenueOfficeId.ToString())
                                           )
                                       select new
                                       {
                                           Assessment = A,
                                           Regs = new TaxPayerArchiveResult[] { ar1, ar2 }.Where(r => r != null).ToArray()
                                       };

                // With TaxpayerTypeId set, an assessment stays only if one of its archive rows has
                // that type. An assessment with no archive rows is then dropped.
                dataWithArchives = dataWithArchives.Where(t => (!filter.TaxpayerTypeId.HasValue || t.Regs.Any(r => r.TaxpayerTypeId == filter.TaxpayerTypeId)));

                if (filter.RevenueOfficeId.HasValue)
                {
                    // An assessment with no archive rows has an empty Regs array and so fails this
                    // check whenever RevenueOfficeId is set.
                    dataWithArchives = dataWithArchives.Where(t => t.Regs.Any(x => x.RevenueOfficeId == filter.RevenueOfficeId.Value));
                }


                var _response = dataWithArchives.AsEnumerable().Select(x => new
                {
                    Assessment = x.Assessment,
                }).ToList();
            }

            return new(new AssessmentCache[0] { });
        }

        /// <summary>
        /// Returns one page of assessment list items. A non-blank MerchantCode hands the whole
        /// request to the overload that takes a merchant code; otherwise the filters are applied to
        /// a joined database query.
        /// </summary>
        public async Task<AssessmentListItem[]> GetAssessmentList(AssessmentFilter filter, MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            if (!string.IsNullOrWhiteSpace(filter.MerchantCode))
            {
                return await this.GetAssessmentList(filter.MerchantCode, filter);
            }

            var response = await GetFilteredAssessments(filter, taxPayerArchiveFilter);

            // Loads all known revenue codes so that assessments with an unknown code can be
            // screened out of the cached list.
            var _revenueCode = await _revenueCodeRepository.Select(x => x.Code).ToListAsync();

            var revenueOffices = await _revenueOfficeRepository.Select(x => x).ToListAsync();

            // Skip and Take page the cached rows, and the page size is capped at 1000: Limit 5000
            // gives 1000, Limit 50 gives 50, and no Limit gives 1000.
            var ___list = response.Where(x => string.IsNullOrWhiteSpace(x.RevenueCode) || _revenueCode.Contains(x.RevenueCode)).Where(x => x.AgentUtin == null || filter.PayerUtin == null || filter.PayerUtin.Contains(x.AgentUtin)).Where(x => x.RevenueCode == null || filter.RevenueCode == null || x.RevenueCode == filter.RevenueCode).Where(x => x.RevenueCode == null || filter.NotRevenueCode == null || x.RevenueCode != filter.NotRevenueCode).Where(x => x.DateCreated == null || filter.StartDate == null || x.DateCreated >= filter.StartDate)
                .Where(x => x.DateCreated == null || filter.EndDate == null || x.DateCreated <= filter.EndDate).Where(x => x.DateCreated == null || x.DateCreated == default || x.DateCreated.Value.Year >= filter.FromYear).Where(x => x.DateCreated == null || x.DateCreated == default || x.DateCreated.Value.Year <= filter.ToYear).Skip(filter.Offset ?? 0).Take(Math.Min(filter.Limit ?? 1000, 1000)).ToArray();

            // Left joins keep each assessment even when its revenue code, agency or payer has no
            // matching row, leaving those values null.
            var query = from A in __assessmentCacheRepository
                        join rc in __revenueCodeRepository on A.RevenueCode equals rc.Code into RC
                        from revCode in RC.DefaultIfEmpty()
                        join ag in __scrollAgenciesRepository on A.AgencyCode equals ag.Code into AG
                        from agency in AG.DefaultIfEmpty()
                        join p in __esbUsersRepository on A.AgentUtin equals p.TaxpayerId into P
                        from payer in P.DefaultIfEmpty()
                        select new
                        {
                            Assessment = A,
                            RevenueCode = revCode,
                            agency = agency,
                            Payer = payer
                        };

            // Filters are added only when set, so unset fields add no condition to the database
            // query.
            if (filter.PayerUtin != null && filter.PayerUtin.Any())
                query = query.Where(x => filter.PayerUtin.Contains(x.Assessment.AgentUtin));

            if (filter.RevenueCode != null)
                query = query.Where(x => x.Assessment.RevenueCode == filter.RevenueCode);

            if (filter.NotRevenueCode != null)
                query = query.Where(x => x.Assessment.RevenueCode != filter.NotRevenueCode);

            if (filter.AgencyCodes != null && filter.AgencyCodes.Length > 0)
            {
                query = query.Where(x => filter.AgencyCodes.Contains(x.Assessment.AgencyCode));
            }

            if (filter.NotAgencyCodes != null && filter.NotAgencyCodes.Length > 0)
                query = query.Where(x => !filter.NotAgencyCodes.Contains(x.Assessment.AgencyCode));

            if (filter.AssessmentId != null)
                query = query.Where(x => x.Assessment.Id == new AssessmentID(filter.AssessmentId.Value));

            if (filter.StartDate.HasValue)
                query = query.Where(x => x.Assessment.DateCreated >= filter.StartDate.Value);

            if (filter.EndDate.HasValue)
                query = query.Where(x => x.Assessment.DateCreated <= filter.EndDate.Value);

            if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
                query = query.Where(x => taxPayerArchiveFilter.AgencyLocations.Contains(x.Assessment.RevenueOfficeId.ToString()));

            // As in GetFilteredAssessments, a null AgentUtin is compared as "~".
            if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
                query = query.Where(x => taxPayerArchiveFilter.AgentUtins.Contains(x.Assessment.AgentUtin ?? "~"));

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
                query = query.Where(x => x.Assessment.AgentUtin == taxPayerArchiveFilter.AgentUtin);


            // Once a year bound is set, assessments without a DateCreated are excluded, because
            // HasValue must be true.
            if (filter.FromYear != null)
            {
                query = query.Where(x => (x.Assessment.DateCreated.HasValue && x.Assessment.DateCreated.Value.Year >= filter.FromYear));
            }

            if (filter.ToYear != null)
            {
                query = query.Where(x => (x.Assessment.DateCreated.HasValue && x.Assessment.DateCreated.Value.Year <= filter.ToYear));
            }

            // Paging happens in the database with the same 1000-row cap as the cached list.
            var data = query.Skip(filter.Offset ?? 0).Take(Math.Min(filter.Limit ?? 1000, 1000));

            var response2 = await data.ToListAsync();

            // The payer name is first plus middle name trimmed, falling back to PayerTin when
            // there is no payer. A second name value is null unless the payer has a FirstName.
            // Occupation details are read only when OccupationId is set.
            return response2.Select(x => new AssessmentListItem(x.Assessment.Id, x.RevenueCode?.Description, x.Assessment.DateAssessed, x.Assessment.TaxOffice?.UidName, x.Assessment.UtilizationCode, x.Assessment.DateCreated, x.Assessment.LGA?.Name, x.Assessment.AmountNotCleared, x.Assessment.AmountPaid, x.Payer?.TaxpayerId, x.Payer?.OccupationId == null ? null : x.Payer.Occupation.Description, x.Payer?.OccupationId == null ? null : x.Payer.Occupation.TaxpayerType.Description, x.Payer?.TaxpayerTypeId == null ? null : x.Payer.TaxpayerType.Description, x.Assessment.AmountCleared, x.Assessment.Year, x.Payer != null ? $"{x.Payer.FirstName} {x.Payer.MiddleName}".Trim() : x.Assessment.PayerTin, x.Payer?.Email, x.Payer?.Phonenumber, x.Assessment.ScrollNumber, x.Payer != null && x.Payer.FirstName != null ? (x.Payer.FirstName + " " + (x.Payer.MiddleName ?? "")).Trim() : null, x.Assessment.DocumentDescription, x.Assessment.Remarks, x.Assessment.RevenueOfficeId)).ToArray();
        }
    }
}
