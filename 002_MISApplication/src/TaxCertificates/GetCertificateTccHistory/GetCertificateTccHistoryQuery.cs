/*
 * Carries a TCC number to request that certificate's history, answered with a list of TccInfo
 * records.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Shared.Documents;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateTccHistory;
public sealed record GetCertificateTccHistoryQuery(
   
    string TccNo
    
) : IQuery<List<TccInfo>>;
