/*
 * Reads and maintains the archive of payer registrations in the application context, with
 * individuals typed "Ind" and organisations typed "org", and pulls newer registrations from the
 * registration-provider context. The filtered reads build an EF Core query scoped to the
 * configured merchant code and narrow it by each filter field that is set. Most then hand the
 * query to the cache service under a key made from those same values, so the IQueryable they
 * return wraps an in-memory list. Three reads append a placeholder row with UTIN "~", which GetAll
 * removes again. The two GetRelevant reads over the provider use the newest archived creation date
 * for each payer type as a watermark. The write methods only stage changes on the context, and
 * nothing here saves; DeleteAllAsync is the exception and deletes at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Contexts;
using Microsoft.Extensions.Options;
using MIS.Infrastructure.Helpers;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.IndividualContact;
using MIS.Domain.PayerRegistration.LGA;
using MIS.Domain.PayerRegistration.OrganizationalContact;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.TaxAgent;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.Telephone;

namespace MIS.Infrastructure.Repositories
{
    /// <summary>
    /// Repository over the archive DbSet keyed by UTIN. The base Repository supplies DbContext, and
    /// the registration-provider context is used only by GetRelevantTaxPayersAsync and
    /// GetRelevantTaxAgentsAsync.
    /// </summary>
    internal class TaxpayerPayerRegArchiveRepository : Repository<TaxpayerPayerRegArchive, UTIN>, ITaxpayerPayerRegArchiveRepository
    {
        private readonly DbSet<TaxpayerPayerRegArchive> _dbSet;
        public readonly IOptions<AppSettings> _appSettings;
        private int headquarterRevenuneOfficeId;
        private readonly ICacheService _cacheService;
        private string headquaterName = "Headquarter";

        private readonly RegistrationProviderDbContext _registrationProvider;

        public TaxpayerPayerRegArchiveRepository(ApplicationDbContext dbContext, IOptions<AppSettings> appSettings, ICacheService cacheService, RegistrationProviderDbContext registrationProvider) : base(dbContext)
        {
            _registrationProvider = registrationProvider;
            _dbSet = DbContext.Set<TaxpayerPayerRegArchive>();
            _appSettings = appSettings;
            _cacheService = cacheService;
            // A HeadquaterId setting that is missing or not an integer leaves 0 here, which is
            // also the office id that the cached reads give their "Undefined Office" placeholder.
            headquarterRevenuneOfficeId = Int32.TryParse(_appSettings.Value.HeadquaterId, out int j) ? j : 0;
            // The setting replaces the "Headquarter" initializer whatever its value, so the
            // initializer never reaches a caller.
            headquaterName = _appSettings.Value.HeadquaterName;
        }

        /// <summary>
        /// Projects the merchant's archive rows to TaxPayerArchiveResult, applies each filter field
        /// that is set, and returns the list produced through the cache service. GetAll calls this
        /// with otherPropsNeeded true and then drops the placeholder row.
        /// </summary>
        public async Task<IQueryable<TaxPayerArchiveResult>> GetFilteredTaxPayerArchivesAsync(TaxPayerArchiveFilter filter, bool otherPropsNeeded = false)
        {
            var merchantCode = _appSettings.Value.MerchantCode;
            var resultQuery = _dbSet
                .Where(x => x.MerchantCode == merchantCode)
                .Select(x => new TaxPayerArchiveResult
                {
                    Id = x.Id,
                    RevenueOfficeId = x.RevenueOfficeId,
                    RevenueOfficeName = x.RevenueOfficeName,
                    TaxPayerType = x.PayerType,
                    DateCreated = x.DateCreated,
                });

            // fields records each applied filter value in a fixed order, and the cache key is
            // built from it. Two filters with the same values therefore map to the same key.
            string fields = "";
            if (filter.StartDate != null)
            {
                fields += $"_{filter.StartDate}";
                resultQuery = resultQuery.Where(t => t.DateCreated >= filter.StartDate);
            }
            if (filter.EndDate != null)
            {
                fields += $"_{filter.EndDate}";
                resultQuery = resultQuery.Where(t => t.DateCreated <= filter.EndDate);
            }
            // RevenueOfficeId is not filtered on its own. It is appended as text to
            // AgencyLocations and handled by the location step below. This changes the caller's
            // filter object, so its AgencyLocations includes the id afterwards.
            if (filter.RevenueOfficeId != null)
            {
                fields += $"_{filter.RevenueOfficeId}";
                filter.AgencyLocations ??= new List<string>().ToArray();
                filter.AgencyLocations = filter.AgencyLocations.Append(filter.RevenueOfficeId.Value.ToString()).ToArray();
            }
            if (filter.AgencyLocations is not null && filter.AgencyLocations.Length > 0)
            {
                fields += $"_{String.Join("-", filter.AgencyLocations)}";
                // Office ids are compared as text against the location list, so a location must
                // match the id's ToString form, such as "12" and not "012". Rows with no office
                // never match.
                resultQuery = resultQuery.Where(t => t.RevenueOfficeId.HasValue && filter.AgencyLocations.Contains(t.RevenueOfficeId.Value.ToString()));
            }
            if (filter.Year != null)
            {
                fields += $"_{filter.Year}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year == filter.Year);
            }
            // ToYear and LessThanOrEqualYear both set an inclusive upper bound on the year, and
            // both write the "_Les" key prefix. FromYear sets the inclusive lower bound. For
            // example, FromYear 2020 with ToYear 2022 keeps rows from 2020, 2021 and 2022.
            if (filter.ToYear != null)
            {
                fields += $"_Les{filter.ToYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year <= filter.ToYear);
            }
            if (filter.FromYear != null)
            {
                fields += $"_Frm{filter.FromYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year >= filter.FromYear);
            }
            if (filter.LessThanOrEqualYear != null)
            {
                fields += $"_Les{filter.LessThanOrEqualYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year <= filter.LessThanOrEqualYear);
            }
            // AgentUtins keeps rows whose id value is in the list. AgentUtin below keeps only the
            // row equal to that single UTIN. When both are set, both conditions apply.
            if(filter.AgentUtins is not null && filter.AgentUtins.Count > 0)
            {
                fields += $"_{String.Join("-", filter.AgentUtins)}";
                resultQuery = resultQuery.Where(t => t.Id != null && filter.AgentUtins.Contains(t.Id.Value));
            }
            if (!String.IsNullOrWhiteSpace(filter.AgentUtin))
            {
                fields += $"_{filter.AgentUtin}";
                resultQuery = resultQuery.Where(t => t.Id == new UTIN(filter.AgentUtin));
            }
            // Unless otherPropsNeeded is true, a filter with no locations (after RevenueOfficeId
            // is folded in) and no AgentUtin is narrowed to the "~" id. The list then holds only
            // rows stored under that id, plus the appended placeholder.
            if (!otherPropsNeeded)
            {
                if (filter.AgencyLocations is null || filter.AgencyLocations.Length == 0)
                {
                    if (String.IsNullOrWhiteSpace(filter.AgentUtin))
                    {
                        resultQuery = resultQuery.Where(x => x.Id == new UTIN("~"));
                    }
                }
            }
            // Example: with only RevenueOfficeId 5 set and otherPropsNeeded false, fields becomes
            // "_5" and then "_5_5", because the id is also added as a location. The key is then
            // "_TaxPayers_ False_ _5_5".
            var key = $"_TaxPayers_ {otherPropsNeeded}_ {fields}";
            // The query runs inside the factory handed to the cache service, so the database is
            // queried only when the service invokes that factory. The filter values the lambdas
            // captured are read at that point.
            var results = await _cacheService.GetAsync(key, async key =>
            {
                var g = await resultQuery.ToListAsync();
                // The placeholder is appended after the query, so it is present even when no row
                // matched. It is not a database row.
                g.Add(new TaxPayerArchiveResult { 
                    Id = new UTIN("~"),
                    RevenueOfficeId = 0,
                    RevenueOfficeName = "Undefined Office",
                    TaxPayerType = "uncategorized",
                    DateCreated = new DateTime()
                });
                return g;
            });

            // AsQueryable wraps the in-memory list, so any Where or Select that a caller adds runs
            // in process and not in SQL.
            return results.AsQueryable();
        }

        /// <summary>
        /// Passing true skips the "~" restriction, so an empty filter returns every row for the
        /// merchant. The "~" rows, including the placeholder, are then removed.
        /// </summary>
        public async Task<List<TaxPayerArchiveResult>> GetAll(TaxPayerArchiveFilter filter)
            => (await GetFilteredTaxPayerArchivesAsync(filter, true)).Where(x => x.Id != new UTIN("~")).ToList();

        /// <summary>
        /// Applies the same filter steps as GetFilteredTaxPayerArchivesAsync but returns whole
        /// entities. It adds no placeholder row and has no otherPropsNeeded restriction, so an
        /// empty filter yields every row for the merchant.
        /// </summary>
        public async Task<IQueryable<TaxpayerPayerRegArchive>> GetFilteredTaxPayerArchivesFullAsync(TaxPayerArchiveFilter filter)
        {
            var merchantCode = _appSettings.Value.MerchantCode;
            var resultQuery = _dbSet.Where(x => x.MerchantCode == merchantCode);

            string fields = "";
            if (filter.StartDate != null)
            {
                fields += $"_{filter.StartDate}";
                resultQuery = resultQuery.Where(t => t.DateCreated >= filter.StartDate);
            }
            if (filter.EndDate != null)
            {
                fields += $"_{filter.EndDate}";
                resultQuery = resultQuery.Where(t => t.DateCreated <= filter.EndDate);
            }
            // As in the projected read, the office id is appended to the caller's AgencyLocations
            // array and filtered as a location.
            if (filter.RevenueOfficeId != null)
            {
                fields += $"_{filter.RevenueOfficeId}";
                filter.AgencyLocations ??= new List<string>().ToArray();
                filter.AgencyLocations = filter.AgencyLocations.Append(filter.RevenueOfficeId.Value.ToString()).ToArray();
            }
            if (filter.AgencyLocations is not null && filter.AgencyLocations.Length > 0)
            {
                fields += $"_{String.Join("-", filter.AgencyLocations)}";
                resultQuery = resultQuery.Where(t => t.RevenueOfficeId.HasValue && filter.AgencyLocations.Contains(t.RevenueOfficeId.Value.ToString()));
            }
            if (filter.Year != null)
            {
                fields += $"_{filter.Year}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year == filter.Year);
            }
            if (filter.ToYear != null)
            {
                fields += $"_Les{filter.ToYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year <= filter.ToYear);
            }
            if (filter.FromYear != null)
            {
                fields += $"_Frm{filter.FromYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year >= filter.FromYear);
            }
            if (filter.LessThanOrEqualYear != null)
            {
                fields += $"_Les{filter.LessThanOrEqualYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year <= filter.LessThanOrEqualYear);
            }
            if (filter.AgentUtins is not null && filter.AgentUtins.Count > 0)
            {
                fields += $"_{String.Join("-", filter.AgentUtins)}";
                resultQuery = resultQuery.Where(t => t.Id != null && filter.AgentUtins.Contains(t.Id.Value));
            }
            if (!String.IsNullOrWhiteSpace(filter.AgentUtin))
            {
                fields += $"_{filter.AgentUtin}";
                resultQuery = resultQuery.Where(t => t.Id == new UTIN(filter.AgentUtin));
            }

            // This key has no projection flag: it is "_TaxPayers_" followed by the field values.
            // For example, locations "3" and "7" give "_TaxPayers__3-7".
            var key = $"_TaxPayers_{fields}";
            var results = await _cacheService.GetAsync(key, async key =>
            {
                return await resultQuery.ToListAsync();
            });

            return results.AsQueryable();
        }

        /// <summary>
        /// Loads the merchant's rows with their LGA fields after the year, location and AgentUtin
        /// filters. It then keeps only rows whose id is in filter.AgentUtins and always appends a
        /// headquarter placeholder. Nothing here goes through the cache service. With an empty
        /// AgentUtins list, the result holds only the placeholder.
        /// </summary>
        public async Task<List<TaxPayerArchiveResult>> GetRelevantTaxPayersArchivesAsync(TaxPayerArchiveFilter filter)
        {
            var merchantCode = _appSettings.Value.MerchantCode;
            // LgaId is turned into text here, matching the "0" text that the placeholder below
            // uses.
            var resultQuery = _dbSet.Where(x => x.MerchantCode == merchantCode).Select(x => new TaxPayerArchiveResult
            {
                Id = x.Id,
                RevenueOfficeId = x.RevenueOfficeId,
                RevenueOfficeName = x.RevenueOfficeName,
                TaxPayerType = x.PayerType,
                LgaId = x.LgaId.Value.ToString(),
                LgaName = x.LgaName,
                DateCreated = x.DateCreated,
            });
            string filterText = "";
            if (filter.RevenueOfficeId != null)
            {
                filterText = $"_{filter.RevenueOfficeId}";
                filter.AgencyLocations ??= new List<string>().ToArray();
                filter.AgencyLocations = filter.AgencyLocations.Append(filter.RevenueOfficeId.Value.ToString()).ToArray();
            }
            if (filter.Year != null)
            {
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year == filter.Year);
            }
            if (filter.ToYear != null)
            {
                filterText += $"_Les{filter.ToYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year <= filter.ToYear);
            }
            if (filter.FromYear != null)
            {
                filterText += $"_Les{filter.FromYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year >= filter.FromYear);
            }
            if (filter.LessThanOrEqualYear != null)
            {
                filterText += $"_Les{filter.LessThanOrEqualYear}";
                resultQuery = resultQuery.Where(t => t.DateCreated.HasValue && t.DateCreated.Value.Year <= filter.LessThanOrEqualYear);
            }
            if (filter.AgencyLocations is not null && filter.AgencyLocations.Length > 0)
            {
                resultQuery = resultQuery.Where(t => t.RevenueOfficeId.HasValue && filter.AgencyLocations.Contains(t.RevenueOfficeId.Value.ToString()));
            }
            if (!String.IsNullOrWhiteSpace(filter.AgentUtin))
            {
                resultQuery = resultQuery.Where(t => t.Id == new UTIN(filter.AgentUtin));
            }
            // The whole filtered set is loaded before the AgentUtins match, so that match and the
            // batching below run in memory.
            var results = await resultQuery.ToListAsync();
            var key = $"_TaxPayers_{filterText}_{filter.AgentUtins.Count}";

            // AgentUtins is split by position into groups of batchSize, using index / 1000. For
            // example, 2,500 UTINs form groups 0, 1 and 2 holding 1,000, 1,000 and 500. Each group
            // is matched against the loaded rows, and the hits are appended in group order.
            int batchSize = 1000;
            List<TaxPayerArchiveResult> allResults = new List<TaxPayerArchiveResult>();
            // AgentUtins is read with no null check, here and in the key above. Callers must pass
            // a list, even an empty one; when it is empty, allResults stays empty.
            if (filter.AgentUtins.Count > 0)
            {
                var batches = filter.AgentUtins
                .Select((utin, index) => new { utin, index })
                .GroupBy(x => x.index / batchSize, x => x.utin);
                foreach (var batch in batches)
                {
                    var batchResults = results
                        .Where(x =>batch.Contains(x.Id.Value.ToString()))
                        .Select( x => new TaxPayerArchiveResult
                        {
                            Id = x.Id,
                            RevenueOfficeId = x.RevenueOfficeId,
                            RevenueOfficeName = x.RevenueOfficeName,
                            TaxPayerType = x.TaxPayerType,
                            LgaName = x.LgaName,
                            LgaId = x.LgaId,
                            DateCreated = x.DateCreated,
                        })
                        .ToList();
                    allResults.AddRange(batchResults);
                }

            }
            // The matched rows replace the loaded list, so rows whose id is in no group are
            // dropped.
            results = allResults;
            // This placeholder carries the headquarter office id and name from settings, not
            // office 0 and "Undefined Office" as in the cached reads.
            results.Add(new TaxPayerArchiveResult
            {
                Id = new UTIN("~"),
                RevenueOfficeId = headquarterRevenuneOfficeId,
                RevenueOfficeName = headquaterName,
                TaxPayerType = "Unknown",
                LgaName = "Unknown LGA",
                LgaId = "0",
                DateCreated = new DateTime()
            });
            return results;
        }

        /// <summary>
        /// Loads every archive row for the merchant, with no filter, under the fixed key
        /// "_TaxPayers_". It appends the same "Undefined Office" placeholder as
        /// GetFilteredTaxPayerArchivesAsync.
        /// </summary>
        private async Task<IQueryable<TaxPayerArchiveResult>> GetFilteredTaxPayersAsync()
        {
            var merchantCode = _appSettings.Value.MerchantCode;
            string cacheKey = "_TaxPayers_";
            var results = await _cacheService.GetAsync(cacheKey, async key =>
            {
                var g = await _dbSet
                    .Where(x => x.MerchantCode == merchantCode)
                    .Select(x => new TaxPayerArchiveResult
                    {
                        Id = x.Id,
                        RevenueOfficeId = x.RevenueOfficeId,
                        RevenueOfficeName = x.RevenueOfficeName,
                        TaxPayerType = x.PayerType,
                        DateCreated = x.DateCreated,
                    })
                    .ToListAsync();
                g.Add(new TaxPayerArchiveResult
                {
                    Id = new UTIN("~"),
                    RevenueOfficeId = 0,
                    RevenueOfficeName = "Undefined Office",
                    TaxPayerType = "uncategorized",
                    DateCreated = new DateTime()
                });
                return g;
            });

            return results.AsQueryable();
        }

        /// <summary>
        /// Individual taxpayers of the registration provider created after the newest archived "Ind"
        /// row, with their contact address, LGA and revenue office; every one when none is archived.
        /// </summary>
        public async Task<List<TaxpayerPayerRegDTO>> GetRelevantTaxPayersAsync()
        {
            // MaxAsync over the nullable DateCreated gives null when no "Ind" row is archived, and
            // the final filter then keeps every taxpayer. Otherwise only registrations strictly
            // newer than this date are returned, so one created at exactly that instant is left
            // out.
            var lastDate = await _dbSet.Where(ac => ac.DateCreated != null && ac.PayerType == "Ind").MaxAsync(ac => ac.DateCreated);
            // Each GroupJoin and SelectMany with DefaultIfEmpty pair is a left join, so a taxpayer
            // with no contact, address, phone, LGA or office is still returned with those fields
            // unset. Contacts match on TaxPayerReferenceNumber, addresses on the contact's id, and
            // phones on the taxpayer's id. A taxpayer with several contacts or phones yields one
            // DTO for each combination.
            var taxpayers = await _registrationProvider.Set<Taxpayer>()
                .GroupJoin(_registrationProvider.Set<IndividualContact>(), taxpayer => taxpayer.Id, contact => contact.TaxPayerReferenceNumber, (taxpayer, contacts) => new { taxpayer, contacts })
                .SelectMany(x => x.contacts.DefaultIfEmpty(), (x, contact) => new { x.taxpayer, contact })
                .GroupJoin(_registrationProvider.Set<Address>(), x => x.contact.Id, addr => addr.Id, (x, addresses) => new { x.taxpayer, addresses })
                .SelectMany(x => x.addresses.DefaultIfEmpty(), (x, addr) => new { x.taxpayer, addr })
                .GroupJoin(_registrationProvider.Set<Telephone>(), x => x.taxpayer.Id, tel => tel.Id, (x, telephones) => new { x.taxpayer, x.addr, telephones })
                .SelectMany(x => x.telephones.DefaultIfEmpty(), (x, tel) => new { x.taxpayer, x.addr, tel })
                .GroupJoin(_registrationProvider.Set<LGA>(), x => x.addr.LgaId, lga => lga.Id, (x, lgas) => new { x.taxpayer, x.addr, x.tel, lgas })
                .SelectMany(x => x.lgas.DefaultIfEmpty(), (x, localGov) => new { x.taxpayer, x.addr, x.tel, localGov })
                .GroupJoin(_registrationProvider.Set<RevenueOffice>(), x => x.addr.RevenueOfficeId, office => office.Id, (x, offices) => new { x.taxpayer, x.addr, x.tel, x.localGov, offices })
                .SelectMany(x => x.offices.DefaultIfEmpty(), (x, revOffice) => new TaxpayerPayerRegDTO
                {
                    PayerName = x.taxpayer.CourtesyTitle.Value + " " + x.taxpayer.Surname.Value + " " + x.taxpayer.FirstName.Value + " " + x.taxpayer.OtherName.Value,
                    UTIN = x.taxpayer.PayerUtin,
                    Address = x.addr.Address1.Value + " " + x.addr.Address2.Value,
                    Email = x.taxpayer.Email.Value,
                    TelephoneNumber = x.tel.PhoneNo1.Value,
                    MerchantCode = x.taxpayer.MerchantCode.Value,
                    LgaId = (int?)x.addr.LgaId.Value,
                    LgaName = x.localGov.LgaName.Value,
                    PayerType = "Ind",
                    StaffNumber = x.taxpayer.StaffNumber.Value,
                    RegTypeCode = x.taxpayer.RegTypeCode.Value,
                    RevenueOfficeId = (int?)x.addr.RevenueOfficeId.Value,
                    RevenueOfficeName = revOffice.RevenueOfficeName,
                    DateCreated = x.taxpayer.DateCreated,
                    TaxAgentReferenceNumber = x.taxpayer.TaxAgentReferenceNumber.Value,
                    JTBTin = x.taxpayer.JTBTin.Value,
                    IsActive = x.taxpayer.IsActive ?? false
                }).ToListAsync();
            // The creation dates are compared once loaded: the provider's value objects don't translate to SQL.
            return taxpayers.Where(t => lastDate == null || t.DateCreated > lastDate).ToList();
        }

        /// <summary>
        /// Tax agents of the registration provider created after the newest archived "org" row, with
        /// their organisation address, LGA and revenue office; every one when none is archived.
        /// </summary>
        public async Task<List<TaxpayerPayerRegDTO>> GetRelevantTaxAgentsAsync()
        {
            // Uses the same kind of watermark as for individuals, taken from the newest archived
            // "org" row.
            var lastDate = await _dbSet.Where(ac => ac.DateCreated != null && ac.PayerType == "org").MaxAsync(ac => ac.DateCreated);
            // Uses the same left joins as for individuals but without the telephone table. The
            // phone comes from the agent's MobileLine, and the reference number is the agent's own
            // id. An agent with several organisational contacts yields one DTO per contact.
            var taxAgents = await _registrationProvider.Set<TaxAgent>()
                .GroupJoin(_registrationProvider.Set<OrganizationalContact>(), taxAgent => taxAgent.Id, contact => contact.TaxAgentReferenceNumber, (taxAgent, contacts) => new { taxAgent, contacts })
                .SelectMany(x => x.contacts.DefaultIfEmpty(), (x, contact) => new { x.taxAgent, contact })
                .GroupJoin(_registrationProvider.Set<Address>(), x => x.contact.Id, addr => addr.Id, (x, addresses) => new { x.taxAgent, addresses })
                .SelectMany(x => x.addresses.DefaultIfEmpty(), (x, addr) => new { x.taxAgent, addr })
                .GroupJoin(_registrationProvider.Set<LGA>(), x => x.addr.LgaId, lga => lga.Id, (x, lgas) => new { x.taxAgent, x.addr, lgas })
                .SelectMany(x => x.lgas.DefaultIfEmpty(), (x, localGov) => new { x.taxAgent, x.addr, localGov })
                .GroupJoin(_registrationProvider.Set<RevenueOffice>(), x => x.addr.RevenueOfficeId, office => office.Id, (x, offices) => new { x.taxAgent, x.addr, x.localGov, offices })
                .SelectMany(x => x.offices.DefaultIfEmpty(), (x, revOffice) => new TaxpayerPayerRegDTO
                {
                    PayerName = x.taxAgent.OrganizationName.Value,
                    UTIN = x.taxAgent.TaxAgentTIN,
                    Address = x.addr.Address1.Value + " " + x.addr.Address2.Value,
                    Email = x.taxAgent.Email.Value,
                    TelephoneNumber = x.taxAgent.MobileLine.Value,
                    MerchantCode = x.taxAgent.MerchantCode.Value,
                    LgaId = (int?)x.addr.LgaId.Value,
                    LgaName = x.localGov.LgaName.Value,
                    PayerType = "org",
                    StaffNumber = x.taxAgent.StaffNumber.Value,
                    CACNumber = x.taxAgent.RegistrationNumber.Value,
                    RegTypeCode = x.taxAgent.RegTypeCode.Value,
                    RevenueOfficeId = (int?)x.addr.RevenueOfficeId.Value,
                    RevenueOfficeName = revOffice.RevenueOfficeName,
                    DateCreated = (DateTime?)x.taxAgent.DateCreated.Value,
                    TaxAgentReferenceNumber = x.taxAgent.Id.Value,
                    JTBTin = x.taxAgent.JTBTin.Value,
                    IsActive = (bool?)x.taxAgent.IsActive.Value
                }).ToListAsync();
            // As for individuals, a null watermark keeps every agent, and otherwise only agents
            // created strictly after it are kept.
            return taxAgents.Where(t => lastDate == null || t.DateCreated > lastDate).ToList();
        }

        /// <summary>
        /// Registrations with a creation date from the archive (the store this repository holds),
        /// narrowed to the locations like the other filtered reads.
        /// </summary>
        public async Task<IEnumerable<TaxpayerPayerDetail>> GetAllTaxpayerPayerDetails(string[] agencyLocations, string source)
        {
            // Goes through the cached full read, so a null or empty location array applies no
            // location filter. Only rows with a creation date are kept, and only that date is
            // copied out.
            var archives = await GetFilteredTaxPayerArchivesFullAsync(new TaxPayerArchiveFilter { AgencyLocations = agencyLocations });
            return archives.Where(x => x.DateCreated.HasValue)
                .Select(x => new TaxpayerPayerDetail { DateCreated = x.DateCreated!.Value })
                .ToList();
        }

        /// <summary>
        /// Only marks the entity Added on the context. It is written when the caller saves that
        /// context.
        /// </summary>
        public async Task<TaxpayerPayerRegArchive> AddAsync(TaxpayerPayerRegArchive entity)
        {
            await _dbSet.AddAsync(entity);
            return entity;
        }

        /// <summary>
        /// Counts every row in the table, with no merchant or payer-type filter.
        /// </summary>
        public async Task<int> CountAsync()
        {
            return await _dbSet.CountAsync();
        }

        /// <summary>
        /// FindAsync returns an entity already tracked by the context without querying. Otherwise
        /// it loads the entity by key, and it gives null when none exists.
        /// </summary>
        public async Task<TaxpayerPayerRegArchive> GetByIdAsync(UTIN id)
        {
            return await _dbSet.FindAsync(id);
        }

        /// <summary>
        /// Loads the whole table, across all merchant codes, into memory.
        /// </summary>
        public async Task<IEnumerable<TaxpayerPayerRegArchive>> GetAllAsync()
        {
            return await _dbSet.ToListAsync();
        }

        /// <summary>
        /// Returns the unexecuted DbSet query with no merchant filter. It runs when the caller
        /// enumerates it.
        /// </summary>
        public async Task<IQueryable<TaxpayerPayerRegArchive>> GetAllQAsync()
        {
            return _dbSet.AsQueryable();
        }

        /// <summary>
        /// Find returns the tracked or loaded row. If one is found, SetValues copies the incoming
        /// scalar values onto it, so only changed properties are marked modified. Otherwise the
        /// passed entity is attached and marked Modified, so every property is written on save.
        /// </summary>
        public async Task UpdateAsync(TaxpayerPayerRegArchive entity)
        {
            await Task.Run(() =>
            {
                var existingEntity = _dbSet.Find(entity.Id);
                if (existingEntity != null)
                {
                    DbContext.Entry(existingEntity).CurrentValues.SetValues(entity);
                }
                else
                {
                    _dbSet.Attach(entity);
                    DbContext.Entry(entity).State = EntityState.Modified;
                }
            });
        }

        /// <summary>
        /// An id with no row is ignored. A found row is only marked Deleted until the context is
        /// saved.
        /// </summary>
        public async Task DeleteAsync(UTIN id)
        {
            var entity = await _dbSet.FindAsync(id);
            if (entity != null)
            { _dbSet.Remove(entity); }
        }

        /// <summary>
        /// ExecuteDeleteAsync sends one DELETE for the whole table straight away, bypassing the
        /// change tracker and any save. It does not apply the merchant filter the reads use, and
        /// entities already tracked are not updated.
        /// </summary>
        public async Task DeleteAllAsync()
        {
            await _dbSet.ExecuteDeleteAsync();
        }

        /// <summary>
        /// Marks each entity Added. Nothing is written until the context is saved.
        /// </summary>
        public async Task AddRangeAsync(IEnumerable<TaxpayerPayerRegArchive> entities)
        {
            await _dbSet.AddRangeAsync(entities);
        }

        /// <summary>
        /// RemoveRange marks each entity Deleted and attaches any that are untracked. The rows are
        /// removed on save.
        /// </summary>
        public async Task DeleteRangeAsync(IEnumerable<TaxpayerPayerRegArchive> entities)
        {
            await Task.Run(() => { _dbSet.RemoveRange(entities); });
        }

        /// <summary>
        /// The predicate is translated and run against the whole table, across merchant codes.
        /// </summary>
        public Task<bool> AnyAsync(Expression<Func<TaxpayerPayerRegArchive, bool>> predicate)
        {
            return _dbSet.AnyAsync(predicate);
        }

        /// <summary>
        /// Counts archived rows of type "Ind" across all merchant codes.
        /// </summary>
        public async Task<int> CountAgentPayerAsync()
        {
            return await _dbSet.CountAsync(x=>x.PayerType == "Ind");
        }

        /// <summary>
        /// Counts archived rows of type "org" across all merchant codes, in the same way as the
        /// "Ind" count above.
        /// </summary>
        public async Task<int> CountTaxAgentAsync()
        {
            return await _dbSet.CountAsync(x => x.PayerType == "org");
        }
    }
}
