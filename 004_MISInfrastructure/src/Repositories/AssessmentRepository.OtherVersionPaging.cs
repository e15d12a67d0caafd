/*
 * Serves assessment lookups and paged assessment searches from three sources: the due-assessments
 * table, the inflow assessment archive (`_context.InflowAssessmentArchives` for a pay status) and
 * the local `_cache` set of `AssessmentCache` rows. The three paged methods share the same filter
 * normalization and filter chain. They then order newest first, take one page and differ only in
 * where rows come from and how each row becomes an `AssessmentDetailDto`. Revenue-office maps come
 * from `GetMDA` and its filtered variants, which query the taxpayer registration archive
 * repository. `GetCachedPagedAsync` writes the shared instance fields `birCode` and
 * `headquaterName` before its projection reads them. `PopulateEmptyCacheTable` fills an empty
 * cache from the archive in four ordered batches.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.CacheDBStrategy.Enums;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.SettingModule.Staff.aggregate;
using MIS.Infrastructure.Implementation.CacheDBStrategy.Cache;
using MIS.Infrastructure.Persistence;
using MIS.Infrastructure.Persistence.SqlDbContextSQL;
using Microsoft.EntityFrameworkCore;
using Quartz;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : IAssessmentRepository
    {
        /// <summary>
        /// Returns the archive row with this id, mapped to `AssessmentDetailDto` through `_mapper`;
        /// when no archive row has the id, `aa` is null going into the mapper.
        /// </summary>
        public async Task<AssessmentDetailDto?> GetDetailAsync(AssessmentID id)
        {
            // Reads the due-assessment row with the same id, or null when none exists.
            var a = await (from assessments in _context.DueAssessments
                           where assessments.Id == id
                           select assessments).FirstOrDefaultAsync();

            // `GetMDA` issues its own query against `DueAssessments` and a call to the
            // registration archive repository, so this line costs two round trips.
            var revenueOffices = await GetMDA();

            // `ToListAsync` runs before the `where`, so every archive row of all pay statuses is
            // loaded into memory and the id match is done in process; cost grows with the archive
            // size.
            var aa = (from x in await _context.InflowAssessmentArchives(CacheTablePayStatus.AllStatus).ToListAsync()
                      where x.Id == id
                      select x).FirstOrDefault();

            var dto = _mapper.Map<AssessmentDetailDto>(aa);

            return dto;
        }

        /// <summary>
        /// Searches the inflow archive for the pay status in the filter and returns one page. Each
        /// row then gets its revenue office from the registration archive, keyed by `AgentUtin`,
        /// and its agency name from the headquarters list.
        /// </summary>
        public async Task<PagedResult<AssessmentDetailDto>> GetCachedPagedAsync(AssessmentFilter filter)
        {
            filter.EmailAddress = string.IsNullOrWhiteSpace(filter.EmailAddress) ? filter.Email : filter.EmailAddress;
            filter.PhoneNumber = string.IsNullOrWhiteSpace(filter.PhoneNumber) ? filter.Phone : filter.PhoneNumber;
            filter.PayerTIN = string.IsNullOrWhiteSpace(filter.PayerTIN) ? filter.PayerUtin : filter.PayerTIN;
            filter.PayerTIN = string.IsNullOrWhiteSpace(filter.PayerTIN) ? filter.TIN : filter.PayerTIN;
            filter.BIRCode = string.IsNullOrWhiteSpace(filter.BIRCode) ? filter.AgencyCode : filter.BIRCode;
            // `ReferenceNumber` takes precedence over `AssessmentRefNo`, and `AssessmentRefNo`
            // over `SearchReferenceNo`, by the same blank-check rule.
            filter.ReferenceNumber = string.IsNullOrWhiteSpace(filter.ReferenceNumber) ? filter.AssessmentRefNo : filter.ReferenceNumber;
            filter.ReferenceNumber = string.IsNullOrWhiteSpace(filter.ReferenceNumber) ? filter.SearchReferenceNo : filter.ReferenceNumber;
            filter.PayerType = string.IsNullOrWhiteSpace(filter.PayerType) ? filter.TaxPayerType : filter.PayerType;
            // Pages are 1-based; a `PageNumber` of 0 is treated as unset and replaced by `Page`.
            filter.PageNumber = filter.PageNumber == 0 ? filter.Page : filter.PageNumber;

            // The query is not executed yet; each condition below adds a `Where`, so all supplied
            // filters combine with AND and run as one query at `Count`/`ToList`.
            var query = _context.InflowAssessmentArchives(filter.PaymentStatus);


            // Both date bounds are inclusive, so a row created exactly at `StartDate` or `EndDate`
            // is kept.
            if (filter.StartDate.HasValue)
                query = query.Where(a => a.DateCreated >= filter.StartDate.Value);

            if (filter.EndDate.HasValue)
                query = query.Where(a => a.DateCreated <= filter.EndDate.Value);

            // Reference numbers match as substrings, so "123" finds "AB-1234".
            if (!string.IsNullOrWhiteSpace(filter.ReferenceNumber))
                query = query.Where(a => a.AssessmentRefNo.Contains(filter.ReferenceNumber));

            // Column values are trimmed but the filter value is not, so a filter value with
            // leading or trailing spaces matches no row.
            if (!string.IsNullOrWhiteSpace(filter.BIRCode))
                query = query.Where(a => a.AgencyCode.Trim() == filter.BIRCode);

            // Payer name is the only other substring match; the remaining text filters require
            // exact equality after trimming the column.
            if (!string.IsNullOrWhiteSpace(filter.PayerName))
                query = query.Where(a => a.PayerName.Trim().Contains(filter.PayerName));

            if (!string.IsNullOrWhiteSpace(filter.PayerType))
                query = query.Where(a => a.UserType.Trim() == filter.PayerType);

            if (!string.IsNullOrWhiteSpace(filter.ProductPackageName))
                query = query.Where(a => a.ProductPackageName.Trim() == filter.ProductPackageName);

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
                query = query.Where(a => a.RevenueName.Trim() == filter.RevenueName);

            if (!string.IsNullOrWhiteSpace(filter.RevenueCode))
                query = query.Where(a => a.RevenueCode.Trim() == filter.RevenueCode);

            if (!string.IsNullOrWhiteSpace(filter.PayerTIN))
                query = query.Where(a => a.PayerTIN.Trim() == filter.PayerTIN);

            if (!string.IsNullOrWhiteSpace(filter.PayerTIN))
                query = query.Where(a => a.PayerTIN.Trim() == filter.PayerTIN);

            if (!string.IsNullOrWhiteSpace(filter.PayerPhone))
                query = query.Where(a => a.PayerPhone.Trim() == filter.PayerPhone);

            if (!string.IsNullOrWhiteSpace(filter.PayerEmail))
                query = query.Where(a => a.PayerEmail.Trim().Trim() == filter.PayerEmail);

            if (!string.IsNullOrWhiteSpace(filter.PayerNIN))
                query = query.Where(a => a.PayerNIN.Trim() == filter.PayerNIN);

            if (!string.IsNullOrWhiteSpace(filter.AgentUtin))
                query = query.Where(a => a.AgentUtin.Trim() == filter.AgentUtin);

            if (!string.IsNullOrWhiteSpace(filter.AgentName))
                query = query.Where(a => a.AgentName.Trim() == filter.AgentName);



            // Counts all rows that pass the filters before paging, so `totalCount` is the full
            // match count that the caller uses for page totals.
            var totalCount = query.Count();
            // Newest first; with `PageNumber` 3 and `PageSize` 20 this skips 40 rows and returns
            // rows 41 to 60.
            var items = query
                .OrderByDescending(x => x.DateCreated)
                .Skip((filter.PageNumber - 1) * filter.PageSize)
                .Take(filter.PageSize)
                .ToList();

            var result = new List<AssessmentDetailDto>();

            // The headquarters list becomes a code-to-name map; `ToDictionary` throws if two
            // headquarters share a code.
            var allAgencies = await _staffRepository.GetHeadQuatersAsync();
            // These assign instance fields rather than locals; the projection below reads them as
            // the fallback agency code and name.
            birCode = await _staffRepository.GetSetting(UserSettings.BirCode);
            headquaterName = await _staffRepository.GetSetting(UserSettings.HeadQuaterName);
            var allAgenciesDictionary = allAgencies.ToDictionary(x => x.Code, x => x.Name);

            // Requests registration records for the distinct agent TINs on this page only, asking
            // the repository for its first page of up to 50 results.
            var taxOfficeFilter = new TaxPayerArchiveFilter()
            {
                PageNumber = 1,
                PageSize = 50,
                TIN = items.Select(a => a.AgentUtin).Distinct().ToList(),
            };


            var taxOffice = await _taxpayerPayerRegArchiveRepo.GetPagedAsync(taxOfficeFilter);



            // Keeps only records with a revenue office name and keys them by the record's `Id`
            // value, while the projection below looks entries up by `AgentUtin`. An empty result
            // gives an empty map; duplicate ids make `ToDictionary` throw.
            var revenueOffices = !taxOffice.Items.Any() ? new Dictionary<string, MyOffice>() : taxOffice.Items.Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName)).ToDictionary(k => k.Id.Value, v => new MyOffice()
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName?.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName
            });

            // Adds the "~" fallback entry with `Id` "0" and `LgaID` and `LgaName` left at their
            // defaults. `Add` throws if a record id is already "~".
            revenueOffices.Add("~", new MyOffice()
            {
                Id = "0",
                Name = "No Revenue Office Found"
            });

            // For each row the office key is `AgentUtin`, or "~" when that is blank, and a key
            // missing from the map also falls back to "~". For example, `AgentUtin` "A1" with no
            // entry gives `RevenueOfficeId` "0" and "No Revenue Office Found". A blank
            // `AgencyCode` becomes `birCode`, and the name falls back to `headquaterName` when the
            // code is not a headquarters code. `AssessmentBalance` is `TotalAmount` 1000 minus
            // `AmountPaid` 250, giving 750.
            foreach (var a in items.Select(a => new AssessmentDetailDto
                {
                    RevenueOfficeId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin].Id : revenueOffices["~"].Id,
                    RevenueOfficeName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin].Name : revenueOffices["~"].Name,
                    LgaId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin].LgaID : revenueOffices["~"].LgaID,
                    LgaName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(a.AgentUtin) ? "~" : a.AgentUtin].LgaName : revenueOffices["~"].LgaName,
                    AssessmentID = a.Id.Value,
                    AgentUtin = a.AgentUtin,
                    PayerName = a.PayerName,
                    Amount = a.TotalAmount,
                    AgencyName = allAgenciesDictionary.ContainsKey(string.IsNullOrWhiteSpace(a.AgencyCode) ? birCode : a.AgencyCode) ? allAgenciesDictionary[string.IsNullOrWhiteSpace(a.AgencyCode) ? birCode : a.AgencyCode] : headquaterName,
                    AgencyCode = string.IsNullOrWhiteSpace(a.AgencyCode) ? birCode : a.AgencyCode,
                    AmountPaid = a.AmountPaid,
                    AssessmentBalance = a.TotalAmount - a.AmountPaid,
                    AssessmentRefNo = a.AssessmentRefNo,
                    DateCreated = a.DateCreated,
                    RevenueCode = a.RevenueCode,
                    RevenueName = a.RevenueName,
                }))
            {
                // Rows keep the newest-first order of `items`.
                result.Add(a);
            }



            // The page carries the full match count together with the normalized page number and
            // size.
            return new PagedResult<AssessmentDetailDto>(result, totalCount, filter.PageNumber, filter.PageSize);


        }

        /// <summary>
        /// Runs the same normalization and filters against the `AssessmentCache` rows in `_cache`
        /// instead of the archive. The cached rows already hold office, LGA and agency fields, so
        /// no lookup is needed. `filter.PaymentStatus` plays no part here.
        /// </summary>
        public async Task<PagedResult<AssessmentDetailDto>> CacheGetPagedAsync(AssessmentFilter filter)
        {
            filter.EmailAddress = string.IsNullOrWhiteSpace(filter.EmailAddress) ? filter.Email : filter.EmailAddress;
            filter.PhoneNumber = string.IsNullOrWhiteSpace(filter.PhoneNumber) ? filter.Phone : filter.PhoneNumber;
            filter.PayerTIN = string.IsNullOrWhiteSpace(filter.PayerTIN) ? filter.PayerUtin : filter.PayerTIN;
            filter.PayerTIN = string.IsNullOrWhiteSpace(filter.PayerTIN) ? filter.TIN : filter.PayerTIN;
            filter.BIRCode = string.IsNullOrWhiteSpace(filter.BIRCode) ? filter.AgencyCode : filter.BIRCode;
            filter.ReferenceNumber = string.IsNullOrWhiteSpace(filter.ReferenceNumber) ? filter.AssessmentRefNo : filter.ReferenceNumber;
            filter.ReferenceNumber = string.IsNullOrWhiteSpace(filter.ReferenceNumber) ? filter.SearchReferenceNo : filter.ReferenceNumber;
            filter.PayerType = string.IsNullOrWhiteSpace(filter.PayerType) ? filter.TaxPayerType : filter.PayerType;
            filter.PageNumber = filter.PageNumber == 0 ? filter.Page : filter.PageNumber;

            // Results depend on what `PopulateEmptyCacheTable` or other writers have stored; an
            // empty cache yields a zero count and an empty page.
            var query = _cache.Set<AssessmentCache>().AsQueryable();


            if (filter.StartDate.HasValue)
                query = query.Where(a => a.DateCreated >= filter.StartDate.Value);

            if (filter.EndDate.HasValue)
                query = query.Where(a => a.DateCreated <= filter.EndDate.Value);

            if (!string.IsNullOrWhiteSpace(filter.ReferenceNumber))
                query = query.Where(a => a.AssessmentRefNo.Contains(filter.ReferenceNumber));

            if (!string.IsNullOrWhiteSpace(filter.BIRCode))
                query = query.Where(a => a.AgencyCode.Trim() == filter.BIRCode);

            if (!string.IsNullOrWhiteSpace(filter.PayerName))
                query = query.Where(a => a.PayerName.Trim().Contains(filter.PayerName));

            if (!string.IsNullOrWhiteSpace(filter.PayerType))
                query = query.Where(a => a.UserType.Trim() == filter.PayerType);

            if (!string.IsNullOrWhiteSpace(filter.ProductPackageName))
                query = query.Where(a => a.ProductPackageName.Trim() == filter.ProductPackageName);

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
                query = query.Where(a => a.RevenueName.Trim() == filter.RevenueName);

            if (!string.IsNullOrWhiteSpace(filter.RevenueCode))
                query = query.Where(a => a.RevenueCode.Trim() == filter.RevenueCode);

            if (!string.IsNullOrWhiteSpace(filter.PayerTIN))
                query = query.Where(a => a.PayerTIN.Trim() == filter.PayerTIN);

            if (!string.IsNullOrWhiteSpace(filter.PayerTIN))
                query = query.Where(a => a.PayerTIN.Trim() == filter.PayerTIN);

            if (!string.IsNullOrWhiteSpace(filter.PayerPhone))
                query = query.Where(a => a.PayerPhone.Trim() == filter.PayerPhone);

            if (!string.IsNullOrWhiteSpace(filter.PayerEmail))
                query = query.Where(a => a.PayerEmail.Trim().Trim() == filter.PayerEmail);

            if (!string.IsNullOrWhiteSpace(filter.PayerNIN))
                query = query.Where(a => a.PayerNIN.Trim() == filter.PayerNIN);

            if (!string.IsNullOrWhiteSpace(filter.AgentUtin))
                query = query.Where(a => a.AgentUtin.Trim() == filter.AgentUtin);

            if (!string.IsNullOrWhiteSpace(filter.AgentName))
                query = query.Where(a => a.AgentName.Trim() == filter.AgentName);



            // Counting and paging work as in `GetCachedPagedAsync`: the count covers all filtered
            // rows and the page is sliced newest first.
            var totalCount = query.Count();
            var items = query
                .OrderByDescending(x => x.DateCreated)
                .Skip((filter.PageNumber - 1) * filter.PageSize)
                .Take(filter.PageSize)
                .ToList();



            // A straight field copy; `AssessmentBalance` is taken as stored rather than recomputed
            // from `Amount` and `AmountPaid`.
            var result = items.Select(e => new AssessmentDetailDto
            {
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                LgaId = e.LgaId,
                LgaName = e.LgaName,
                AgentUtin = e.AgentUtin,
                PayerName = e.PayerName,
                Amount = e.Amount,
                AgencyName = e.AgencyName,
                AgencyCode = e.AgencyCode,
                AmountPaid = e.AmountPaid,
                AssessmentBalance = e.AssessmentBalance,
                AssessmentRefNo = e.AssessmentRefNo,
                DateCreated = e.DateCreated,
                RevenueCode = e.RevenueCode,
                RevenueName = e.RevenueName,
                AssessmentID = e.Id.Value
            }).ToList();

            return new PagedResult<AssessmentDetailDto>(result, totalCount, filter.PageNumber, filter.PageSize);


        }

        /// <summary>
        /// Filters and pages the due-assessments table, then returns the archive rows whose
        /// reference numbers appear on that page, mapped through `_mapper`.
        /// </summary>
        public async Task<PagedResult<AssessmentDetailDto>> GetPagedAsync(AssessmentFilter filter)
        {
            filter.EmailAddress = string.IsNullOrWhiteSpace(filter.EmailAddress) ? filter.Email : filter.EmailAddress;
            filter.PhoneNumber = string.IsNullOrWhiteSpace(filter.PhoneNumber) ? filter.Phone : filter.PhoneNumber;
            filter.PayerTIN = string.IsNullOrWhiteSpace(filter.PayerTIN) ? filter.PayerUtin : filter.PayerTIN;
            filter.PayerTIN = string.IsNullOrWhiteSpace(filter.PayerTIN) ? filter.TIN : filter.PayerTIN;
            filter.BIRCode = string.IsNullOrWhiteSpace(filter.BIRCode) ? filter.AgencyCode : filter.BIRCode;
            filter.ReferenceNumber = string.IsNullOrWhiteSpace(filter.ReferenceNumber) ? filter.AssessmentRefNo : filter.ReferenceNumber;
            filter.ReferenceNumber = string.IsNullOrWhiteSpace(filter.ReferenceNumber) ? filter.SearchReferenceNo : filter.ReferenceNumber;
            filter.PayerType = string.IsNullOrWhiteSpace(filter.PayerType) ? filter.TaxPayerType : filter.PayerType;
            // `totalCount` below counts due assessments, but the returned items are archive rows.
            filter.PageNumber = filter.PageNumber == 0 ? filter.Page : filter.PageNumber;

            var query = _context.DueAssessments.AsQueryable();


            if (filter.StartDate.HasValue)
                query = query.Where(a => a.DateCreated >= filter.StartDate.Value);

            if (filter.EndDate.HasValue)
                query = query.Where(a => a.DateCreated <= filter.EndDate.Value);

            if (!string.IsNullOrWhiteSpace(filter.ReferenceNumber))
                query = query.Where(a => a.AssessmentRefNo.Contains(filter.ReferenceNumber));

            if (!string.IsNullOrWhiteSpace(filter.BIRCode))
                query = query.Where(a => a.AgencyCode.Trim() == filter.BIRCode);

            if (!string.IsNullOrWhiteSpace(filter.PayerName))
                query = query.Where(a => a.PayerName.Trim().Contains(filter.PayerName));

            if (!string.IsNullOrWhiteSpace(filter.PayerType))
                query = query.Where(a => a.UserType.Trim() == filter.PayerType);

            if (!string.IsNullOrWhiteSpace(filter.ProductPackageName))
                query = query.Where(a => a.ProductPackageName.Trim() == filter.ProductPackageName);

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
                query = query.Where(a => a.RevenueName.Trim() == filter.RevenueName);

            if (!string.IsNullOrWhiteSpace(filter.RevenueCode))
                query = query.Where(a => a.RevenueCode.Trim() == filter.RevenueCode);

            if (!string.IsNullOrWhiteSpace(filter.PayerTIN))
                query = query.Where(a => a.PayerTIN.Trim() == filter.PayerTIN);

            if (!string.IsNullOrWhiteSpace(filter.PayerTIN))
                query = query.Where(a => a.PayerTIN.Trim() == filter.PayerTIN);

            if (!string.IsNullOrWhiteSpace(filter.PayerPhone))
                query = query.Where(a => a.PayerPhone.Trim() == filter.PayerPhone);

            if (!string.IsNullOrWhiteSpace(filter.PayerEmail))
                query = query.Where(a => a.PayerEmail.Trim().Trim() == filter.PayerEmail);

            if (!string.IsNullOrWhiteSpace(filter.PayerNIN))
                query = query.Where(a => a.PayerNIN.Trim() == filter.PayerNIN);

            if (!string.IsNullOrWhiteSpace(filter.AgentUtin))
                query = query.Where(a => a.AgentUtin.Trim() == filter.AgentUtin);

            if (!string.IsNullOrWhiteSpace(filter.AgentName))
                query = query.Where(a => a.AgentName.Trim() == filter.AgentName);



            var totalCount = query.Count();
            var items = query
                .OrderByDescending(x => x.DateCreated)
                .Skip((filter.PageNumber - 1) * filter.PageSize)
                .Take(filter.PageSize)
                .ToList();

            // Collects the page's reference numbers, at most `PageSize` of them, as the key set
            // for the archive lookup.
            var aRefs = items.Select(x => x.AssessmentRefNo).ToList();

            // The `Contains` filter runs before `ToListAsync`, so only archive rows with one of
            // those reference numbers are loaded. The result is ordered as the archive query
            // returns it, not by `DateCreated`. A reference absent from the archive gives no row,
            // and a reference present several times gives several rows.
            var result = (from a in await _context.InflowAssessmentArchives(CacheTablePayStatus.AllStatus).Where(x => aRefs.Contains(x.AssessmentRefNo)).ToListAsync()

                          select _mapper.Map<AssessmentDetailDto>(a)).ToList();

            return new PagedResult<AssessmentDetailDto>(result, totalCount, filter.PageNumber, filter.PageSize);



        }

        /// <summary>
        /// Builds the revenue-office map for up to 50 distinct agent UTINs taken from
        /// `DueAssessments` in no set order. It is keyed by the registration record's id and always
        /// ends with the "~" fallback entry.
        /// </summary>
        public async Task<Dictionary<string, MyOffice>> GetMDA()
        {
            // The TIN list is read synchronously by `ToList` while the filter is built; `Skip(0)`
            // leaves the sequence unchanged.
            var taxOfficeFilter = new TaxPayerArchiveFilter()
            {
                PageNumber = 1,
                PageSize = 50,
                TIN = _context.DueAssessments.Select(a => a.AgentUtin)
                .Distinct()
                .Skip(0)
                .Take(50).ToList(),
            };
            var taxOffice = await _taxpayerPayerRegArchiveRepo.GetPagedAsync(taxOfficeFilter);

            // The building rules match `GetCachedPagedAsync`: records without an office name are
            // dropped, and duplicate ids throw.
            var revenueOffices = !taxOffice.Items.Any() ? new Dictionary<string, MyOffice>() : taxOffice.Items.Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName)).ToDictionary(x => x.Id.Value, v => new MyOffice()
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName?.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName
            });

            // The "~" entry lets callers resolve a blank or unknown agent to `Id` "0" and "No
            // Revenue Office Found".
            revenueOffices.Add("~", new MyOffice()
            {
                Id = "0",
                Name = "No Revenue Office Found"
            });

            return revenueOffices;
        }

        /// <summary>
        /// With no `RevenueOfficeId` in the filter, this returns the full `GetMDA` map, "~" entry
        /// included. Otherwise it runs the same registration lookup and keeps only records for that
        /// revenue office, with no "~" entry.
        /// </summary>
        public async Task<Dictionary<string, MyOffice>> GetFilteredMDA(AssessmentFilter filter, string payStatus)
        {
            if (string.IsNullOrWhiteSpace(filter.RevenueOfficeId))
                return await GetMDA();

            var taxOfficeFilter = new TaxPayerArchiveFilter()
            {
                PageNumber = 1,
                PageSize = 50,
                TIN = _context.DueAssessments.Select(a => a.AgentUtin)
                .Distinct()
                .Skip(0)
                .Take(50).ToList(),
            };
            var taxOffice = await _taxpayerPayerRegArchiveRepo.GetPagedAsync(taxOfficeFilter);

            // When the repository returns no items the method returns null instead of an empty
            // map, so callers must check for null. When items exist but none match the office, the
            // map is empty.
            var revenueOffices = !taxOffice.Items.Any() ? null : (from a in taxOffice.Items
                                                                  where !string.IsNullOrEmpty(a.RevenueOfficeName) && a.RevenueOfficeId == filter.RevenueOfficeId
                                                                  select a).ToDictionary(x => x.Id.Value, v => new MyOffice()
                                                                  {
                                                                      Id = v.RevenueOfficeId,
                                                                      Name = v.RevenueOfficeName?.Trim(),
                                                                      LgaID = v.LgaId,
                                                                      LgaName = v.LgaName
                                                                  });


            return revenueOffices;
        }

        /// <summary>
        /// The body matches `GetFilteredMDA`: it reads `DueAssessments` and the registration
        /// repository, not `_cache`. The return is null when the repository finds nothing, and the
        /// full `GetMDA` map when no office id is given.
        /// </summary>
        public async Task<Dictionary<string, MyOffice>> CacheGetFilteredMDA(AssessmentFilter filter, string payStatus)
        {
            if (string.IsNullOrWhiteSpace(filter.RevenueOfficeId))
                return await GetMDA();

            var taxOfficeFilter = new TaxPayerArchiveFilter()
            {
                PageNumber = 1,
                PageSize = 50,
                TIN = _context.DueAssessments.Select(a => a.AgentUtin)
                .Distinct()
                .Skip(0)
                .Take(50).ToList(),
            };
            var taxOffice = await _taxpayerPayerRegArchiveRepo.GetPagedAsync(taxOfficeFilter);

            var revenueOffices = !taxOffice.Items.Any() ? null : (from a in taxOffice.Items
                                                                  where !string.IsNullOrEmpty(a.RevenueOfficeName) && a.RevenueOfficeId == filter.RevenueOfficeId
                                                                  select a).ToDictionary(x => x.Id.Value, v => new MyOffice()
                                                                  {
                                                                      Id = v.RevenueOfficeId,
                                                                      Name = v.RevenueOfficeName?.Trim(),
                                                                      LgaID = v.LgaId,
                                                                      LgaName = v.LgaName
                                                                  });


            return revenueOffices;
        }

        /// <summary>
        /// Runs only when the cache set has no rows. It then copies every archive row of all pay
        /// statuses into the cache in four batches ordered by id, covering offsets 0 to 150000,
        /// 150000 to 250000, 250000 to 350000, and 350000 to the end. Each batch is saved before
        /// the next is read.
        /// </summary>
        private async Task PopulateEmptyCacheTable()
        {
            // `AnyAsync` is the guard: if even one cached row exists, nothing is loaded, so a
            // partly filled cache is never topped up here.
            if (!await _cache.Set<AssessmentCache>().AnyAsync())
            {
                var revenueOffices = await GetMDA();
                var birCode = await _staffRepository.GetSetting(UserSettings.BirCode);
                var headquaterName = await _staffRepository.GetSetting(UserSettings.HeadQuaterName);

                // `indexReset` holds the end offset of the current batch.
                var indexReset = 150000;

                // The first batch reads the first 150000 archive rows of all pay statuses, ordered
                // by id.
                var result = (from a in await _context.InflowAssessmentArchives(CacheTablePayStatus.AllStatus).OrderBy(x => x.Id).Take(indexReset).ToListAsync()

                              select _mapper.Map<AssessmentDetailDto>(a)).ToList();

                // Each archive row goes through `_mapper` to `AssessmentDetailDto` and is then
                // copied into a new `AssessmentCache`. The id is rebuilt as a new `AssessmentID`
                // from the DTO's value.
                foreach (var entity in result.Select(e => new AssessmentCache
                {
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    AgentUtin = e.AgentUtin,
                    PayerName = e.PayerName,
                    Amount = e.Amount,
                    AgencyName = e.AgencyName,
                    AgencyCode = e.AgencyCode,
                    AmountPaid = e.AmountPaid,
                    AssessmentBalance = e.AssessmentBalance,
                    AssessmentRefNo = e.AssessmentRefNo,
                    Id = new AssessmentID(e.AssessmentID.Value),
                    DateCreated = e.DateCreated,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName
                }))
                {
                    // `AssessmentCache` carries its own `State` property; this sets that property,
                    // which is separate from the tracker state set through `_cache.Entry` below.
                    if (entity.State == EntityState.Detached)
                    {
                        entity.State = EntityState.Added;
                    }

                    // `FirstOrDefault` queries the store, so rows marked Added earlier in this
                    // batch are not visible until `SaveChangesAsync` runs. Each row costs one
                    // lookup query, which is 150000 queries for a full first batch.
                    var ee = _cache.Set<AssessmentCache>().FirstOrDefault(e => e.Id == entity.Id);

                    if (ee == null)
                    {
                        // A new row is attached as Added, so `SaveChangesAsync` inserts it.
                        _cache.Entry(entity).State = EntityState.Added;
                        _cache.Entry(entity).Property(x => x.DateCreated).IsModified = true;
                    }
                    else
                    {
                        // An existing id is attached as Modified, so saving updates every column
                        // of that row from the archive copy.
                        _cache.Entry(entity).State = EntityState.Modified;
                    }
                }

                // One save per batch writes all tracked rows of the batch; the context keeps
                // tracking them afterwards, so tracked entities accumulate across the four
                // batches.
                await _cache.SaveChangesAsync();

                // The `Take` below is `indexReset - 150000`, which is 100000 rows.
                indexReset = 250000;

                // The second batch skips 150000 rows and takes rows up to offset 250000.
                result = (from a in await _context.InflowAssessmentArchives(CacheTablePayStatus.AllStatus).OrderBy(x => x.Id).Skip(150000).Take(indexReset - 150000).ToListAsync()

                          select _mapper.Map<AssessmentDetailDto>(a)).ToList();

                // The per-row tracking rules are the same as in the first batch: new ids are
                // inserted and ids already stored are updated.
                foreach (var entity in result.Select(e => new AssessmentCache
                {
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    AgentUtin = e.AgentUtin,
                    PayerName = e.PayerName,
                    Amount = e.Amount,
                    AgencyName = e.AgencyName,
                    AgencyCode = e.AgencyCode,
                    AmountPaid = e.AmountPaid,
                    AssessmentBalance = e.AssessmentBalance,
                    AssessmentRefNo = e.AssessmentRefNo,
                    Id = new AssessmentID(e.AssessmentID.Value),
                    DateCreated = e.DateCreated,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName
                }))
                {
                    if (entity.State == EntityState.Detached)
                    {
                        entity.State = EntityState.Added;
                    }

                    var ee = _cache.Set<AssessmentCache>().FirstOrDefault(e => e.Id == entity.Id);

                    if (ee == null)
                    {
                        _cache.Entry(entity).State = EntityState.Added;
                        _cache.Entry(entity).Property(x => x.DateCreated).IsModified = true;
                    }
                    else
                    {
                        _cache.Entry(entity).State = EntityState.Modified;
                    }
                }

                // Saves the second batch before the third is read.
                await _cache.SaveChangesAsync();

                // `Take(indexReset - 250000)` again gives 100000 rows.
                indexReset = 350000;

                // The third batch skips 250000 rows and takes rows up to offset 350000.
                result = (from a in await _context.InflowAssessmentArchives(CacheTablePayStatus.AllStatus).OrderBy(x => x.Id).Skip(250000).Take(indexReset - 250000).ToListAsync()

                          select _mapper.Map<AssessmentDetailDto>(a)).ToList();

                // The insert-or-update rules are the same as in the earlier batches.
                foreach (var entity in result.Select(e => new AssessmentCache
                {
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    AgentUtin = e.AgentUtin,
                    PayerName = e.PayerName,
                    Amount = e.Amount,
                    AgencyName = e.AgencyName,
                    AgencyCode = e.AgencyCode,
                    AmountPaid = e.AmountPaid,
                    AssessmentBalance = e.AssessmentBalance,
                    AssessmentRefNo = e.AssessmentRefNo,
                    Id = new AssessmentID(e.AssessmentID.Value),
                    DateCreated = e.DateCreated,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName
                }))
                {
                    if (entity.State == EntityState.Detached)
                    {
                        entity.State = EntityState.Added;
                    }

                    var ee = _cache.Set<AssessmentCache>().FirstOrDefault(e => e.Id == entity.Id);

                    if (ee == null)
                    {
                        _cache.Entry(entity).State = EntityState.Added;
                        _cache.Entry(entity).Property(x => x.DateCreated).IsModified = true;
                    }
                    else
                    {
                        _cache.Entry(entity).State = EntityState.Modified;
                    }
                }

                // Saves the third batch before the remaining rows are read.
                await _cache.SaveChangesAsync();


                // The query below has no `Take`, so this batch reads every row past offset 350000,
                // however many there are.
                indexReset = 500000;

                // The fourth batch skips 350000 rows and takes every remaining archive row.
                result = (from a in await _context.InflowAssessmentArchives(CacheTablePayStatus.AllStatus).OrderBy(x => x.Id).Skip(350000).ToListAsync()

                          select _mapper.Map<AssessmentDetailDto>(a)).ToList();

                // The insert-or-update rules are the same as in the earlier batches.
                foreach (var entity in result.Select(e => new AssessmentCache
                {
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    AgentUtin = e.AgentUtin,
                    PayerName = e.PayerName,
                    Amount = e.Amount,
                    AgencyName = e.AgencyName,
                    AgencyCode = e.AgencyCode,
                    AmountPaid = e.AmountPaid,
                    AssessmentBalance = e.AssessmentBalance,
                    AssessmentRefNo = e.AssessmentRefNo,
                    Id = new AssessmentID(e.AssessmentID.Value),
                    DateCreated = e.DateCreated,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName
                }))
                {
                    if (entity.State == EntityState.Detached)
                    {
                        entity.State = EntityState.Added;
                    }

                    var ee = _cache.Set<AssessmentCache>().FirstOrDefault(e => e.Id == entity.Id);

                    if (ee == null)
                    {
                        _cache.Entry(entity).State = EntityState.Added;
                        _cache.Entry(entity).Property(x => x.DateCreated).IsModified = true;
                    }
                    else
                    {
                        _cache.Entry(entity).State = EntityState.Modified;
                    }
                }

                // After this final save the cache is non-empty, so later calls find rows at the
                // `AnyAsync` guard and return at once.
                await _cache.SaveChangesAsync();

            }
        }
    }
}
