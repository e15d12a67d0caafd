/*
 * Tells EF Core how to read rows of the registration Taxpayer table into the Taxpayer domain type.
 * Each value-object property gets a pair of lambdas. The first unwraps the object to its Value
 * when EF writes or filters, and the second wraps the column value back into the object when EF
 * reads. Lengths and optionality apply to the unwrapped column value. The chained Ignore calls
 * keep the remaining members out of the model entirely.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.TaxAgent;

namespace MIS.Infrastructure.Configurations
{
    /// <summary>
    /// Maps Taxpayer to Registration.Taxpayer with the members the taxpayer import reads
    /// (TaxpayerPayerRegArchiveRepository.GetRelevantTaxPayersAsync). Each typed field is stored as
    /// its single Value.
    /// </summary>
    internal sealed class TaxpayerConfiguration : IEntityTypeConfiguration<Taxpayer>
    {
        public void Configure(EntityTypeBuilder<Taxpayer> builder)
        {
            // The key is the converted reference number, so a lookup by Id compares against the
            // stored string in the TaxPayerReferenceNumber column.
            builder.HasKey(t => t.Id);

            // Telephones and individual contacts point at this column.
            builder
                .Property<TaxPayerReferenceNumber>(t => t.Id)
                .HasConversion(
                    id => id.Value,
                    value => new TaxPayerReferenceNumber(value))
                .HasMaxLength(50)
                .IsRequired()
                .HasColumnName("TaxPayerReferenceNumber");

            // PayerUtin has no converter, so it maps as its own CLR type, capped at 50 characters
            // and allowed to be NULL.
            builder
                .Property(t => t.PayerUtin)
                .HasMaxLength(50)
                .IsRequired(false);

            // EF Core does not run a value converter on a database null. A NULL column therefore
            // leaves CourtesyTitle null instead of building a CourtesyTitle around null, and the
            // same holds for every optional converted property below.
            builder
                .Property<CourtesyTitle>(t => t.CourtesyTitle)
                .HasConversion(
                    title => title.Value,
                    value => new CourtesyTitle(value))
                .HasMaxLength(50)
                .IsRequired(false);

            builder
                .Property<Surname>(t => t.Surname)
                .HasConversion(
                    name => name.Value,
                    value => new Surname(value))
                .HasMaxLength(100)
                .IsRequired(false);

            builder
                .Property<FirstName>(t => t.FirstName)
                .HasConversion(
                    name => name.Value,
                    value => new FirstName(value))
                .HasMaxLength(100)
                .IsRequired(false);

            builder
                .Property<OtherName>(t => t.OtherName)
                .HasConversion(
                    name => name.Value,
                    value => new OtherName(value))
                .HasMaxLength(100)
                .IsRequired(false);

            builder
                .Property<MerchantCode>(t => t.MerchantCode)
                .HasConversion(
                    code => code.Value,
                    value => new MerchantCode(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // The fully qualified name pins the Taxpayer namespace's Email type for the property
            // type and for the converter's constructor call.
            builder
                .Property<MIS.Domain.PayerRegistration.Taxpayer.Email>(t => t.Email)
                .HasConversion(
                    email => email.Value,
                    value => new MIS.Domain.PayerRegistration.Taxpayer.Email(value))
                .HasMaxLength(100)
                .IsRequired(false);

            builder
                .Property<JTBTin>(t => t.JTBTin)
                .HasConversion(
                    jtbTin => jtbTin.Value,
                    value => new JTBTin(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // TaxAgentReferenceNumber comes from the TaxAgent namespace. Here it is stored as a
            // plain 50-character value, and this file configures no relationship to a tax agent.
            builder
                .Property<TaxAgentReferenceNumber>(t => t.TaxAgentReferenceNumber)
                .HasConversion(
                    reference => reference.Value,
                    value => new TaxAgentReferenceNumber(value))
                .HasMaxLength(50)
                .IsRequired(false);

            builder
                .Property<RegTypeCode>(t => t.RegTypeCode)
                .HasConversion(
                    code => code.Value,
                    value => new RegTypeCode(value))
                .HasMaxLength(50)
                .IsRequired(false);

            builder
                .Property<StaffNumber>(t => t.StaffNumber)
                .HasConversion(
                    number => number.Value,
                    value => new StaffNumber(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Marking these two as optional lets their columns hold NULL, and EF Core accepts that
            // only when DateCreated and IsActive are nullable CLR types.
            builder.Property(t => t.DateCreated).IsRequired(false);
            builder.Property(t => t.IsActive).IsRequired(false);

            // Everything else the registration record holds is left out of the model: the import
            // does not read it.
            builder.Ignore(t => t.GenderId).Ignore(t => t.DateOfBirth).Ignore(t => t.MaritalStatusId)
                .Ignore(t => t.Occupation).Ignore(t => t.IsRegConfirmed).Ignore(t => t.ChannelCode)
                .Ignore(t => t.CountryCode).Ignore(t => t.BusinessTypeId).Ignore(t => t.EmployeeName)
                .Ignore(t => t.EmploymentAddress).Ignore(t => t.EmploymentType).Ignore(t => t.IsModified)
                .Ignore(t => t.CreatedBy).Ignore(t => t.DateModified).Ignore(t => t.AppName)
                .Ignore(t => t.IsPulled).Ignore(t => t.IsPramary).Ignore(t => t.IsAttendentto)
                .Ignore(t => t.FinalUTIN).Ignore(t => t.RelationShipReferenceNumber)
                .Ignore(t => t.ClassOfEmployeeId).Ignore(t => t.IsDownloadedToPDMS)
                .Ignore(t => t.__TaxpayerAutoID);

            // Table and schema are set last. Inside Configure, the order of these builder calls
            // does not change the resulting model.
            builder.ToTable("Taxpayer", "Registration");
        }
    }
}
