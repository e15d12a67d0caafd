/*
 * Models a registered taxpayer keyed by TaxPayerReferenceNumber, holding most details in wrapper
 * types rather than raw strings. The full constructor copies each argument straight into its
 * matching property without checks, so null and empty values pass through unchanged. Every
 * property except __TaxpayerAutoID has a private setter, and nothing in the class changes them
 * afterwards, so an instance's data is fixed at construction apart from that one field. A separate
 * parameterless constructor builds an instance with every property at its default.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.TaxAgent;
using System;

namespace MIS.Domain.PayerRegistration.Taxpayer
{
    public class Taxpayer : Entity<TaxPayerReferenceNumber>
    {
        public string PayerUtin { get; private set; }
        public CourtesyTitle CourtesyTitle { get; private set; }
        public Surname Surname { get; private set; }
        public FirstName FirstName { get; private set; }
        public OtherName OtherName { get; private set; }
        /// <summary>
        /// Gender, marital status, business type and employment type are held as nullable integers,
        /// where null means no value was supplied.
        /// </summary>
        public int? GenderId { get; private set; }
        public DateTime? DateOfBirth { get; private set; }
        public int? MaritalStatusId { get; private set; }
        public MerchantCode MerchantCode { get; private set; }
        public Email Email { get; private set; }
        public Occupation Occupation { get; private set; }
        public DateTime? DateCreated { get; private set; }
        /// <summary>
        /// These nullable flags have three states, so code that reads them must treat null
        /// separately from false.
        /// </summary>
        public bool? IsActive { get; private set; }
        public bool? IsRegConfirmed { get; private set; }
        public ChannelCode ChannelCode { get; private set; }
        public CountryCode CountryCode { get; private set; }
        public JTBTin JTBTin { get; private set; }
        public int? BusinessTypeId { get; private set; }
        public EmployeeName EmployeeName { get; private set; }
        public EmploymentAddress EmploymentAddress { get; private set; }
        public int? EmploymentType { get; private set; }
        public TaxAgentReferenceNumber TaxAgentReferenceNumber { get; private set; }
        public RegTypeCode RegTypeCode { get; private set; }
        public bool? IsModified { get; private set; }
        public StaffNumber StaffNumber { get; private set; }
        public CreatedBy CreatedBy { get; private set; }
        public DateTime? DateModified { get; private set; }
        public AppName AppName { get; private set; }
        public bool? IsPulled { get; private set; }
        public bool? IsPramary { get; private set; }
        public bool? IsAttendentto { get; private set; }
        public FinalUTIN FinalUTIN { get; private set; }
        public RelationShipReferenceNumber RelationShipReferenceNumber { get; private set; }
        /// <summary>
        /// Unlike most of the other fields, ClassOfEmployeeId and IsDownloadedToPDMS are
        /// non-nullable, so they read as 0 and false when not set.
        /// </summary>
        public int ClassOfEmployeeId { get; private set; }
        public bool IsDownloadedToPDMS { get; private set; }

        /// <summary>
        /// This is the only property with a public setter, so it can be assigned after
        /// construction; neither constructor sets it, so it stays 0 until assigned.
        /// </summary>
        public int __TaxpayerAutoID { get; set; }

        /// <summary>
        /// Passes id to the Entity base and assigns the other 35 arguments one to one; no argument
        /// is validated or given a default here.
        /// </summary>
        public Taxpayer(TaxPayerReferenceNumber id, string payerUtin, CourtesyTitle courtesyTitle, Surname surname, FirstName firstName, OtherName otherName, int? genderId, DateTime? dateOfBirth, int? maritalStatusId, MerchantCode merchantCode, Email email, Occupation occupation, DateTime? dateCreated, bool? isActive, bool? isRegConfirmed, ChannelCode channelCode, CountryCode countryCode, JTBTin jtbTin, int? businessTypeId, EmployeeName employeeName, EmploymentAddress employmentAddress, int? employmentType, TaxAgentReferenceNumber taxAgentReferenceNumber, RegTypeCode regTypeCode, bool? isModified, StaffNumber staffNumber, CreatedBy createdBy, DateTime? dateModified, AppName appName, bool? isPulled, bool? isPramary, bool? isAttendentto, FinalUTIN finalUTIN, RelationShipReferenceNumber relationShipReferenceNumber, int classOfEmployeeId, bool isDownloadedToPDMS) : base(id)
        {
            PayerUtin = payerUtin;
            CourtesyTitle = courtesyTitle;
            Surname = surname;
            FirstName = firstName;
            OtherName = otherName;
            GenderId = genderId;
            DateOfBirth = dateOfBirth;
            MaritalStatusId = maritalStatusId;
            MerchantCode = merchantCode;
            Email = email;
            Occupation = occupation;
            DateCreated = dateCreated;
            IsActive = isActive;
            IsRegConfirmed = isRegConfirmed;
            ChannelCode = channelCode;
            CountryCode = countryCode;
            JTBTin = jtbTin;
            BusinessTypeId = businessTypeId;
            EmployeeName = employeeName;
            EmploymentAddress = employmentAddress;
            EmploymentType = employmentType;
            TaxAgentReferenceNumber = taxAgentReferenceNumber;
            RegTypeCode = regTypeCode;
            IsModified = isModified;
            StaffNumber = staffNumber;
            CreatedBy = createdBy;
            DateModified = dateModified;
            AppName = appName;
            IsPulled = isPulled;
            IsPramary = isPramary;
            IsAttendentto = isAttendentto;
            FinalUTIN = finalUTIN;
            RelationShipReferenceNumber = relationShipReferenceNumber;
            ClassOfEmployeeId = classOfEmployeeId;
            IsDownloadedToPDMS = isDownloadedToPDMS;
        }

        /// <summary>
        /// Leaves every property of this class at its default of null, 0 or false, and leaves the
        /// id to Entity's own parameterless constructor.
        /// </summary>
        public Taxpayer()
        {
        }
    }
}
