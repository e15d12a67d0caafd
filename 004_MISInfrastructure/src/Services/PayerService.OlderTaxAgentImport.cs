/*
 * Pulls tax agent records for a given list of TINs into the local payer registration archive,
 * fetching only agents created after the newest archived organisation record. The TINs are handled
 * in batches of 1000. For each batch, tax agents are left-joined to organisational contacts,
 * addresses, LGAs and revenue offices, and each row becomes a flat TaxpayerPayerRegDTO. All
 * batches are gathered into one list, mapped to TaxpayerPayerRegArchive entities and saved in a
 * single AddRangeAsync call. Failures inside the try blocks are logged and not rethrown.
 */
using MediatR;
using MIS.Application.AccountMappings.Queries.GetAccountMapping;
using MIS.Application.Common.DTOs;
using MIS.Application.DTOs;
using MIS.Application.Helpers;
using MIS.Application.ICanopy.Commands;
using MIS.Application.ICanopy.Queries;
using MIS.Application.Interfaces;
using MIS.Application.PayerRegistration;
using MIS.Application.Repositories;
using MIS.Domain.Entities;
using MIS.Domain.L10NLocales;
using MIS.Domain.Localization;
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.LGA;
using MIS.Domain.PayerRegistration.OrganizationalContact;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.TaxAgent;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.Repositories;
using MIS.Domain.Shared;
using MIS.Infrastructure.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using static MIS.Domain.PayerRegistration.Address.Address;
using static MIS.Domain.PayerRegistration.Address.AddressLine;
using static MIS.Domain.PayerRegistration.LGA.LgaName;
using static MIS.Domain.PayerRegistration.OrganizationalContact.Address;
using static MIS.Domain.PayerRegistration.OrganizationalContact.ContactName;
using static MIS.Domain.PayerRegistration.OrganizationalContact.State;
using static MIS.Domain.PayerRegistration.OrganizationalContact.StateCode;
using static MIS.Domain.PayerRegistration.RevenueOffice.RevenueOffice;
using static MIS.Domain.PayerRegistration.TaxAgent.DateCreated;
using static MIS.Domain.PayerRegistration.TaxAgent.IsActive;
using static MIS.Domain.PayerRegistration.TaxAgent.MobileLine;
using static MIS.Domain.PayerRegistration.TaxAgent.OrganizationName;
using static MIS.Domain.PayerRegistration.TaxAgent.RegistrationNumber;
using static MIS.Domain.PayerRegistration.TaxAgent.TaxAgentReferenceNumber;
using static MIS.Domain.PayerRegistration.TaxAgent.TelephoneLine;
using static MIS.Domain.PayerRegistration.TaxAgent.Title;
using static MIS.Domain.PayerRegistration.Taxpayer.CACCode;
using static MIS.Domain.PayerRegistration.Taxpayer.CACNumber;
using static MIS.Domain.PayerRegistration.Taxpayer.Email;
using static MIS.Domain.PayerRegistration.Taxpayer.JTBTin;
using static MIS.Domain.PayerRegistration.Taxpayer.MerchantCode;
using static MIS.Domain.PayerRegistration.Taxpayer.RegNumber;
using static MIS.Domain.PayerRegistration.Taxpayer.RegTypeCode;
using static MIS.Domain.PayerRegistration.Taxpayer.StaffFullName;
using static MIS.Domain.PayerRegistration.Taxpayer.StaffNumber;
using static MIS.Domain.PayerRegistration.Taxpayer.TaxCategoryId;
using static MIS.Domain.PayerRegistration.Taxpayer.TelephoneNumber;
using static MIS.Domain.PayerRegistration.Taxpayer.TINIssueDate;
using static MIS.Domain.PayerRegistration.Taxpayer.TinIssueStatus;
using L10N = MIS.Domain.Localization.L10N;

