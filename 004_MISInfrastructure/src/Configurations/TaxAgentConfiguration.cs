/*
 * Maps the TaxAgent domain entity onto the Registration.TaxAgent table for Entity Framework Core.
 * Most properties are value objects, and each one gets a converter pair: on write it stores the
 * wrapped Value, and on read it builds a new wrapper from the column value with that type's
 * constructor. For example, an OrganizationName wrapping "Acme Ltd" is stored as the plain string
 * "Acme Ltd". Reading that row calls new OrganizationName("Acme Ltd"). Column lengths and whether
 * a column may hold NULL are set here too, so changing them changes the database schema that
 * migrations generate. Nothing in the class holds state, so the order of the fluent calls does not
 * change the resulting model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.PayerRegistration.TaxAgent;

namespace MIS.Infrastructure.Configurations
{
    /// <summary>
    /// The class is internal and sealed, so it is only used inside the infrastructure assembly. It
    /// has an effect only when the model-building code applies it to the TaxAgent entity type. Any
    /// new TaxAgent property that is a value object needs a matching converter here, or EF Core
    /// cannot map it to a column.
    /// </summary>
    internal sealed class TaxAgentConfiguration : IEntityTypeConfiguration<TaxAgent>
    {
        /// <summary>
        /// EF Core calls this while it builds the model, before any query or save runs, and it
        /// passes a builder scoped to TaxAgent. All settings go onto that one builder. If a
        /// property is configured twice, the later call overrides the earlier one for the facets it
        /// sets. For the nullable wrappers such as Email, ChannelCode or NIN, the to-provider
        /// lambdas use the null-forgiving operator. EF Core does not pass null values through value
        /// converters by default: a null Email is written as a NULL column, and a NULL column reads
        /// back as a null property without constructing an Email. Only non-null wrappers reach
        /// code!.Value. The boolean-style wrappers IsActive, IsModified, IsPrimary, IsAttendantTo,
        /// IsParent and IsDownloadedToPDMS are marked required, so their columns reject NULL.
        /// IsRegConfirmed and Ispulled are left optional.
        /// </summary>
        public void Configure(EntityTypeBuilder<TaxAgent> builder)
        {
            // The primary key is the Id property, whose type is the TaxAgentReferenceNumber value
            // object. The next call configures that same property. It marks the property as
            // generated on add, converts it to and from its Value, and renames its column to
            // TaxAgentReferenceNumber. As a result, the key column in the table is not called Id.
            // Because the key passes through a converter, lookups and change tracking compare the
            // converted Value, so two reference numbers with equal Value identify the same row.
            // Removing the converter would leave EF Core unable to map a key of a non-primitive
            // type.
            builder.HasKey(ta => ta.Id);

            // Configure TaxAgentReferenceNumber value object conversion
            builder
                .Property<TaxAgentReferenceNumber>(ta => ta.Id)
                .ValueGeneratedOnAdd()
                .HasConversion(
                    id => id.Value,
                    value => new TaxAgentReferenceNumber(value))
                .IsRequired()
                .HasColumnName("TaxAgentReferenceNumber");

            // Configure OrganizationName value object conversion
            builder
                .Property<OrganizationName>(ta => ta.OrganizationName)
                .HasConversion(
                    name => name.Value,
                    value => new OrganizationName(value))
                .HasMaxLength(200)
                .IsRequired(false);

            // Configure TaxAgentTIN string
            builder
                .Property(ta => ta.TaxAgentTIN)
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure RegistrationNumber value object conversion
            builder
                .Property<RegistrationNumber>(ta => ta.RegistrationNumber)
                .HasConversion(
                    regNo => regNo.Value,
                    value => new RegistrationNumber(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure RegistrationDate value object conversion
            builder
                .Property<RegistrationDate>(ta => ta.RegistrationDate)
                .HasConversion(
                    date => date.Value,
                    value => new RegistrationDate(value))
                .IsRequired(false);

            // Configure BusinessType value object conversion
            builder
                .Property<BusinessType>(ta => ta.BusinessType)
                .HasConversion(
                    type => type.Value,
                    value => new BusinessType(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure MerchantCode value object conversion
            builder
                .Property<MerchantCode?>(ta => ta.MerchantCode)
                .HasConversion(
                    code => code!.Value,
                    value => new MerchantCode(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure IsActive value object conversion
            builder
                .Property<IsActive>(ta => ta.IsActive)
                .HasConversion(
                    isActive => isActive.Value,
                    value => new IsActive(value))
                .IsRequired();

            // Configure IsRegConfirmed value object conversion
            builder
                .Property<IsRegConfirmed>(ta => ta.IsRegConfirmed)
                .HasConversion(
                    isConfirmed => isConfirmed.Value,
                    value => new IsRegConfirmed(value))
                .IsRequired(false);

            // Configure LandLine value object conversion
            builder
                .Property<LandLine>(ta => ta.LandLine)
                .HasConversion(
                    line => line.Value!,
                    value => new LandLine(value))
                .HasMaxLength(20)
                .IsRequired(false);

            // Configure MobileLine value object conversion
            builder
                .Property<MobileLine>(ta => ta.MobileLine)
                .HasConversion(
                    line => line.Value!,
                    value => new MobileLine(value))
                .HasMaxLength(20)
                .IsRequired(false);

            // Configure Email value object conversion
            builder
                .Property<MIS.Domain.PayerRegistration.Taxpayer.Email?>(ta => ta.Email)
                .HasConversion(
                    email => email!.Value,
                    value => new MIS.Domain.PayerRegistration.Taxpayer.Email(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure ChannelCode value object conversion
            builder
                .Property<ChannelCode?>(ta => ta.ChannelCode)
                .HasConversion(
                    code => code!.Value,
                    value => new ChannelCode(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure DateCreated value object conversion
            builder
                .Property<DateCreated>(ta => ta.DateCreated)
                .HasConversion(
                    date => date.Value,
                    value => new DateCreated(value))
                .IsRequired(false);

            // Configure BusinessOwnership value object conversion
            builder
                .Property<BusinessOwnership?>(ta => ta.BusinessOwnership)
                .HasConversion(
                    ownership => ownership!.Value,
                    value => new BusinessOwnership(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure BranchName value object conversion
            builder
                .Property<BranchName?>(ta => ta.BranchName)
                .HasConversion(
                    name => name!.Value,
                    value => new BranchName(value))
                .HasMaxLength(100)
                .IsRequired(false);
 

            // Configure RegTypeCode value object conversion
            builder
                .Property<RegTypeCode?>(ta => ta.RegTypeCode)
                .HasConversion(
                    code => code!.Value,
                    value => new RegTypeCode(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure Abbrev value object conversion
            builder
                .Property<Abbrev?>(ta => ta.Abbrev)
                .HasConversion(
                    abbrev => abbrev!.Value,
                    value => new Abbrev(value))
                .HasMaxLength(50)
                .IsRequired(false);


            // Configure Director1 value object conversion
            builder
                .Property<Director1?>(ta => ta.Director1)
                .HasConversion(
                    director => director!.Value,
                    value => new Director1(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure Director2 value object conversion
            builder
                .Property<Director2?>(ta => ta.Director2)
                .HasConversion(
                    director => director!.Value,
                    value => new Director2(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure AppName value object conversion
            builder
                .Property<AppName?>(ta => ta.AppName)
                .HasConversion(
                    appName => appName!.Value,
                    value => new AppName(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure StaffNumber value object conversion
            builder
                .Property<StaffNumber?>(ta => ta.StaffNumber)
                .HasConversion(
                    number => number!.Value,
                    value => new StaffNumber(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure Ispulled value object conversion
            builder
                .Property<Ispulled>(ta => ta.Ispulled)
                .HasConversion(
                    isPulled => isPulled.Value,
                    value => new Ispulled(value))
                .IsRequired(false);

            // Configure IsModified value object conversion
            builder
                .Property<IsModified>(ta => ta.IsModified)
                .HasConversion(
                    isModified => isModified.Value,
                    value => new IsModified(value))
                .IsRequired();

            // Configure CreatedBy value object conversion
            builder
                .Property<CreatedBy>(ta => ta.CreatedBy)
                .HasConversion(
                    createdBy => createdBy.Value,
                    value => new CreatedBy(value))
                .HasMaxLength(100)
                .IsRequired(false);

            // Configure DateModified value object conversion
            builder
                .Property<DateModified?>(ta => ta.DateModified)
                .HasConversion(
                    date => date!.Value,
                    value => new DateModified(value))
                .IsRequired(false);

            // Configure IsPrimary value object conversion
            builder
                .Property<IsPrimary>(ta => ta.IsPrimary)
                .HasConversion(
                    isPrimary => isPrimary.Value,
                    value => new IsPrimary(value))
                .IsRequired();

            // Configure IsAttendantTo value object conversion
            builder
                .Property<IsAttendantTo>(ta => ta.IsAttendantTo)
                .HasConversion(
                    isAttendantTo => isAttendantTo.Value,
                    value => new IsAttendantTo(value))
                .IsRequired();

            // Configure FinalUTIN value object conversion
            builder
                .Property<FinalUTIN?>(ta => ta.FinalUTIN)
                .HasConversion(
                    finalUTIN => finalUTIN!.Value,
                    value => new FinalUTIN(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure ReclassificationUpdated value object conversion
            builder
                .Property<ReclassificationUpdated?>(ta => ta.ReclassificationUpdated)
                .HasConversion(
                    reclassificationUpdated => reclassificationUpdated!.Value,
                    value => new ReclassificationUpdated(value))
                .IsRequired(false);

            // Configure IsParent value object conversion
            builder
                .Property<IsParent>(ta => ta.IsParent)
                .HasConversion(
                    isParent => isParent.Value,
                    value => new IsParent(value))
                .IsRequired();

            // Configure ParentTaxAgentTIN value object conversion
            builder
                .Property<ParentTaxAgentTIN?>(ta => ta.ParentTaxAgentTIN)
                .HasConversion(
                    parentTaxAgentTIN => parentTaxAgentTIN!.Value,
                    value => new ParentTaxAgentTIN(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure JTBTin value object conversion
            builder
                .Property<JTBTin?>(ta => ta.JTBTin)
                .HasConversion(
                    jtbTin => jtbTin!.Value,
                    value => new JTBTin(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // Configure IsDownloadedToPDMS value object conversion
            builder
                .Property<IsDownloadedToPDMS>(ta => ta.IsDownloadedToPDMS)
                .HasConversion(
                    isDownloaded => isDownloaded.Value,
                    value => new IsDownloadedToPDMS(value))
                .IsRequired();

            // Configure NIN value object conversion
            builder
                .Property<NIN?>(ta => ta.NIN)
                .HasConversion(
                    nin => nin!.Value,
                    value => new NIN(value))
                .HasMaxLength(50)
                .IsRequired(false);

            // This maps an extra non-null column next to the key rather than in place of it. The
            // explicit column name matches the property name, so renaming the property in the
            // domain model keeps the existing column, and the schema stays stable. No converter is
            // set, so the property type maps directly to its column type. No value generation is
            // configured for it here, so whatever value the entity holds when it is saved is what
            // gets written.
            builder.Property(t => t.__TaxAgentAutoID)
                .HasColumnName("__TaxAgentAutoID")
                .IsRequired();

            // The entity is mapped to the table TaxAgent in the Registration schema instead of the
            // default schema, so raw SQL and migrations must use that schema-qualified name.
            // Changing either string points the entity at a different table, and the next
            // migration would then try to create or rename it. Because this is the final call,
            // every column configured above belongs to this table. EF Core applies the table
            // mapping to the whole entity no matter where in Configure it appears.
            builder.ToTable("TaxAgent", "Registration");

        }
    }
}
