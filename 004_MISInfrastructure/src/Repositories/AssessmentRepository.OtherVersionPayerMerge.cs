/*
 * Reads assessments into detail DTOs with a payer name attached, and writes assessment cache rows
 * back through the unit of work. SaveAssessmentsInMemoryAsync stages each cache entry as an insert
 * or an update, then commits once. GetPagedAssessmentsAsync applies optional filters and looks up
 * each payer name inside the same database query. GetAssessmentsWithPayerMergeAsync first limits
 * assessments to a page of archived payers and their child records, loads them, then looks up
 * names in memory from a dictionary built from the cache. In both readers a missing name becomes
 * "_".
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using MIS.Application.Interfaces;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Data;


namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : IAssessmentRepository
    {
        #region Sync Local With Database
        
        /// <summary>
        /// Entities are only staged inside the loop. Nothing is written until the single
        /// SaveChangesAsync after it, so one failed save drops the whole batch.
        /// </summary>
        public async Task SaveAssessmentsInMemoryAsync(IEnumerable<AssessmentCache> newData)
        {
            foreach (var entity in newData)
            {
                // The existence test queries the database each time, so an entity added earlier in
                // this loop does not count as existing. Two inputs that share a new Id are both
                // staged for insert.
                var exists = await _assessmentCacheRepository
                    .AsNoTracking()
                    .AnyAsync(e => e.Id == entity.Id);

                if (exists)
                {
                    // موجود بالفعل، مجرد تعديل
                    var tracked = _assessmentCacheRepository.Local
                        .FirstOrDefault(e => e.Id == entity.Id);

                    // Marking the instance the context already tracks, rather than attaching the
                    // incoming one, keeps the context from holding two instances with the same
                    // key.
                    if (tracked != null)
                        _assessmentCacheRepository.Update(tracked);
                    else
                        _assessmentCacheRepository.Update(entity);
                }
                else
                {
                    await _assessmentCacheRepository.AddAsync(entity);
                }
            }

            await _unitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Every matching row is returned because no skip or take is applied. A null filter returns
        /// all assessments.
        /// </summary>
        public async Task<IEnumerable<AssessmentDetailDto>> GetPagedAssessmentsAsync(AssessmentFilter? filter = null, CancellationToken cancellationToken = default)
        {
            var query = _assessmentRepository.AsQueryable();

            if (filter != null)
            {
                // Each active filter is ANDed onto the query, and both date bounds are inclusive.
                if (filter.HasAssessmentDateRange)
                    query = query.Where(a => a.AssessmentDate >= filter.FromAssessmentDate!.Value
                                          && a.AssessmentDate <= filter.ToAssessmentDate!.Value);

                if (filter.HasFinalAssessmentDateRange)
                    query = query.Where(a => a.FinalAssessmentDate >= filter.FromFinalAssessmentDate!.Value
                                          && a.FinalAssessmentDate <= filter.ToFinalAssessmentDate!.Value);

                if (filter.HasAssessmentTypeIds)
                    query = query.Where(a => filter.AssessmentTypeIds!.Contains(a.AssessmentTypeId.Value));

                if (filter.HasBillingIds)
                    query = query.Where(a => filter.BillingIds!.Contains(a.BillingId.Value));

                if (filter.HasStatus)
                    query = query.Where(a => filter.Status!.Contains(a.Status));
            }

            var cacheSet = _assessmentCacheRepository.AsQueryable();
            // The projection runs as one query. The payer name is a correlated subquery on the
            // cache, matched by the Guid of the billing's taxpayer; it takes the first hit, or "_"
            // when there is none.
            var result = await query.Select(a => new AssessmentDetailDto
            {
                Id = a.Id.Value,
                Guid = a.Guid.Value,
                AssessmentDate = a.AssessmentDate,
                FinalAssessmentDate = a.FinalAssessmentDate,
                AssessmentType = a.AssessmentType.Description,
                CalculationMethod = a.CalculationFormula.Description,
                Amount = a.Amount,
                AmountWithPenalty = a.AmountWithPenalty,
                PaidAmount = a.PaidAmount,
                BalanceRemaining = a.BalanceRemaining,
                RefundAmount = a.RefundAmount,
                Status = a.Status,
                PayerName = cacheSet.Where(c => c.ReferenceGuid == a.Billing.PayerRegistrationTransaction.TaxpayerID.Guid).Select(c => c.EntityName).FirstOrDefault() ?? "_",
                BillingNumber = a.Billing.Number,
                AssessmentTypeId = a.AssessmentType.Id.Value,
            }).ToListAsync(cancellationToken);

            return result;
        }

        #endregion

       /// <summary>
       /// Works in two phases: it resolves the payer ids in the database and loads the assessments,
       /// then it attaches names in memory from one batched cache query.
       /// </summary>
       public async Task<IEnumerable<AssessmentDetailDto>> GetAssessmentsWithPayerMergeAsync(TaxPayerArchiveFilter taxPayerArchiveFilter,AssessmentFilter filter,CancellationToken cancellationToken = default)
        {
            // 1. جلب المعرفات المرنة من قاعدة البيانات الرئيسية
            var payerIds = await _taxpayerPayerRegArchiveRepository.GetTaxpayerPayerRegArchivePaginatedAsync(taxPayerArchiveFilter);
            // An empty payer page returns early, before any assessment query runs.
            if (!payerIds.Any()) return new List<AssessmentDetailDto>();

            // Archive rows match when their own Guid or their ParentId is in the page, so child
            // records of a listed payer are included. For example, a page holding G1, with rows Id
            // 10 (Guid G1) and Id 11 (ParentId G1), yields the ids 10 and 11.
            var payerIdsGuids = payerIds.Select(x=>x.Guid).ToList();
            // جلب المعرفات الأصلية للأشخاص (ID)
            var pairIds = await _taxpayerPayerRegArchiveRepository.Get("Id,Guid,ParentId")
            .Where(x => payerIdsGuids.Contains(x.Guid.Value) || payerIdsGuids.Contains(x.ParentId.Value))
            .ToListAsync(cancellationToken);

            // 2. بناء الاستعلام الأساسي مع الفلترة
            var query = _assessmentRepository.AsQueryable();
            
            var pairIdsLong = pairIds.Select(x=>x.Id.Value).ToList();

            // Only assessments whose billing taxpayer Id is one of the collected ids are kept.
            query = query.Where(a => pairIdsLong.Contains(a.Billing.PayerRegistrationTransaction.TaxpayerID.Id.Value));

            // تطبيق الفلاتر (التواريخ، الأنواع، الفواتير، الحالة)
            if (filter != null)
            {
                // These are the same inclusive, ANDed filters as in the paged reader, applied
                // after the payer restriction.
                if (filter.HasAssessmentDateRange)
                    query = query.Where(a => a.AssessmentDate >= filter.FromAssessmentDate && a.AssessmentDate <= filter.ToAssessmentDate);

                if (filter.HasFinalAssessmentDateRange)
                    query = query.Where(a => a.FinalAssessmentDate >= filter.FromFinalAssessmentDate && a.FinalAssessmentDate <= filter.ToFinalAssessmentDate);

                if (filter.HasAssessmentTypeIds)
                    query = query.Where(a => filter.AssessmentTypeIds.Contains(a.AssessmentTypeId.Value));

                if (filter.HasBillingIds)
                    query = query.Where(a => filter.BillingIds.Contains(a.BillingId.Value));

                if (filter.HasStatus)
                    query = query.Where(a => filter.Status.Contains(a.Status));
            }

            // 3. الجلب
            var assessments = await query.Select(a => new
            {
                a.Id.Value,
                BillingId = (long?)a.BillingId.Value,
                GuidRef = (Guid?)a.Guid.Value,
                a.AssessmentDate,
                a.FinalAssessmentDate,
                AssessmentTypeDesc = a.AssessmentType.Description,
                CalcMethod = a.CalculationFormula.Description,
                a.Amount,
                a.AmountWithPenalty,
                a.PaidAmount,
                a.BalanceRemaining,
                a.RefundAmount,
                a.Status,
                a.Billing.Number,
                a.AssessmentType.IdNumeric,
            }).ToListAsync(cancellationToken);

            // The assessments are materialized at this point, and an empty result returns before
            // the cache is queried.
            if (!assessments.Any()) return new List<AssessmentDetailDto>();

            // Nulls are dropped before Distinct so the cache query gets each assessment Guid once.
            // Cache rows are then matched against the assessment's own Guid, not the taxpayer's,
            // and ToDictionary throws if two cache rows share a ReferenceGuid.
            var uniqueGuids = assessments.Where(x => x.GuidRef != null).Select(a => a.GuidRef.GetValueOrDefault()).Distinct().ToList();
            // ✅ 5. الجلب من الكاش (شخص واحد أو دفعة أسماء)
            var cacheData = await _assessmentCacheRepository
                            .Where(x => uniqueGuids.Contains(x.ReferenceGuid))
                            .Select(c => new { c.ReferenceGuid, c.EntityName })
                            .ToListAsync(cancellationToken);

            // ✅ 6. تحويل الكاش إلى Dictionary للبحث السريع داخل الـ LINQ
            var cacheDict = cacheData.ToDictionary(k => k.ReferenceGuid, v => v.EntityName);

            // 4. الربط المحلي (داخل الذاكرة لسرعة الـ Merge)
            var result = from a in assessments
                         select new AssessmentDetailDto
                         {
                             // A null Guid maps to Guid.Empty. The payer name falls back to "_"
                             // when the Guid is missing, is not in the dictionary, or maps to an
                             // empty name.
                             Id = a.Value, // القيمة المحسوبة مسبقاً
                             Guid = a.GuidRef.HasValue 
                                 ? a.GuidRef.Value 
                                 : Guid.Empty,
                             AssessmentDate = a.AssessmentDate,
                             FinalAssessmentDate = a.FinalAssessmentDate,
                             AssessmentType = a.AssessmentTypeDesc,
                             CalculationMethod = a.CalcMethod,
                             Amount = a.Amount,
                             AmountWithPenalty = a.AmountWithPenalty,
                             PaidAmount = a.PaidAmount,
                             BalanceRemaining = a.BalanceRemaining,
                             Status = a.Status,
                             RefundAmount = a.RefundAmount,

                             // ✅ 7. الجلب السريع من الـ Dictionary بدل الاستعلام الفردي: 
                             PayerName = a.GuidRef.HasValue &&
                                        cacheDict.TryGetValue(a.GuidRef.Value, out var name) &&
                                        !string.IsNullOrEmpty(name)
                                        ? name
                                        : "_",

                             BillingNumber = a.Number,
                             AssessmentTypeId = a.IdNumeric
                         };

            // The returned sequence is deferred LINQ to Objects, so the mapping and the dictionary
            // lookups run again each time a caller enumerates it.
            return result;
        }
    }
}
