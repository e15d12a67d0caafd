/*
 * Like IndividualContact, this uses an AddressId as its identity, but it carries a tax agent
 * reference number. That number is null when the parameterless constructor is used.
 */
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.TaxAgent;

namespace MIS.Domain.PayerRegistration.OrganizationalContact
{
    public class OrganizationalContact : Abstractions.Entity<AddressId>
    {
        public TaxAgentReferenceNumber TaxAgentReferenceNumber { get; private set; }

        public OrganizationalContact(AddressId id, TaxAgentReferenceNumber taxAgentReferenceNumber) : base(id)
        {
            TaxAgentReferenceNumber = taxAgentReferenceNumber;
        }

        public OrganizationalContact()
        { }
    }
}