namespace MIS.Infrastructure.Services
{
    public partial class PayerService : IPayerService
    {


       
        /// <summary>
        /// The archived DateCreated values this method saves become the cutoff for the next call,
        /// so repeated calls fetch only agents added since the last successful save.
        /// </summary>
        public async Task downloadPartnersFromTaxAgents(List<string> taxAgentUtins)
        {
            // Sets the cutoff from the newest archived "org" row by DateCreated. It waits
            // synchronously on the repository task and sits outside the try, so an error here
            // reaches the caller. When the archive has no such row, lastRecord is null and no date
            // filter applies.
            var lastRecord = _taxpayerPayerRegArchiveRepository.GetAllQAsync().Result.Where(ac => ac.DateCreated != null && ac.PayerType == "org").OrderByDescending(ac => ac.DateCreated).FirstOrDefault();
            // Holds the rows from every batch so that one save covers the whole run.
            var payers = new List<TaxpayerPayerRegDTO>();

            try
            {
                // Pairs each TIN with its position and groups by index / 1000. For example, 2500
                // TINs give groups 0, 1 and 2 with 1000, 1000 and 500 TINs. An empty list gives no
                // batches, and an empty sequence still reaches AddRangeAsync.
                foreach (var batch in taxAgentUtins.Select((tin, index) => new { tin, index })
                                          .GroupBy(x => x.index / 1000)  // Creates batches of 1000
                                          .Select(g => g.Select(x => x.tin).ToList()))
                {
                    // Keeps agents whose TIN is in this batch and whose DateCreated is strictly
                    // later than the cutoff, so an agent stamped at exactly the cutoff time is
                    // skipped. Each GroupJoin/SelectMany/DefaultIfEmpty pair is a left join, so an
                    // agent with no contact still produces a row. An agent with two contacts
                    // produces two rows. Contacts match on TaxAgentReferenceNumber equal to the
                    // agent Id, and addresses match on their own Id equal to the contact Id. The
                    // address text joins Address1 and Address2 with a space and treats null parts
                    // as empty: "12 Main St" plus null gives "12 Main St ". ToList runs the query
                    // for this batch only.
                    var downloadResult = _taxAgents.Where(taxAgent => batch.Contains(taxAgent.TaxAgentTIN) && (lastRecord == null || taxAgent.DateCreated!.Value > lastRecord.DateCreated!.Value))
            .GroupJoin(_organizationalContacts,
                taxAgent => taxAgent.Id,
                orgContact => orgContact.TaxAgentReferenceNumber,
                (taxAgent, t1) => new { taxAgent, t1 })
            .SelectMany(x => x.t1.DefaultIfEmpty(),
                (x, organizationContact) => new { x.taxAgent, organizationContact })
            .GroupJoin(_addresses,
                x => x.organizationContact.Id,
                address => address.Id,
                (x, t2) => new { x.taxAgent, x.organizationContact, t2 })
            .SelectMany(x => x.t2.DefaultIfEmpty(),
                (x, addr) => new { x.taxAgent, x.organizationContact, addr })
            .GroupJoin(_lGAs,
                x => x.addr.LgaId,
                lga => lga.Id,
                (x, t3) => new { x.taxAgent, x.organizationContact, x.addr, t3 })
            .SelectMany(x => x.t3.DefaultIfEmpty(),
                (x, localGov) => new { x.taxAgent, x.organizationContact, x.addr, localGov })
            .GroupJoin(_revenueOffices,
                x => x.addr.RevenueOfficeId,
                revenueOffice => revenueOffice.Id,
                (x, t4) => new { x.taxAgent, x.organizationContact, x.addr, x.localGov, t4 })
            .SelectMany(x => x.t4.DefaultIfEmpty(),
                (add, revOffice) => new TaxpayerPayerRegDTO
                {
                    PayerName = add.taxAgent.OrganizationName.Value,
                    UTIN = add.taxAgent.TaxAgentTIN,
                    Address = (add.addr.Address1.Value ?? "") + " " + (add.addr.Address2.Value ?? ""),
                    Email = add.taxAgent.Email.Value,
                    TelephoneNumber = add.taxAgent.MobileLine.Value,
                    MerchantCode = add.taxAgent.MerchantCode.Value,
                    LgaId = (int?)add.addr.LgaId.Value,
                    LgaName = add.localGov.LgaName.Value,
                    PayerType = "org",
                    StaffNumber = add.taxAgent.StaffNumber.Value,
                    CACNumber = add.taxAgent.RegistrationNumber.Value,
                    RegTypeCode = (add.taxAgent.RegTypeCode.Value),
                    RevenueOfficeId = (int?)add.addr.RevenueOfficeId.Value,
                    RevenueOfficeName = revOffice.RevenueOfficeName,
                    DateCreated = (DateTime?)add.taxAgent.DateCreated.Value,
                    TaxAgentReferenceNumber = (add.taxAgent.Id.Value),
                    JTBTin=add.taxAgent.JTBTin.Value,
                   IsActive=(bool?)add.taxAgent.IsActive.Value
                }).ToList();

                    // Appends this batch's rows to the running list before the next batch is
                    // queried.
                    payers.AddRange(downloadResult);
                }

                // This Select is deferred, so the archive entities are built only when
                // AddRangeAsync enumerates it. Any mapping error therefore appears inside the
                // inner try. The UTIN becomes the archive Id. PayerType stays "org", so these rows
                // qualify for the cutoff lookup on the next call.
                var downloadLog = payers.Select(e => new TaxpayerPayerRegArchive
                {
                    Id = new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.UTIN(e.UTIN),
                    Address = e.Address,
                    PayerType = e.PayerType,
                    CACNumber = e.CACNumber,
                    DateCreated = e.DateCreated,
                    Email = e.Email,
                    IsActive = e.IsActive,
                    JTBTin = e.JTBTin,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    MerchantCode = e.MerchantCode,
                    PayerName = e.PayerName,
                    RegTypeCode = e.RegTypeCode,
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    StaffNumber = e.StaffNumber,
                    TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                    TelephoneNumber = e.TelephoneNumber
                });

                // A separate try gives a save failure its own log message, apart from a failure
                // during download.
                try
                {
                    await AddRangeAsync(downloadLog);
                }
                catch (Exception ex)
                {
                    // Logs only the exception's stack trace under the Startup event id. The error
                    // stops here, so the method completes normally.
                    _logger.LogError(GetEventId(LogFunction.Startup), "Unable To Save Tax Agent Registration Information Async To Local DB - > {Errors}", ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                // Catches failures while building batches or running the join query. Nothing is
                // saved in that case, because the save happens only after every batch has
                // finished. The caller sees a normal completion.
                _logger.LogError(GetEventId(LogFunction.Startup), "Unable To Download Tax Agents Payers - > {Errors}", ex.StackTrace);
            }
        }


    }
}
