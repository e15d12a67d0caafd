/*
 * Holds one location made of two address lines, a city, an LGA id, a revenue office code, a postal
 * address and an optional town id. The full constructor sets them and they can only be changed
 * inside the class. The parameterless constructor leaves them all unset.
 */
using MIS.Domain.PayerRegistration.LGA;
using MIS.Domain.PayerRegistration.RevenueOffice;

namespace MIS.Domain.PayerRegistration.Address
{
    public class Address : Abstractions.Entity<AddressId>
    {
        public AddressLine Address1 { get; private set; }
        public AddressLine Address2 { get; private set; }
        public City City { get; private set; }
        public LgaId LgaId { get; private set; }
        public RevenueOfficeCode RevenueOfficeId { get; private set; }
        public PostalAddress PostalAddress { get; private set; }
        public int? TownId { get;private set; }
        /// <summary>
        /// Arguments are stored exactly as given, with no checks. A null townId means no town.
        /// </summary>
        public Address(AddressId id, AddressLine address1, AddressLine address2, City city,
            LgaId lgaId, RevenueOfficeCode revenueOfficeId, PostalAddress postalAddress,int? townId) : base(id)
        {
            Address1 = address1;
            Address2 = address2;
            City = city;
            LgaId = lgaId;
            RevenueOfficeId = revenueOfficeId;
            PostalAddress = postalAddress;
            TownId = townId;
        }

        public Address()
        {
        }
    }
}
