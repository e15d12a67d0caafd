/*
 * Loads withholding-return rows, each carrying its agency code and name, as WithholdingReturnDto
 * objects. WithholdingReturnRow is a private nested shape, so only this repository can build
 * queries over it. GetWithHoldingReturns takes such a query, adds a field-for-field Select and
 * runs it with Entity Framework Core's ToListAsync, so the projection becomes part of the database
 * query rather than running in memory.
 */
using MIS.Domain.Info;
using MIS.Domain.User;
using MIS.Domain.WithholdingReturn;
using MIS.Domain.WithholdingReturnSourceSystem;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIS.Infrastructure.Repositories;

public partial class WithholdingReturnRepository : IWithholdingReturnRepository
{
    /// <summary>
    /// Most value fields are nullable, so a missing column value reaches the DTO as null instead of
    /// a default such as zero or false.
    /// </summary>
    private sealed class WithholdingReturnRow
    {
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        /// <summary>
        /// Strongly typed key; the mapping reads its Value and casts it to long? for the DTO's
        /// WithholdingReturnId.
        /// </summary>
        public WithholdingReturnsId Id { get; set; }
        public string NameOfContractor { get; set; }
        public string AddressOfBusinessOutfit { get; set; }
        public string NatureOfContract { get; set; }
        public decimal? ContractSum { get; set; }
        public decimal? AmountWithHeld { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public int? InstitutionId { get; set; }
        public bool? IsDeleted { get; set; }
        public int? PeriodId { get; set; }
        public int? ReturnType { get; set; }
        public string TaxAgentReferenceNumber { get; set; }
        public string TaxAgentUtin { get; set; }
        public int? TaxYear { get; set; }
        public int? MonthId { get; set; }
        public int? MonthsMonthId { get; set; }
        public string TypeOfReturn { get; set; }
        public string WhtTransReferenceNumber { get; set; }
        public string ReturnFileName { get; set; }
        public string ReturnFilePath { get; set; }
        public decimal? ExpectedAmountWithHeld { get; set; }
        public decimal? AmountPaid { get; set; }
        public DateTime? AmountPaidOn { get; set; }
        public bool? WorkedOn { get; set; }
    }

    /// <summary>
    /// The query runs only when ToListAsync enumerates it, and an empty query gives an empty list.
    /// The source must support async enumeration, as Entity Framework Core queries do; a plain
    /// in-memory IQueryable makes ToListAsync throw.
    /// </summary>
    private static async System.Threading.Tasks.Task<List<WithholdingReturnDto>> GetWithHoldingReturns(IQueryable<WithholdingReturnRow> withHoldingsQuery)
    {
        // Each DTO property copies the row property of the same name, except WithholdingReturnId,
        // which takes Id.Value.
        var results = await withHoldingsQuery.Select(w => new WithholdingReturnDto
        {
            AgencyCode = w.AgencyCode,
            AgencyName = w.AgencyName,
            WithholdingReturnId = (long?)w.Id.Value,
            NameOfContractor = w.NameOfContractor,
            AddressOfBusinessOutfit = w.AddressOfBusinessOutfit,
            NatureOfContract = w.NatureOfContract,
            ContractSum = w.ContractSum,
            AmountWithHeld = w.AmountWithHeld,
            CreatedBy = w.CreatedBy,
            CreatedOn = w.CreatedOn,
            InstitutionId = w.InstitutionId,
            IsDeleted = w.IsDeleted,
            PeriodId = w.PeriodId,
            ReturnType = w.ReturnType,
            TaxAgentReferenceNumber = w.TaxAgentReferenceNumber,
            TaxAgentUtin = w.TaxAgentUtin,
            TaxYear = w.TaxYear,
            MonthId = w.MonthId,
            MonthsMonthId = w.MonthsMonthId,
            TypeOfReturn = w.TypeOfReturn,
            WhtTransReferenceNumber = w.WhtTransReferenceNumber,
            ReturnFileName = w.ReturnFileName,
            ReturnFilePath = w.ReturnFilePath,
            ExpectedAmountWithHeld = w.ExpectedAmountWithHeld,
            AmountPaid = w.AmountPaid,
            AmountPaidOn = w.AmountPaidOn,
            WorkedOn = w.WorkedOn
        }).ToListAsync();

        // Rows come back in whatever order the incoming query set; nothing here sorts or filters
        // them.
        return results;
    }
}
