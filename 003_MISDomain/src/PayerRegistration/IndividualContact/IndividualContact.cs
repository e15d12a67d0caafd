/*
 * Ties a taxpayer reference number to an entity whose identity is an AddressId, not an id type of
 * its own.
 */
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Domain.PayerRegistration.IndividualContact
{
    public class IndividualContact : Abstractions.Entity<AddressId>
    {
        public TaxPayerReferenceNumber TaxPayerReferenceNumber { get; private set; }

        /// <summary>
        /// The only constructor requires both the id and the reference number.
        /// </summary>
        public IndividualContact(AddressId id, TaxPayerReferenceNumber taxPayerReferenceNumber) : base(id)
        {
            TaxPayerReferenceNumber = taxPayerReferenceNumber;
        }
    }
}
