/*
 * Imports individual taxpayers into the registration archive incrementally. It finds the newest
 * archived individual record, then queries taxpayers for the given UTINs in batches of 1000,
 * keeping only those created after that record. Contacts, addresses, telephones, LGAs and revenue
 * offices are left-joined into flat DTOs. The collected DTOs are mapped to archive entities keyed
 * by UTIN and saved in one AddRangeAsync call. The reg type lookup is loaded once up front and
 * shared by every batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MIS.Application.Common.Extensions;
using MIS.Application.DTOs;
using MIS.Application.Helper;
using MIS.Application.PayerRegistration;
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.IndividualContact;
using MIS.Domain.PayerRegistration.LGA;
using MIS.Domain.PayerRegistration.PayerType;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.Telephone;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.Shared;
using MIS.Domain.Shared.Helper;

namespace MIS.Infrastructure.Services
{
    public partial class PayerService : IPayerService
    {
        /// <summary>
        /// Callers learn of failures only through the log, because both catch blocks swallow the
        /// exception and the method returns normally.
        /// </summary>
        public async Task SavePayerRegistrationForIndividualTaxPayer(List<string> uTins)
        {
            // Collects rows from every batch, so the archive insert happens once, after all
            // batches are read.
            List<TaxpayerPayerRegDTO> excessResult = new();
            var regTypeDictionary = await LoadRegTypesIntoDictionaryAsync();
            // The newest archived individual record serves as a high-water mark. With an empty
            // archive it is null and every matching taxpayer is taken. This lookup runs before the
            // try, so its exceptions are not logged here and reach the caller.
            var lastRecord = _taxpayerPayerRegArchiveRepository
                .GetAllQAsync()
                .Result.Where(ac => ac.DateCreated != null && ac.PayerType == "Ind")
                .OrderByDescending(d => d.DateCreated)
                .FirstOrDefault();
            try
            {
                // Pairs each UTIN with its position and groups by position / 1000. For example,
                // 2500 UTINs give batches of 1000, 1000 and 500. An empty list gives no batches
                // and an empty insert.
                foreach (var batch in uTins.Select((tin, index) => new { tin, index })
               .GroupBy(x => x.index / 1000)
               .Select(g => g.Select(x => x.tin).ToList()))
                {
                    // Only taxpayers created strictly after the high-water date are taken, so one
                    // stamped exactly at that date is skipped. Each GroupJoin followed by
                    // SelectMany over DefaultIfEmpty acts as a left join. A taxpayer with no
                    // contact, address, telephone, LGA or office still yields a row, and one with
                    // several matches yields one row per combination. Addresses are matched on the
                    // contact's Id, and telephones on the taxpayer's Id.
                    var result = _taxpayers.Where(taxpayer => batch.Contains(taxpayer.PayerUtin) && (lastRecord == null || taxpayer.DateCreated.Value > lastRecord.DateCreated.Value))
                         .GroupJoin(
                             _individualContacts,
                             taxpayer => taxpayer.Id,
                             contact => contact.TaxPayerReferenceNumber,
                             (taxpayer, contacts) => new { taxpayer, contacts })
                         .SelectMany(x => x.contacts.DefaultIfEmpty(), (x, individualContact) => new { x.taxpayer, individualContact })
                         .GroupJoin(
                             _addresses,
                             x => x.individualContact.Id,
                             addr => addr.Id,
                             (x, addresses) => new { x.taxpayer, x.individualContact, addresses })
                         .SelectMany(x => x.addresses.DefaultIfEmpty(), (x, addr) => new { x.taxpayer, x.individualContact, addr })
                         .GroupJoin(
                             _telephones,
                             x => x.taxpayer.Id,
                             tel => tel.Id,
                             (x, telephones) => new { x.taxpayer, x.individualContact, x.addr, telephones })
                         .SelectMany(x => x.telephones.DefaultIfEmpty(), (x, tel) => new { x.taxpayer, x.individualContact, x.addr, tel })
                         .GroupJoin(
                             _lGAs,
                             x => x.addr.LgaId,
                             lga => lga.Id,
                             (x, lgas) => new { x.taxpayer, x.individualContact, x.addr, x.tel, lgas })
                         .SelectMany(x => x.lgas.DefaultIfEmpty(), (x, localGov) => new { x.taxpayer, x.individualContact, x.addr, x.tel, localGov })
                         .GroupJoin(
                             _revenueOffices,
                             x => x.addr.RevenueOfficeId,
                             revenueOffice => revenueOffice.Id,
                             (x, revenueOffices) => new { x.taxpayer, x.individualContact, x.addr, x.tel, x.localGov, revenueOffices })
                         .SelectMany(x => x.revenueOffices.DefaultIfEmpty(), (x, revOffice) => new TaxpayerPayerRegDTO
                         {
                             PayerName = string.Join(" ", x.taxpayer.CourtesyTitle, x.taxpayer.Surname, x.taxpayer.FirstName, x.taxpayer.OtherName),
                             UTIN = x.taxpayer.PayerUtin,
                             Address = string.Join(" ", x.addr.Address1, x.addr.Address2),
                             Email = x.taxpayer.Email.Value,
                             TelephoneNumber = x.tel.PhoneNo1.Value,
                             MerchantCode = x.taxpayer.MerchantCode.Value,
                             LgaId = x.addr.LgaId.Value,
                             LgaName = x.localGov.LgaName.Value,
                             PayerType = "Ind",
                             StaffNumber = x.taxpayer.StaffNumber.Value,
                             CACNumber = null,//NA for Individual
                             RegTypeCode = x.taxpayer.RegTypeCode.Value,
                             RevenueOfficeId = x.addr.RevenueOfficeId.Value,
                             RevenueOfficeName = revOffice.RevenueOfficeName ?? "",
                             DateCreated = x.taxpayer.DateCreated,
                             TaxAgentReferenceNumber = x.taxpayer.TaxAgentReferenceNumber.Value,
                             JTBTin = x.taxpayer.JTBTin.Value,
                             IsActive = x.taxpayer.IsActive ?? false,
                             RegType = regTypeDictionary.ContainsKey(x.taxpayer.RegTypeCode.Value)
                                     ? regTypeDictionary[x.taxpayer.RegTypeCode.Value].RegName
                                     : string.Empty
                         }).ToList();
                    excessResult.AddRange(result);
                }
                // The mapping is lazy and runs only when AddRangeAsync enumerates it, so a mapping
                // error lands in the inner catch. Each archive Id is built from the UTIN.
                IEnumerable<TaxpayerPayerRegArchive> taxpayerPayerRegArchives = excessResult.Select(e => new TaxpayerPayerRegArchive
                {
                    Id = new(e.UTIN),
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
                // This try is kept separate from the outer one so that a save failure is logged
                // with its own message rather than as a download failure.
                try
                {
                    await AddRangeAsync(taxpayerPayerRegArchives);
                }
                catch (System.Exception ex)
                {
                    // Only the stack trace is logged, not the exception message.
                    _logger.Log(LogLevel.Error, GetEventId(LogFunction.SavePayerDataAsync), "Unable To Save Tax Payer Registration Information Async To Local DB - > {Errors}", ex.StackTrace);
                }
            }
            catch (System.Exception ex)
            {
                // Reaching here means nothing from any batch is saved, since the insert happens
                // only after all batches are read.
                _logger.Log(LogLevel.Error, GetEventId(LogFunction.SavePayerDataAsync), "Unable To Download Individual Tax Payers - > {Errors}", ex.StackTrace);
            }
        }
    }
}
