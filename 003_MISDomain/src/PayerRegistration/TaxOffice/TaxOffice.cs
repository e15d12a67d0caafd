/*
 * Holds a tax office record keyed by TaxOfficeId, with its name and merchant code set once in the
 * constructor and read-only to outside code.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.TaxAgent;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Domain.PayerRegistration.TaxOffice
{
    public class TaxOffice: Entity<TaxOfficeId>
    {
        public string OfficesName { get; private set; }
        public string MerchantCode { get; private set; }
        public TaxOffice(TaxOfficeId id, string officesName, string merchantCode) : base(id)
        {
            OfficesName = officesName;
            MerchantCode = merchantCode;
        }
    }
}
