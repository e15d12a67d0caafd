/*
 * Groups three phone numbers and a modification flag for one taxpayer, identified through the
 * Entity base by the taxpayer reference number. The full constructor is the only code here that
 * sets them.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Domain.PayerRegistration.Telephone;

public class Telephone : Entity<TaxPayerReferenceNumber>
{

    public PhoneNumber PhoneNo1 { get; private set; }
    public PhoneNumber PhoneNo2 { get; private set; }
    public PhoneNumber PhoneNo3 { get; private set; }
    public bool IsModified { get; private set; }

    public Telephone(TaxPayerReferenceNumber id, PhoneNumber phoneNo1, PhoneNumber phoneNo2, PhoneNumber phoneNo3, bool isModified) : base(id)
    {
        PhoneNo1 = phoneNo1;
        PhoneNo2 = phoneNo2;
        PhoneNo3 = phoneNo3;
        IsModified = isModified;
    }

    /// <summary>
    /// Leaves all four properties at their defaults, since nothing else in this class assigns them.
    /// </summary>
    public Telephone()
    {
    }
}
