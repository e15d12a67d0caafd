/*
 * Models a registered tax agent keyed by a TaxAgentReferenceNumber, gathering its organization,
 * registration, contact, director, status-flag and audit details. Nearly every value is a small
 * wrapper type, several of them qualified with Taxpayer. Each of these values is set through a
 * private setter by the full constructor and nowhere else in the class. A separate auto-number
 * property is the one value that outside code can set after construction.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.Taxpayer;
using System.Text.Json.Serialization;

namespace MIS.Domain.PayerRegistration.TaxAgent;

public class TaxAgent : Entity<TaxAgentReferenceNumber>
{
    /// <summary>
    /// Creates an agent with every property left at its default value and the auto-number at zero.
    /// </summary>
    public TaxAgent()
    {
    }

    public OrganizationName OrganizationName{ get; private set; }
    /// <summary>
    /// The agent's TIN is the one identifying value held as a bare string instead of a wrapper
    /// type, so its type puts no limit on what text it holds.
    /// </summary>
    public string TaxAgentTIN{ get; private set; }
    public RegistrationNumber RegistrationNumber{ get; private set; }
    public RegistrationDate RegistrationDate{ get; private set; }
    public BusinessType BusinessType{ get; private set; }
    public Taxpayer.MerchantCode MerchantCode{ get; private set; }
    public IsActive IsActive{ get; private set; }
    public IsRegConfirmed IsRegConfirmed{ get; private set; }
    public LandLine LandLine{ get; private set; }
    public MobileLine MobileLine{ get; private set; }
    public Taxpayer.Email Email{ get; private set; }
    public Taxpayer.ChannelCode ChannelCode{ get; private set; }
    public DateCreated DateCreated { get; private set; }
    public BusinessOwnership BusinessOwnership{ get; private set; }
    public BranchName BranchName{ get; private set; }
    public Taxpayer.RegTypeCode RegTypeCode{ get; private set; }
    public Abbrev Abbrev{ get; private set; }
    public Director1 Director1{ get; private set; }
    public Director2 Director2{ get; private set; }
    public Taxpayer.AppName AppName{ get; private set; }
    public Taxpayer.StaffNumber StaffNumber{ get; private set; }
    public Ispulled Ispulled{ get; private set; }
    public IsModified IsModified{ get; private set; }
    public CreatedBy CreatedBy{ get; private set; }
    public DateModified DateModified{ get; private set; }
    public IsPrimary IsPrimary{ get; private set; }
    public IsAttendantTo IsAttendantTo{ get; private set; }
    public Taxpayer.FinalUTIN FinalUTIN{ get; private set; }
    public ReclassificationUpdated ReclassificationUpdated{ get; private set; }
    public IsParent IsParent{ get; private set; }
    /// <summary>
    /// Pairs with IsParent, but the constructor sets the two independently and never checks that
    /// they agree.
    /// </summary>
    public ParentTaxAgentTIN ParentTaxAgentTIN{ get; private set; }
    public Taxpayer.JTBTin JTBTin{ get; private set; }
    public IsDownloadedToPDMS IsDownloadedToPDMS { get; private set; }
    public NIN NIN{ get; private set; }
    /// <summary>
    /// Unlike every other property, this one has a public setter and is not a constructor
    /// parameter, so it stays zero after either constructor until something outside assigns it.
    /// </summary>
    public int __TaxAgentAutoID { get; set; }

    /// <summary>
    /// Copies each argument after id into the property with the matching name, with isPulled going
    /// to Ispulled, and validates none of them. Most arguments have their own wrapper type, so
    /// swapping two of them usually fails to compile, but taxAgentTIN is a plain string and gets no
    /// such check.
    /// </summary>
    public TaxAgent(TaxAgentReferenceNumber id, OrganizationName organizationName, string taxAgentTIN, RegistrationNumber registrationNumber, RegistrationDate registrationDate, BusinessType businessType, Taxpayer.MerchantCode merchantCode, IsActive isActive, IsRegConfirmed isRegConfirmed, LandLine landLine, MobileLine mobileLine, Taxpayer.Email email, Taxpayer.ChannelCode channelCode, DateCreated dateCreated, BusinessOwnership businessOwnership, BranchName branchName, Taxpayer.RegTypeCode regTypeCode, Abbrev abbrev, Director1 director1, Director2 director2, Taxpayer.AppName appName, Taxpayer.StaffNumber staffNumber, Ispulled isPulled, IsModified isModified, CreatedBy createdBy, DateModified dateModified, IsPrimary isPrimary, IsAttendantTo isAttendantTo, Taxpayer.FinalUTIN finalUTIN, ReclassificationUpdated reclassificationUpdated, IsParent isParent, ParentTaxAgentTIN parentTaxAgentTIN, Taxpayer.JTBTin jtbTin, IsDownloadedToPDMS isDownloadedToPDMS, NIN nin) : base(id)
    {
        OrganizationName = organizationName;
        TaxAgentTIN = taxAgentTIN;
        RegistrationNumber = registrationNumber;
        RegistrationDate = registrationDate;
        BusinessType = businessType;
        MerchantCode = merchantCode;
        IsActive = isActive;
        IsRegConfirmed = isRegConfirmed;
        LandLine = landLine;
        MobileLine = mobileLine;
        Email = email;
        ChannelCode = channelCode;
        DateCreated = dateCreated;
        BusinessOwnership = businessOwnership;
        BranchName = branchName;
        RegTypeCode = regTypeCode;
        Abbrev = abbrev;
        Director1 = director1;
        Director2 = director2;
        AppName = appName;
        StaffNumber = staffNumber;
        Ispulled = isPulled;
        IsModified = isModified;
        CreatedBy = createdBy;
        DateModified = dateModified;
        IsPrimary = isPrimary;
        IsAttendantTo = isAttendantTo;
        FinalUTIN = finalUTIN;
        ReclassificationUpdated = reclassificationUpdated;
        IsParent = isParent;
        ParentTaxAgentTIN = parentTaxAgentTIN;
        JTBTin = jtbTin;
        IsDownloadedToPDMS = isDownloadedToPDMS;
        NIN = nin;
    }
}
