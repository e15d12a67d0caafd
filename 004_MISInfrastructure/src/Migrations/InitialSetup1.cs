/*
 * Moves the primary key of the Report.TaxpayerPayerRegArchive table from an integer identity
 * column to its UTIN string column, and resets the audit timestamps of the eight seeded Roles
 * rows. Up drops the old key and its column, renames utin to UTIN, makes it a required
 * nvarchar(450) and keys the table on it, then rewrites created_on and modified_on for role ids 1
 * to 8. Down undoes these steps in the order their dependencies allow. BuildTargetModel describes
 * the whole entity model the database matches once Up has run. Within each method the steps run in
 * the order written, and each step relies on the schema the earlier ones leave behind.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using MIS.Infrastructure.Contexts;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace MIS.Infrastructure.Migrations
{
    /// <inheritdoc />
    [DbContext( typeof(ApplicationDbContext) )]
    [Migration( "20240814152508_Initial Setup 1" )]
    public class InitialSetup1 : Migration
    {
        /// <inheritdoc />
        protected override void Up( MigrationBuilder migrationBuilder )
        {
            // The key has to go first. SQL Server will not drop or retype a column that a primary
            // key constraint still uses. The same constraint name is also reused for the new key
            // further down, so it must be free before then.
            migrationBuilder.DropPrimaryKey(
                name: "pk_taxpayer_payer_reg_archive",
                table: "TaxpayerPayerRegArchive",
                schema: "Report" );

            // Once the key is gone, the integer identity column has no role left and is removed
            // along with its values. Down recreates a column of this name, but SQL Server fills it
            // with fresh identity numbers, not the ones deleted here.
            migrationBuilder.DropColumn(
                name: "TaxpayerPayerRegArchiveId",
                table: "TaxpayerPayerRegArchive",
                schema: "Report" );

            // The rename comes before the type change so that AlterColumn and AddPrimaryKey below
            // can address the column by its final name, UTIN. A rename keeps the column's data as
            // it is.
            migrationBuilder.RenameColumn(
                name: "utin",
                table: "TaxpayerPayerRegArchive",
                schema: "Report",
                newName: "UTIN" );

            // SQL Server requires primary key columns to be non-null, so the column must become
            // NOT NULL before AddPrimaryKey runs. The width grows from 50 to 450 characters
            // because 450 UTF-16 characters take 900 bytes, the largest key a clustered index
            // accepts. The empty-string default gives the required column a value where none is
            // supplied. Existing values must be distinct, counting any that end up as the empty
            // string, or creating the key below fails.
            _ = migrationBuilder.AlterColumn<string>(
                name: "UTIN",
                table: "TaxpayerPayerRegArchive",
                schema: "Report",
                type: "nvarchar(450)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(50)",
                oldMaxLength: 50,
                oldNullable: true );

            // Reuses the constraint name dropped above, now on UTIN alone. From here on each row
            // is identified by its UTIN, and any insert that repeats a UTIN is rejected. The name
            // and column match the TaxpayerPayerRegArchive entity described in BuildTargetModel.
            migrationBuilder.AddPrimaryKey(
                name: "pk_taxpayer_payer_reg_archive",
                table: "TaxpayerPayerRegArchive",
                column: "UTIN",
                schema: "Report" );

            // Writes the timestamp held by the Role seed data in BuildTargetModel into both audit
            // columns of seeded role 1, so the stored row agrees with the model. The seven calls
            // after this one do the same for ids 2 to 8. The value is built with
            // DateTimeKind.Local, but a datetime2 column stores no zone, so only the clock reading
            // is kept. AddTicks adds 100-nanosecond units: 783 ms plus 1841 ticks gives a
            // fractional second of .7831841, which datetime2 at its default precision of 7 keeps
            // exactly.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 1,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Same timestamp for role 2. keyColumn names the database column "id", not the entity
            // property Id, because UpdateData works on table columns directly.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 2,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Role 3. UpdateData only changes a row that already exists; if no role with this id
            // is present, nothing is inserted in its place.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 3,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Role 4, which is the only seeded role with IsAutoAssigned set to true. Only the two
            // listed columns change; name, flags and the other audit columns are left as they are.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 4,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Role 5 gets the same value in both columns, matching the seed data, where CreatedOn
            // and ModifiedOn are equal for every role.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 5,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Role 6. Both values are literals, not the current clock, so applying the migration
            // gives the same result whenever it runs.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 6,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Role 7, with the same pair of values as the other seeded roles.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 7,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );

            // Role 8 is the highest seeded id. These updates insert nothing, so the identity
            // counter of the Roles id column is left where it was.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 8,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ), new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ) } );
        }

        /// <inheritdoc />
        protected override void Down( MigrationBuilder migrationBuilder )
        {
            // Down starts by dropping the UTIN key, because the column cannot be made nullable or
            // narrowed to nvarchar(50) while a primary key depends on it.
            migrationBuilder.DropPrimaryKey(
                name: "pk_taxpayer_payer_reg_archive",
                table: "TaxpayerPayerRegArchive",
                schema: "Report" );

            // Renames the column back to lower-case utin before its type changes, mirroring Up, so
            // that AlterColumn below targets the name the column ends up with.
            migrationBuilder.RenameColumn(
                name: "UTIN",
                table: "TaxpayerPayerRegArchive",
                schema: "Report",
                newName: "utin" );

            // Returns the column to nullable nvarchar(50). SQL Server refuses to narrow a column
            // when a stored value would be cut short, and the wider type from Up allows up to 450
            // characters. Down therefore succeeds only while every UTIN fits in 50 characters.
            // Stored values are kept as they are; nothing turns an empty string back into NULL.
            _ = migrationBuilder.AlterColumn<string>(
                name: "utin",
                table: "TaxpayerPayerRegArchive",
                schema: "Report",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(450)" );

            // Recreates the integer column as an identity with seed 1 and increment 1, the "1, 1"
            // annotation. SQL Server assigns a number to each row already in the table, in an
            // order it chooses, and to every later insert. The numbers need not match any that
            // existed before Up ran.
            _ = migrationBuilder.AddColumn<int>(
                name: "TaxpayerPayerRegArchiveId",
                table: "TaxpayerPayerRegArchive",
                schema: "Report",
                type: "int",
                nullable: false,
                defaultValue: 0 ).Annotation( "SqlServer:Identity", "1, 1" );

            // Restores the key on TaxpayerPayerRegArchiveId under the same constraint name. This
            // leaves utin an ordinary nullable column that may again hold duplicates.
            migrationBuilder.AddPrimaryKey(
                name: "pk_taxpayer_payer_reg_archive",
                table: "TaxpayerPayerRegArchive",
                column: "TaxpayerPayerRegArchiveId",
                schema: "Report" );

            // Sets role 1's audit columns back to the values they held before Up, and the calls
            // for ids 2 to 8 follow. Up and Down both use fixed literals, so running Up and then
            // Down leaves these rows exactly as they started.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 1,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 2. As a worked example, 936 ms plus 8570 ticks of 100 ns gives a fractional
            // second of .936857, which datetime2 stores in full.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 2,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 3, restored to the same value as the other roles. Each call matches a single
            // row through its id key.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 3,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 4, restored. Only created_on and modified_on change here, just as in Up.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 4,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 5, restored with equal created and modified values.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 5,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 6, restored. If the row is missing, this update simply changes nothing.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 6,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 7, restored.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 7,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );

            // Role 8, the last seeded role, restored. After this call all eight rows hold the
            // earlier pair of timestamps again.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 8,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ), new DateTime( 2024, 8, 14, 14, 58, 49, 936, DateTimeKind.Local ).AddTicks( 8570 ) } );
        }

        /// <inheritdoc />
        protected override void BuildTargetModel( ModelBuilder modelBuilder )
        {
            // Model-wide annotations. MaxIdentifierLength 128 is SQL Server's limit on identifier
            // length, and EF Core shortens the names it builds for keys, indexes and constraints
            // so they fit. ProductVersion records which EF Core release this model description
            // belongs to.
            _ = modelBuilder.HasAnnotation( "ProductVersion", "8.0.6" )
                            .HasAnnotation( "Relational:MaxIdentifierLength", 128 );

            // Makes IDENTITY columns the default value-generation strategy for the model's integer
            // keys. Properties below that call UseIdentityColumn state it again for their own
            // column. Integer keys without ValueGeneratedOnAdd do not use it, so their values must
            // come from the code that inserts the rows.
            _ = SqlServerModelBuilderExtensions.UseIdentityColumns( modelBuilder );

            // Agency is keyed on its Code string, while its integer Id is a separate identity
            // column that takes no part in the key.
            _ = modelBuilder.Entity( "MIS.Domain.Agency.Agency", b =>
            {
                // Code is the key, as set by HasKey below. Its 40-character width matches the
                // agency_code columns in AgencyLocation and TaxAgent, because a foreign key column
                // has to have the same type as the key it refers to.
                _ = b.Property<string>( "Code" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "code" );

                _ = b.Property<string>( "CreatedBy" )
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "created_by" );

                // Because created_date is ValueGeneratedOnAdd with a GETDATE() default, EF leaves
                // the column out of an insert while the property still holds DateTime's default
                // value. SQL Server then fills it from the server's local clock, and EF reads the
                // stored value back.
                _ = b.Property<DateTime>( "CreatedDate" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_date" )
                    .HasDefaultValueSql( "GETDATE()" );

                // Id is generated by the database on insert, but rows are found and referenced by
                // Code, not by this number.
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                // Turns Id into an IDENTITY column even though it is not the key, so SQL Server
                // numbers each new agency automatically.
                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<bool>( "IsActive" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_active" );

                // IsRequired makes name NOT NULL, so saving an agency without a name fails;
                // HasMaxLength caps it at 1000 characters.
                _ = b.Property<string>( "Name" )
                    .IsRequired()
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "name" );

                // Each agency code can appear only once. The cascade from Agency to AgencyLocation
                // is configured further down and depends on this key.
                _ = b.HasKey( "Code" )
                     .HasName( "pk_agency" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Agency" );
            } );

            // AgencyLocation links agencies to locations. Its rows are identified by the pair of
            // codes; the relationships to Agency and Location are set further down.
            _ = modelBuilder.Entity( "MIS.Domain.Agency.AgencyLocation", b =>
            {
                // Part of the composite key and the foreign key to Agency.Code, with a matching
                // 40-character width.
                _ = b.Property<string>( "AgencyCode" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "agency_code" );

                // Part of the composite key and the foreign key to Location.Code, also 40
                // characters wide.
                _ = b.Property<string>( "LocationCode" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "location_code" );

                // Id is a nullable nvarchar(max) outside the key, so it plays no part in
                // identifying a row.
                _ = b.Property<string?>( "Id" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "id" );

                // The composite key allows each agency-location pair only once. Its index is
                // ordered with AgencyCode first, so it serves lookups by agency, but lookups by
                // LocationCode alone need the separate index below.
                _ = b.HasKey( "AgencyCode", "LocationCode" )
                     .HasName( "pk_agency_location" );

                // Lets queries and cascading deletes that start from a Location find matching rows
                // without scanning, which the AgencyCode-first key index cannot do.
                _ = b.HasIndex( "LocationCode" )
                     .HasDatabaseName( "ix_agency_location_location_code" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "AgencyLocation" );
            } );

            // Location is keyed by its code and referenced from AgencyLocation.
            _ = modelBuilder.Entity( "MIS.Domain.Agency.Location", b =>
            {
                // The property is declared as string?, but as a primary key column it is NOT NULL
                // in the database regardless, so every location must have a code.
                _ = b.Property<string?>( "Code" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "code" );

                _ = b.Property<string>( "CreatedBy" )
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "created_by" );

                _ = b.Property<DateTime>( "CreatedDate" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_date" )
                    .HasDefaultValueSql( "GETDATE()" );

                // Unlike Agency's Id, this Id is a plain nullable int with no identity, so any
                // value it holds comes from the code that writes it.
                _ = b.Property<int?>( "Id" )
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                _ = b.Property<bool>( "IsActive" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_active" );

                // Location names are required and limited to 40 characters, a much smaller limit
                // than the 1000 allowed for Agency names.
                _ = b.Property<string>( "Name" )
                    .IsRequired()
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "name" );

                // Each location code can appear only once. Deleting a location cascades to its
                // AgencyLocation rows through the relationship configured later.
                _ = b.HasKey( "Code" )
                     .HasName( "pk_location" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Location" );
            } );

            // Apartment stores its owned Address, CleaningFee and Price values in its own
            // Apartments row, as configured further down.
            _ = modelBuilder.Entity( "MIS.Domain.Apartments.Apartment", b =>
            {
                // Because Id has no ValueGeneratedOnAdd, EF sends whatever Guid the entity holds,
                // so the code that creates an apartment has to assign one.
                _ = b.Property<Guid>( "Id" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "id" );

                _ = b.Property<string>( "Amenities" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "amenities" );

                _ = b.Property<string>( "Description" )
                    .IsRequired()
                    .HasMaxLength( 2000 )
                    .HasColumnType( "nvarchar(2000)" )
                    .HasColumnName( "description" );

                // Nullable, so an apartment can be stored with no value here.
                _ = b.Property<DateTime?>( "LastBookedOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "last_booked_on_utc" );

                _ = b.Property<string>( "Name" )
                    .IsRequired()
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "name" );

                // Version acts as an optimistic concurrency check. EF adds its last-loaded value
                // to the WHERE clause of each UPDATE and DELETE for an apartment; if another
                // writer has changed it in the meantime, no row matches and SaveChanges throws
                // DbUpdateConcurrencyException. ValueGeneratedOnAddOrUpdate means EF does not
                // write the value itself but reads it back after each insert and update.
                _ = b.Property<long>( "Version" )
                    .IsConcurrencyToken()
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType( "bigint" )
                    .HasColumnName( "version" );

                // Apartments are keyed by their Guid, and bookings reference it through
                // apartment_id.
                _ = b.HasKey( "Id" )
                     .HasName( "pk_apartments" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Apartments" );
            } );

            // Booking keeps its five owned values (four amounts and a date range) in its own row,
            // and references both an apartment and a user.
            _ = modelBuilder.Entity( "MIS.Domain.Bookings.Booking", b =>
            {
                // This Guid key is not generated on add either, so the code creating a booking
                // must set it.
                _ = b.Property<Guid>( "Id" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "id" );

                // Foreign key to Apartment.Id. Deleting an apartment cascades to its bookings
                // through the relationship configured later.
                _ = b.Property<Guid>( "ApartmentId" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "apartment_id" );

                _ = b.Property<Guid>( "ApartmentsId" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "apartments_id" );

                _ = b.Property<DateTime?>( "CancelledOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "cancelled_on_utc" );

                _ = b.Property<DateTime?>( "CompletedOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "completed_on_utc" );

                _ = b.Property<DateTime?>( "ConfirmedOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "confirmed_on_utc" );

                // Non-nullable, so every booking carries a creation time. The other *_on_utc
                // columns are nullable and may stay empty.
                _ = b.Property<DateTime>( "CreatedOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_on_utc" );

                _ = b.Property<DateTime?>( "RejectedOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "rejected_on_utc" );

                // Stored as a plain int, so the database places no limit on which status values
                // are allowed.
                _ = b.Property<int>( "Status" )
                    .HasColumnType( "int" )
                    .HasColumnName( "status" );

                // Foreign key to Users.id. Deleting a user also deletes that user's bookings.
                _ = b.Property<Guid>( "UserId" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "user_id" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_bookings" );

                // Indexes on both foreign keys keep joins, and the cascading deletes from
                // Apartments and Users, from scanning the whole table.
                _ = b.HasIndex( "ApartmentId" )
                     .HasDatabaseName( "ix_bookings_apartment_id" );

                _ = b.HasIndex( "UserId" )
                     .HasDatabaseName( "ix_bookings_user_id" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Bookings" );
            } );

            // Menu forms a tree: each row may name a parent Menu through ParentId, as configured
            // in the relationship section further down.
            _ = modelBuilder.Entity( "MIS.Domain.Menu.Menu", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                // Declares Id as an IDENTITY column, so SQL Server assigns a number to each new
                // menu.
                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<int?>( "CreatedByUserID" )
                    .HasColumnType( "int" )
                    .HasColumnName( "created_by_user_id" );

                _ = b.Property<DateTime?>( "CreatedOnDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_on_date" );

                // Description, IconClass, MenuName, PageHeadText, Title and Url are all required
                // nvarchar(max) columns, so each menu must have a value in each of them, but an
                // empty string satisfies the requirement.
                _ = b.Property<string>( "Description" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "description" );

                _ = b.Property<bool>( "DisableLink" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "disable_link" );

                _ = b.Property<DateTime?>( "EndDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "end_date" );

                _ = b.Property<bool>( "HasBeenPublished" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "has_been_published" );

                _ = b.Property<string>( "IconClass" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "icon_class" );

                _ = b.Property<bool>( "IsDeleted" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_deleted" );

                _ = b.Property<bool>( "IsSecure" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_secure" );

                _ = b.Property<bool>( "IsVisible" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_visible" );

                _ = b.Property<int?>( "LastModifiedByUserID" )
                    .HasColumnType( "int" )
                    .HasColumnName( "last_modified_by_user_id" );

                _ = b.Property<DateTime?>( "LastModifiedOnDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "last_modified_on_date" );

                _ = b.Property<int>( "Level" )
                    .HasColumnType( "int" )
                    .HasColumnName( "level" );

                _ = b.Property<string>( "MenuName" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "menu_name" );

                _ = b.Property<int>( "MenuOrder" )
                    .HasColumnType( "int" )
                    .HasColumnName( "menu_order" );

                _ = b.Property<string>( "PageHeadText" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "page_head_text" );

                // A null ParentId marks a top-level menu. Otherwise it holds the id of another
                // Menu row, and the foreign key below makes sure that row exists.
                _ = b.Property<int?>( "ParentId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "parent_id" );

                _ = b.Property<bool>( "PermanentRedirect" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "permanent_redirect" );

                _ = b.Property<int?>( "RefreshInterval" )
                    .HasColumnType( "int" )
                    .HasColumnName( "refresh_interval" );

                _ = b.Property<DateTime?>( "StartDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "start_date" );

                _ = b.Property<string>( "Title" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "title" );

                _ = b.Property<string>( "Url" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "url" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_menus" );

                // Indexed so that a menu's children can be found by their ParentId without
                // scanning the table.
                _ = b.HasIndex( "ParentId" )
                     .HasDatabaseName( "ix_menus_parent_id" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Menus" );
            } );

            // MenuPermission ties a menu to an optional role and an optional user, with
            // AllowAccess recorded per row.
            _ = modelBuilder.Entity( "MIS.Domain.Menu.MenuPermission", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<bool>( "AllowAccess" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "allow_access" );

                _ = b.Property<int?>( "CreatedByUserID" )
                    .HasColumnType( "int" )
                    .HasColumnName( "created_by_user_id" );

                _ = b.Property<DateTime?>( "CreatedOnDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_on_date" );

                _ = b.Property<int?>( "LastModifiedByUserID" )
                    .HasColumnType( "int" )
                    .HasColumnName( "last_modified_by_user_id" );

                _ = b.Property<DateTime?>( "LastModifiedOnDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "last_modified_on_date" );

                // MenuID is required, while RoleID and UserID are nullable. A row can therefore
                // point at a role, a user, both or neither, and the schema does not demand either
                // one.
                _ = b.Property<int>( "MenuID" )
                    .HasColumnType( "int" )
                    .HasColumnName( "menu_id" );

                _ = b.Property<int?>( "RoleID" )
                    .HasColumnType( "int" )
                    .HasColumnName( "role_id" );

                // A nullable Guid, matching the uniqueidentifier key of Users.
                _ = b.Property<Guid?>( "UserID" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "user_id" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_menu_permissions" );

                // One index for each of the three foreign keys, used for lookups and for checking
                // the constraints when a referenced row is deleted.
                _ = b.HasIndex( "MenuID" )
                     .HasDatabaseName( "ix_menu_permissions_menu_id" );

                _ = b.HasIndex( "RoleID" )
                     .HasDatabaseName( "ix_menu_permissions_role_id" );

                _ = b.HasIndex( "UserID" )
                     .HasDatabaseName( "ix_menu_permissions_user_id" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "MenuPermissions" );
            } );

            // Merchant is keyed by an integer that has neither ValueGeneratedOnAdd nor an
            // identity, so each insert must carry an explicit id.
            _ = modelBuilder.Entity( "MIS.Domain.Merchant.Merchant", b =>
            {
                _ = b.Property<int>( "Id" )
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                // varchar(max) holds non-Unicode text, unlike the nvarchar columns beside it. The
                // same applies to logo and logo_img.
                _ = b.Property<string>( "Address" )
                    .HasColumnType( "varchar(max)" )
                    .HasColumnName( "address" );

                // Code is required, but it is not part of the key and no unique index is declared,
                // so two merchants may share a code.
                _ = b.Property<string>( "Code" )
                    .IsRequired()
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "code" );

                _ = b.Property<string>( "Email" )
                    .HasMaxLength( 255 )
                    .HasColumnType( "nvarchar(255)" )
                    .HasColumnName( "email" );

                _ = b.Property<string>( "Footer" )
                    .IsRequired()
                    .HasMaxLength( 255 )
                    .HasColumnType( "nvarchar(255)" )
                    .HasColumnName( "footer" );

                _ = b.Property<string>( "Logo" )
                    .HasColumnType( "varchar(max)" )
                    .HasColumnName( "logo" );

                _ = b.Property<string>( "LogoImg" )
                    .HasColumnType( "varchar(max)" )
                    .HasColumnName( "logo_img" );

                _ = b.Property<string>( "Name" )
                    .IsRequired()
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "name" );

                _ = b.Property<string>( "Phone" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "phone" );

                _ = b.Property<string>( "Phone2" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "phone2" );

                _ = b.Property<string>( "Site" )
                    .HasMaxLength( 255 )
                    .HasColumnType( "nvarchar(255)" )
                    .HasColumnName( "site" );

                // URL and Footer are required as well as Code and Name, so each merchant row must
                // supply all four.
                _ = b.Property<string>( "URL" )
                    .IsRequired()
                    .HasMaxLength( 255 )
                    .HasColumnType( "nvarchar(255)" )
                    .HasColumnName( "url" );

                // Merchants are keyed on Id, and no other entity in this model declares a
                // relationship to them.
                _ = b.HasKey( "Id" )
                     .HasName( "pk_merchant" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Merchant" );
            } );

            // Unlike the snake_case used elsewhere, Notification's column names keep the property
            // names exactly, as set by each HasColumnName.
            _ = modelBuilder.Entity( "MIS.Domain.Notifications.Notification", b =>
            {
                // The Guid key is not generated, so the code that creates a notification supplies
                // it.
                _ = b.Property<Guid>( "Id" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "id" );

                _ = b.Property<string>( "Body" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "Body" );

                _ = b.Property<DateTime>( "CreatedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "CreatedOn" );

                _ = b.Property<string>( "DeletedBy" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "DeletedBy" );

                _ = b.Property<DateTime?>( "DeletedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "DeletedOn" );

                _ = b.Property<DateTime?>( "DeliveredOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "DeliveredOn" );

                _ = b.Property<string>( "FromDisplayName" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "FromDisplayName" );

                _ = b.Property<string>( "FromEmail" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "FromEmail" );

                _ = b.Property<Guid?>( "FromUserId" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "FromUserId" );

                // IsDeleted, IsDelivered and IsRead are non-null bits, so every row has a definite
                // value for each.
                _ = b.Property<bool>( "IsDeleted" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "IsDeleted" );

                _ = b.Property<bool>( "IsDelivered" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "IsDelivered" );

                _ = b.Property<bool>( "IsRead" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "IsRead" );

                // ParentId is a nullable int with no relationship declared, so the database does
                // not check that it refers to any row.
                _ = b.Property<int?>( "ParentId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "ParentId" );

                _ = b.Property<DateTime?>( "SendOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "SendOn" );

                _ = b.Property<string>( "Subject" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "Subject" );

                _ = b.Property<string>( "ToDisplayName" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "ToDisplayName" );

                _ = b.Property<string>( "ToEmail" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "ToEmail" );

                _ = b.Property<Guid?>( "ToUserId" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "ToUserId" );

                // Notifications are keyed on their Guid, and no relationship is declared to or
                // from this table.
                _ = b.HasKey( "Id" )
                     .HasName( "pk_notifications" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Notifications" );
            } );

            // Address sits in the Registration schema. The property Id is stored in a column named
            // AddressId.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.Address.Address", b =>
            {
                // Queries use the property name Id, while the SQL generated for them uses the
                // AddressId column. The column is an identity.
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "AddressId" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<string>( "Address1" )
                    .HasMaxLength( 500 )
                    .HasColumnType( "nvarchar(500)" )
                    .HasColumnName( "address1" );

                _ = b.Property<string>( "Address2" )
                    .HasMaxLength( 500 )
                    .HasColumnType( "nvarchar(500)" )
                    .HasColumnName( "address2" );

                _ = b.Property<string>( "City" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "city" );

                // LgaId, RevenueOfficeId and TownId are nullable ints with no relationships
                // declared, so the database does not check that they match existing rows.
                _ = b.Property<int?>( "LgaId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "lga_id" );

                _ = b.Property<string>( "PostalAddress" )
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "postal_address" );

                _ = b.Property<int?>( "RevenueOfficeId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "revenue_office_id" );

                _ = b.Property<int?>( "TownId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "town_id" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_address" );

                // The second argument places the table in the Registration schema rather than the
                // default schema.
                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Address", "Registration" );
            } );

            // IndividualContact, also in Registration. Its Id property is likewise stored in an
            // AddressId identity column.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.IndividualContact.IndividualContact", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "AddressId" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                // Required and at most 50 characters. No relationship to Taxpayer is declared, so
                // no foreign key checks the value.
                _ = b.Property<string>( "TaxPayerReferenceNumber" )
                    .IsRequired()
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "tax_payer_reference_number" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_individual_contact" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "IndividualContact", "Registration" );
            } );

            // LGA sits in the Setting schema. Its Id is stored in an identity column named LgaId.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.LGA.LGA", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "LgaId" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                // LgaCode, LgaName and State are required. No unique index is declared, so
                // duplicate codes are not rejected by the database.
                _ = b.Property<string>( "LgaCode" )
                    .IsRequired()
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "lga_code" );

                _ = b.Property<string>( "LgaName" )
                    .IsRequired()
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "lga_name" );

                _ = b.Property<string>( "State" )
                    .IsRequired()
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "state" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_lga" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "LGA", "Setting" );
            } );

            // OrganizationalContact lives in the Registration schema, using the table and key
            // names given below. Its Id is an identity stored as AddressId.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.OrganizationalContact.OrganizationalContact", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "AddressId" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                // Required and at most 50 characters, with no foreign key declared.
                _ = b.Property<string>( "TaxAgentReferenceNumber" )
                    .IsRequired()
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "tax_agent_reference_number" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_organizatiocontact" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Organizatiocontact", "Registration" );
            } );

            // RevenueOffice sits in the Setting schema. Its identity Id is stored in the
            // RevenueOfficeId column, and all descriptive columns are optional.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.RevenueOffice.RevenueOffice", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "RevenueOfficeId" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<string>( "MerchantCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "merchant_code" );

                _ = b.Property<string>( "RevenueOfficeAddress" )
                    .HasMaxLength( 500 )
                    .HasColumnType( "nvarchar(500)" )
                    .HasColumnName( "revenue_office_address" );

                _ = b.Property<string>( "RevenueOfficeCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "revenue_office_code" );

                _ = b.Property<string>( "RevenueOfficeEmailAddress" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "revenue_office_email_address" );

                _ = b.Property<string>( "RevenueOfficeName" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "revenue_office_name" );

                _ = b.Property<string>( "RevenueOfficeTelephone" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "revenue_office_telephone" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_revenue_office" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "RevenueOffice", "Setting" );
            } );

            // TaxAgent is keyed by a string held in the TaxAgentReferenceNumber column and can
            // belong to an Agency through agency_code.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.TaxAgent.TaxAgent", b =>
            {
                // nvarchar(450) keeps the key within SQL Server's 900-byte key limit.
                // ValueGeneratedOnAdd marks the key as generated when a row is added.
                _ = b.Property<string>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "nvarchar(450)" )
                    .HasColumnName( "TaxAgentReferenceNumber" );

                _ = b.Property<string>( "Abbrev" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "abbrev" );

                // No max length is set on the property, but the column type is nvarchar(40),
                // matching Agency.Code so the foreign key below is valid.
                _ = b.Property<string>( "AgencyCode" )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "agency_code" );

                _ = b.Property<string>( "AppName" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "app_name" );

                _ = b.Property<string>( "BranchName" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "branch_name" );

                _ = b.Property<string>( "BusinessOwnership" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "business_ownership" );

                _ = b.Property<string>( "BusinessType" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "business_type" );

                _ = b.Property<string>( "ChannelCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "channel_code" );

                _ = b.Property<string>( "CreatedBy" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "created_by" );

                _ = b.Property<DateTime?>( "DateCreated" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "date_created" );

                _ = b.Property<DateTime?>( "DateModified" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "date_modified" );

                _ = b.Property<string>( "Director1" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "director1" );

                _ = b.Property<string>( "Director2" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "director2" );

                _ = b.Property<string>( "Email" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "email" );

                _ = b.Property<string>( "FinalUTIN" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "final_utin" );

                // These bool properties map to non-null bit columns, whereas the Taxpayer entity
                // uses bool? for several similarly named flags, making those columns nullable.
                _ = b.Property<bool>( "IsActive" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_active" );

                _ = b.Property<bool>( "IsAttendantTo" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_attendant_to" );

                _ = b.Property<bool>( "IsDownloadedToPDMS" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_downloaded_to_pdms" );

                _ = b.Property<bool>( "IsModified" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_modified" );

                _ = b.Property<bool>( "IsParent" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_parent" );

                _ = b.Property<bool>( "IsPrimary" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_primary" );

                _ = b.Property<string>( "IsRegConfirmed" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "is_reg_confirmed" );

                _ = b.Property<string>( "Ispulled" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "ispulled" );

                _ = b.Property<string>( "JTBTin" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "jtb_tin" );

                _ = b.Property<string>( "LandLine" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "land_line" );

                _ = b.Property<string>( "MerchantCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "merchant_code" );

                _ = b.Property<string>( "MobileLine" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "mobile_line" );

                _ = b.Property<string>( "NIN" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "nin" );

                _ = b.Property<string>( "OrganizationName" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "organization_name" );

                _ = b.Property<string>( "ParentTaxAgentTIN" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "parent_tax_agent_tin" );

                _ = b.Property<string>( "ReclassificationUpdated" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "reclassification_updated" );

                _ = b.Property<string>( "RegTypeCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "reg_type_code" );

                _ = b.Property<DateTime?>( "RegistrationDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "registration_date" );

                _ = b.Property<string>( "RegistrationNumber" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "registration_number" );

                _ = b.Property<string>( "StaffNumber" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "staff_number" );

                _ = b.Property<string>( "TaxAgentTIN" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "tax_agent_tin" );

                // The key is the reference-number string. The index on AgencyCode serves the
                // relationship to Agency configured later.
                _ = b.HasKey( "Id" )
                     .HasName( "pk_tax_agent" );

                _ = b.HasIndex( "AgencyCode" )
                     .HasDatabaseName( "ix_tax_agent_agency_code" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "TaxAgent", "Registration" );
            } );

            // Taxpayer lives in the Registration schema and is keyed by a string stored in the
            // TaxPayerReferenceNumber column.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.Taxpayer.Taxpayer", b =>
            {
                // nvarchar(100) with no value generation, so the code that creates a taxpayer has
                // to supply the reference number.
                _ = b.Property<string>( "Id" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "TaxPayerReferenceNumber" );

                _ = b.Property<string>( "AppName" )
                    .HasColumnType( "varchar(max)" )
                    .HasColumnName( "app_name" );

                _ = b.Property<int?>( "BusinessTypeId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "business_type_id" );

                _ = b.Property<string>( "ChannelCode" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "channel_code" );

                // A non-nullable int, so every row stores a value, which is 0 when the property
                // was never set in code.
                _ = b.Property<int>( "ClassOfEmployeeId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "class_of_employee_id" );

                _ = b.Property<string?>( "CountryCode" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "country_code" );

                _ = b.Property<string>( "CourtesyTitle" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "courtesy_title" );

                _ = b.Property<string>( "CreatedBy" )
                    .HasMaxLength( 500 )
                    .HasColumnType( "nvarchar(500)" )
                    .HasColumnName( "created_by" );

                _ = b.Property<DateTime?>( "DateCreated" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "date_created" );

                _ = b.Property<DateTime?>( "DateModified" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "date_modified" );

                _ = b.Property<DateTime?>( "DateOfBirth" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "date_of_birth" );

                _ = b.Property<string?>( "Email" )
                    .HasColumnType( "varchar(max)" )
                    .HasColumnName( "email" );

                _ = b.Property<string>( "EmployeeName" )
                    .HasMaxLength( 500 )
                    .HasColumnType( "nvarchar(500)" )
                    .HasColumnName( "employee_name" );

                _ = b.Property<string?>( "EmploymentAddress" )
                    .HasColumnType( "varchar(max)" )
                    .HasColumnName( "employment_address" );

                _ = b.Property<int?>( "EmploymentType" )
                    .HasColumnType( "int" )
                    .HasColumnName( "employment_type" );

                _ = b.Property<string>( "FinalUTIN" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "final_utin" );

                _ = b.Property<string>( "FirstName" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "first_name" );

                _ = b.Property<int?>( "GenderId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "gender_id" );

                // The bool? flags map to nullable bit columns, so each can be true, false or
                // unknown (NULL).
                _ = b.Property<bool?>( "IsActive" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_active" );

                _ = b.Property<bool?>( "IsAttendentto" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_attendentto" );

                // IsDownloadedToPDMS is a plain bool, so unlike the nullable flags around it, it
                // is always true or false.
                _ = b.Property<bool>( "IsDownloadedToPDMS" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_downloaded_to_pdms" );

                _ = b.Property<bool?>( "IsModified" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_modified" );

                _ = b.Property<bool?>( "IsPramary" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_pramary" );

                _ = b.Property<bool?>( "IsPulled" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_pulled" );

                _ = b.Property<bool?>( "IsRegConfirmed" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_reg_confirmed" );

                _ = b.Property<string>( "JTBTin" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "jtb_tin" );

                _ = b.Property<int?>( "MaritalStatusId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "marital_status_id" );

                _ = b.Property<string>( "MerchantCode" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "merchant_code" );

                _ = b.Property<string>( "Occupation" )
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "occupation" );

                _ = b.Property<string?>( "OtherName" )
                    .HasMaxLength( 1000 )
                    .HasColumnType( "nvarchar(1000)" )
                    .HasColumnName( "other_name" );

                _ = b.Property<string>( "PayerUtin" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "payer_utin" );

                _ = b.Property<string>( "RegTypeCode" )
                    .HasMaxLength( 40 )
                    .HasColumnType( "nvarchar(40)" )
                    .HasColumnName( "reg_type_code" );

                _ = b.Property<string>( "RelationShipReferenceNumber" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "relation_ship_reference_number" );

                _ = b.Property<string>( "StaffNumber" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "staff_number" );

                _ = b.Property<string>( "Surname" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "surname" );

                // Unlike the other columns here, this one keeps the PascalCase name
                // TaxAgentReferenceNumber. No relationship to TaxAgent is declared, so no foreign
                // key checks it.
                _ = b.Property<string>( "TaxAgentReferenceNumber" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "TaxAgentReferenceNumber" );

                // Taxpayers are keyed on the reference-number string, and no relationships to or
                // from this table are declared.
                _ = b.HasKey( "Id" )
                     .HasName( "pk_taxpayer" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Taxpayer", "Registration" );
            } );

            // TaxpayerPayerRegArchive as it stands after Up: keyed by UTIN in the Report schema.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.TaxpayerPayerRegArchive", b =>
            {
                // The property Id maps to the UTIN column as nvarchar(450). This is the same name,
                // type and non-null setting that Up's AlterColumn gives the column, so model and
                // database agree.
                _ = b.Property<string>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "nvarchar(450)" )
                    .HasColumnName( "UTIN" );

                _ = b.Property<string>( "Address" )
                    .HasMaxLength( 500 )
                    .HasColumnType( "nvarchar(500)" )
                    .HasColumnName( "address" );

                _ = b.Property<string>( "CACNumber" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "cac_number" );

                _ = b.Property<DateTime?>( "DateCreated" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "date_created" );

                _ = b.Property<string>( "Email" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "email" );

                // IsActive is nullable, unlike the non-null is_active columns on Agency, Location
                // and TaxAgent.
                _ = b.Property<bool?>( "IsActive" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_active" );

                _ = b.Property<string>( "JTBTin" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "jtb_tin" );

                _ = b.Property<int?>( "LgaId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "lga_id" );

                _ = b.Property<string>( "LgaName" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "lga_name" );

                _ = b.Property<string>( "MerchantCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "merchant_code" );

                _ = b.Property<string>( "PayerName" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "payer_name" );

                _ = b.Property<string>( "PayerType" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "payer_type" );

                _ = b.Property<string>( "RegTypeCode" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "reg_type_code" );

                _ = b.Property<int?>( "RevenueOfficeId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "revenue_office_id" );

                _ = b.Property<string>( "RevenueOfficeName" )
                    .HasMaxLength( 100 )
                    .HasColumnType( "nvarchar(100)" )
                    .HasColumnName( "revenue_office_name" );

                _ = b.Property<string>( "StaffNumber" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "staff_number" );

                // Stored here as plain text of up to 50 characters, with no foreign key to
                // TaxAgent.
                _ = b.Property<string>( "TaxAgentReferenceNumber" )
                    .HasMaxLength( 50 )
                    .HasColumnType( "nvarchar(50)" )
                    .HasColumnName( "tax_agent_reference_number" );

                _ = b.Property<string>( "TelephoneNumber" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "telephone_number" );

                // Uses the constraint name that Up drops and re-adds, now placed on the UTIN
                // column.
                _ = b.HasKey( "Id" )
                     .HasName( "pk_taxpayer_payer_reg_archive" );

                // Maps to the Report schema, the same schema that every operation in Up and Down
                // targets.
                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "TaxpayerPayerRegArchive", "Report" );
            } );

            // Telephone sits in the Setting schema, keyed by a reference-number string, with up to
            // three phone numbers per row.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.Telephone.Telephone", b =>
            {
                // The key is stored in TaxPayerReferenceNumber, so each reference number can have
                // only one Telephone row.
                _ = b.Property<string>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "nvarchar(450)" )
                    .HasColumnName( "TaxPayerReferenceNumber" );

                _ = b.Property<bool>( "IsModified" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_modified" );

                _ = b.Property<string>( "PhoneNo1" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "phone_no1" );

                _ = b.Property<string>( "PhoneNo2" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "phone_no2" );

                _ = b.Property<string>( "PhoneNo3" )
                    .HasMaxLength( 20 )
                    .HasColumnType( "nvarchar(20)" )
                    .HasColumnName( "phone_no3" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_telephone" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Telephone", "Setting" );
            } );

            // Permission has an integer key that is not generated, so its rows, including the
            // seeded one, carry explicit ids.
            _ = modelBuilder.Entity( "MIS.Domain.Users.Permission", b =>
            {
                _ = b.Property<int>( "Id" )
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                // Required nvarchar(max). No unique index is declared, so the database does not
                // prevent two permissions with the same name.
                _ = b.Property<string>( "Name" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "name" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_permissions" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Permissions" );

                // Seeds permission 1 named "users:read". Seed rows must state their key, and
                // because Id is not generated, the value 1 is inserted as given. EF Core expresses
                // any later change to this object as UpdateData or DeleteData operations in a
                // migration.
                _ = b.HasData( new
                {
                    Id = 1,
                    Name = "users:read"
                } );
            } );

            // Role has an identity key and audit columns, and is seeded with eight system roles
            // below.
            _ = modelBuilder.Entity( "MIS.Domain.Users.Role", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                // Because Id is an identity, inserting the seeded rows with explicit ids 1 to 8
                // requires IDENTITY_INSERT, which EF Core migrations turn on around such inserts
                // on SQL Server.
                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<string>( "CreatedBy" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "created_by" );

                // created_on is nullable datetime2, one of the two columns that Up and Down
                // rewrite for each seeded role.
                _ = b.Property<DateTime?>( "CreatedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_on" );

                _ = b.Property<string>( "Description" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "description" );

                _ = b.Property<bool?>( "IsAutoAssigned" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_auto_assigned" );

                _ = b.Property<bool?>( "IsSystem" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_system" );

                _ = b.Property<string>( "ModifiedBy" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "modified_by" );

                // modified_on is the second column those UpdateData calls write.
                _ = b.Property<DateTime?>( "ModifiedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "modified_on" );

                _ = b.Property<string>( "Name" )
                    .IsRequired()
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "name" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_roles" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Roles" );

                // Eight seeded roles with ids 1 to 8. All have IsSystem true, CreatedBy and
                // ModifiedBy "System", and matching Name and Description; only id 4 has
                // IsAutoAssigned true. The timestamps are the exact literals Up writes. Editing
                // any of these values changes the seed data the model describes, and EF Core
                // records such a change as UpdateData calls like those in Up and Down.
                _ = b.HasData( new
                {
                    Id = 1,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "Super User",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "Super User"
                }, new
                {
                    Id = 2,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "All Users",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "All Users"
                }, new
                {
                    Id = 3,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "Super Admin",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "Super Admin"
                }, new
                {
                    Id = 4,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "Registered Users",
                    IsAutoAssigned = true,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "Registered Users"
                }, new
                {
                    Id = 5,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "System Admin",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "System Admin"
                }, new
                {
                    Id = 6,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "Ministry Admin",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "Ministry Admin"
                }, new
                {
                    Id = 7,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "Ministry Branch Admin",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "Ministry Branch Admin"
                }, new
                {
                    Id = 8,
                    CreatedBy = "System",
                    CreatedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Description = "Ministry Branch User",
                    IsAutoAssigned = false,
                    IsSystem = true,
                    ModifiedBy = "System",
                    ModifiedOn = new DateTime( 2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local ).AddTicks( 1841 ),
                    Name = "Ministry Branch User"
                } );
            } );

            // RolePermission joins roles and permissions, and has no key of its own beyond the
            // pair of ids.
            _ = modelBuilder.Entity( "MIS.Domain.Users.RolePermission", b =>
            {
                _ = b.Property<int>( "RoleId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "role_id" );

                _ = b.Property<int>( "PermissionId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "permission_id" );

                // With the composite key, each role-permission pair can be stored only once. Its
                // index leads with RoleId, so lookups by role use it directly.
                _ = b.HasKey( "RoleId", "PermissionId" )
                     .HasName( "pk_role_permissions" );

                // Lookups and cascading deletes that start from a Permission need this index,
                // because the composite key begins with RoleId.
                _ = b.HasIndex( "PermissionId" )
                     .HasDatabaseName( "ix_role_permissions_permission_id" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "RolePermissions" );
            } );

            // User is keyed by a Guid that is not generated, so the code that creates a user
            // supplies it.
            _ = modelBuilder.Entity( "MIS.Domain.Users.User", b =>
            {
                _ = b.Property<Guid>( "Id" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "id" );

                _ = b.Property<string>( "BranchID" )
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "branch_id" );

                _ = b.Property<string>( "CreatedBy" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "created_by" );

                _ = b.Property<DateTime>( "CreatedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_on" );

                _ = b.Property<string>( "DeletedBy" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "deleted_by" );

                _ = b.Property<DateTime?>( "DeletedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "deleted_on" );

                _ = b.Property<string>( "DisplayName" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "display_name" );

                // Required, and at most 400 characters, which is 800 bytes and fits within the
                // index key limit needed by the unique index below.
                _ = b.Property<string>( "Email" )
                    .IsRequired()
                    .HasMaxLength( 400 )
                    .HasColumnType( "nvarchar(400)" )
                    .HasColumnName( "email" );

                _ = b.Property<string>( "FirstName" )
                    .IsRequired()
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "first_name" );

                // nvarchar(450) rather than nvarchar(max), because an nvarchar(max) column cannot
                // be an index key and the unique index below needs one.
                _ = b.Property<string>( "IdentityId" )
                    .HasColumnType( "nvarchar(450)" )
                    .HasColumnName( "identity_id" );

                _ = b.Property<bool>( "IsDeleted" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "is_deleted" );

                _ = b.Property<string>( "LastIPAddress" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "last_ip_address" );

                _ = b.Property<DateTime?>( "LastLoginOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "last_login_on" );

                _ = b.Property<string>( "LastName" )
                    .IsRequired()
                    .HasMaxLength( 200 )
                    .HasColumnType( "nvarchar(200)" )
                    .HasColumnName( "last_name" );

                _ = b.Property<string>( "ModifiedBy" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "modified_by" );

                _ = b.Property<DateTime?>( "ModifiedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "modified_on" );

                _ = b.Property<string>( "PhoneNumber" )
                    .HasMaxLength( 400 )
                    .HasColumnType( "nvarchar(400)" )
                    .HasColumnName( "phone_number" );

                _ = b.Property<bool>( "SuppressNotification" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "suppress_notification" );

                _ = b.Property<string>( "TwoFactorCode" )
                    .HasMaxLength( 150 )
                    .HasColumnType( "nvarchar(150)" )
                    .HasColumnName( "two_factor_code" );

                _ = b.Property<DateTime?>( "TwoFactorExpiry" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "two_factor_expiry" );

                _ = b.Property<bool>( "TwoFactorRequired" )
                    .HasColumnType( "bit" )
                    .HasColumnName( "two_factor_required" );

                // Required but nvarchar(max), so it cannot be indexed, and the database does not
                // enforce unique usernames.
                _ = b.Property<string>( "Username" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "username" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_users" );

                // A second user with an existing email is rejected by the database. Whether
                // differences in letter case count as different depends on the column's collation.
                _ = b.HasIndex( "Email" )
                     .IsUnique()
                     .HasDatabaseName( "ix_users_email" );

                // Without the filter, a SQL Server unique index treats NULLs as equal, so only one
                // user could lack an identity_id. For example, two users with NULL are both
                // accepted here, but two with the same non-null value are rejected.
                _ = b.HasIndex( "IdentityId" )
                     .IsUnique()
                     .HasDatabaseName( "ix_users_identity_id" )
                     .HasFilter( "[identity_id] IS NOT NULL" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "Users" );
            } );

            // UserRole has its own identity Id instead of a composite key. No unique index covers
            // the user-role pair, so the same pair can appear in more than one row, for example
            // with different effective and expiry dates.
            _ = modelBuilder.Entity( "MIS.Domain.Users.UserRole", b =>
            {
                _ = b.Property<int>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "int" )
                    .HasColumnName( "id" );

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn( b.Property<int>( "Id" ) );

                _ = b.Property<string>( "CreatedBy" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "created_by" );

                _ = b.Property<DateTime?>( "CreatedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "created_on" );

                _ = b.Property<DateTime?>( "EffectiveDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "effective_date" );

                _ = b.Property<DateTime?>( "ExpiryDate" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "expiry_date" );

                _ = b.Property<string>( "ModifiedBy" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "modified_by" );

                _ = b.Property<DateTime?>( "ModifiedOn" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "modified_on" );

                _ = b.Property<int>( "RoleId" )
                    .HasColumnType( "int" )
                    .HasColumnName( "role_id" );

                _ = b.Property<Guid>( "UserId" )
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "user_id" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_user_roles" );

                // These two indexes serve lookups by role and by user, and the cascading deletes
                // from Roles and Users.
                _ = b.HasIndex( "RoleId" )
                     .HasDatabaseName( "ix_user_roles_role_id" );

                _ = b.HasIndex( "UserId" )
                     .HasDatabaseName( "ix_user_roles_user_id" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "UserRoles" );
            } );

            // OutboxMessage maps to the outbox_messages table in the default schema and holds a
            // type name, its content, an occurrence time and optional processing details.
            _ = modelBuilder.Entity( "MIS.Infrastructure.Outbox.OutboxMessage", b =>
            {
                // Because the Guid key is ValueGeneratedOnAdd, EF Core generates it when a message
                // is added while the property still holds Guid.Empty.
                _ = b.Property<Guid>( "Id" )
                    .ValueGeneratedOnAdd()
                    .HasColumnType( "uniqueidentifier" )
                    .HasColumnName( "id" );

                _ = b.Property<string>( "Content" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "content" );

                _ = b.Property<string?>( "Error" )
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "error" );

                _ = b.Property<DateTime>( "OccurredOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "occurred_on_utc" );

                // Nullable, so a message can be stored before any processing time has been
                // recorded. The error column is nullable as well.
                _ = b.Property<DateTime?>( "ProcessedOnUtc" )
                    .HasColumnType( "datetime2" )
                    .HasColumnName( "processed_on_utc" );

                _ = b.Property<string>( "Type" )
                    .IsRequired()
                    .HasColumnType( "nvarchar(max)" )
                    .HasColumnName( "type" );

                _ = b.HasKey( "Id" )
                     .HasName( "pk_outbox_messages" );

                _ = RelationalEntityTypeBuilderExtensions.ToTable( b, "outbox_messages" );
            } );

            // Relationships are declared in a second pass over the entity types, after every type
            // and its key have been defined above.
            _ = modelBuilder.Entity( "MIS.Domain.Agency.AgencyLocation", b =>
            {
                // Required foreign key from AgencyLocation to Agency with cascade delete, so
                // deleting an agency removes its AgencyLocation rows. Passing null as the
                // navigation and using WithMany() without a collection means neither class exposes
                // the link as a property.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Agency.Agency", null )
                        .WithMany()
                        .HasForeignKey( "AgencyCode" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_agency_location_agency_agency_code" );

                // The same setup for Location. Both cascades end at AgencyLocation but start from
                // different tables, so SQL Server accepts both.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Agency.Location", null )
                        .WithMany()
                        .HasForeignKey( "LocationCode" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_agency_location_location_location_code" );
            } );

            // Configures the values that Apartment owns. All three are stored in the Apartments
            // table itself.
            _ = modelBuilder.Entity( "MIS.Domain.Apartments.Apartment", b =>
            {
                // Address is an owned type split into the Apartments row, with its columns
                // prefixed address_.
                b.OwnsOne( "MIS.Domain.Apartments.Address", "Address", b1 =>
                {
                    // The owned key ApartmentId maps to the same "id" column as Apartment.Id,
                    // which is what places the owned values in the owner's row.
                    _ = b1.Property<Guid>( "ApartmentId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<string>( "City" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "address_city" );

                    _ = b1.Property<string>( "Country" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "address_country" );

                    _ = b1.Property<string>( "State" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "address_state" );

                    _ = b1.Property<string>( "Street" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "address_street" );

                    _ = b1.Property<string>( "ZipCode" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "address_zip_code" );

                    // Keys the owned part by the owner's id, so there is exactly one Address per
                    // apartment.
                    _ = b1.HasKey( "ApartmentId" );

                    _ = b1.ToTable( "Apartments" );

                    // The ownership link is a foreign key from the owned part to its owner on the
                    // shared id column, and it carries the constraint name given here.
                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "ApartmentId" ), "fk_apartments_apartments_id" );
                } );

                // Money is owned twice by Apartment, as CleaningFee and as Price. Different column
                // prefixes keep the two values apart in the same row.
                b.OwnsOne( "MIS.Domain.Shared.Money", "CleaningFee", b1 =>
                {
                    _ = b1.Property<Guid>( "ApartmentId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    // decimal(18,2) holds up to 16 digits before the decimal point and exactly 2
                    // after it.
                    _ = b1.Property<decimal>( "Amount" )
                        .HasColumnType( "decimal(18,2)" )
                        .HasColumnName( "cleaning_fee_amount" );

                    _ = b1.Property<string>( "Currency" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "cleaning_fee_currency" );

                    _ = b1.HasKey( "ApartmentId" );

                    _ = b1.ToTable( "Apartments" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "ApartmentId" ), "fk_apartments_apartments_id" );
                } );

                // Price uses the same Money shape, with columns prefixed price_.
                b.OwnsOne( "MIS.Domain.Shared.Money", "Price", b1 =>
                {
                    _ = b1.Property<Guid>( "ApartmentId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<decimal>( "Amount" )
                        .HasColumnType( "decimal(18,2)" )
                        .HasColumnName( "price_amount" );

                    _ = b1.Property<string>( "Currency" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "price_currency" );

                    _ = b1.HasKey( "ApartmentId" );

                    _ = b1.ToTable( "Apartments" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "ApartmentId" ), "fk_apartments_apartments_id" );
                } );

                // Marks the three owned values as required, so each apartment is saved with all of
                // them and their columns stay NOT NULL.
                _ = b.Navigation( "Address" )
                     .IsRequired();

                _ = b.Navigation( "CleaningFee" )
                     .IsRequired();

                _ = b.Navigation( "Price" )
                     .IsRequired();
            } );

            // Booking's relationships: it depends on both an Apartment and a User, and owns five
            // values stored in the Bookings row.
            _ = modelBuilder.Entity( "MIS.Domain.Bookings.Booking", b =>
            {
                // Deleting an apartment cascades to its bookings. The relationship is required, so
                // every booking must point at an existing apartment.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Apartments.Apartment", null )
                        .WithMany()
                        .HasForeignKey( "ApartmentId" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_bookings_apartments_apartment_id" );

                // Deleting a user cascades to their bookings, just as it cascades to their
                // UserRoles rows.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.User", null )
                        .WithMany()
                        .HasForeignKey( "UserId" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_bookings_users_user_id" );

                // AmenitiesUpCharge is a Money value whose amount and currency live in the
                // Bookings row under the amenities_up_charge_ prefix.
                b.OwnsOne( "MIS.Domain.Shared.Money", "AmenitiesUpCharge", b1 =>
                {
                    _ = b1.Property<Guid>( "BookingId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<decimal>( "Amount" )
                        .HasColumnType( "decimal(18,2)" )
                        .HasColumnName( "amenities_up_charge_amount" );

                    _ = b1.Property<string>( "Currency" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "amenities_up_charge_currency" );

                    _ = b1.HasKey( "BookingId" );

                    _ = b1.ToTable( "Bookings" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "BookingId" ), "fk_bookings_bookings_id" );
                } );

                // CleaningFee is stored in Bookings with the same column names it uses in
                // Apartments. The two tables are separate, so the names do not clash.
                b.OwnsOne( "MIS.Domain.Shared.Money", "CleaningFee", b1 =>
                {
                    _ = b1.Property<Guid>( "BookingId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<decimal>( "Amount" )
                        .HasColumnType( "decimal(18,2)" )
                        .HasColumnName( "cleaning_fee_amount" );

                    _ = b1.Property<string>( "Currency" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "cleaning_fee_currency" );

                    _ = b1.HasKey( "BookingId" );

                    _ = b1.ToTable( "Bookings" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "BookingId" ), "fk_bookings_bookings_id" );
                } );

                // PriceForPeriod is another Money value, prefixed price_for_period_.
                b.OwnsOne( "MIS.Domain.Shared.Money", "PriceForPeriod", b1 =>
                {
                    _ = b1.Property<Guid>( "BookingId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<decimal>( "Amount" )
                        .HasColumnType( "decimal(18,2)" )
                        .HasColumnName( "price_for_period_amount" );

                    _ = b1.Property<string>( "Currency" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "price_for_period_currency" );

                    _ = b1.HasKey( "BookingId" );

                    _ = b1.ToTable( "Bookings" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "BookingId" ), "fk_bookings_bookings_id" );
                } );

                // TotalPrice is the last of Booking's four Money values, prefixed total_price_.
                b.OwnsOne( "MIS.Domain.Shared.Money", "TotalPrice", b1 =>
                {
                    _ = b1.Property<Guid>( "BookingId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<decimal>( "Amount" )
                        .HasColumnType( "decimal(18,2)" )
                        .HasColumnName( "total_price_amount" );

                    _ = b1.Property<string>( "Currency" )
                        .IsRequired()
                        .HasColumnType( "nvarchar(max)" )
                        .HasColumnName( "total_price_currency" );

                    _ = b1.HasKey( "BookingId" );

                    _ = b1.ToTable( "Bookings" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "BookingId" ), "fk_bookings_bookings_id" );
                } );

                // Duration is a DateRange stored as two date columns. DateOnly maps to SQL date,
                // so no time of day is kept.
                b.OwnsOne( "MIS.Domain.Bookings.DateRange", "Duration", b1 =>
                {
                    _ = b1.Property<Guid>( "BookingId" )
                        .HasColumnType( "uniqueidentifier" )
                        .HasColumnName( "id" );

                    _ = b1.Property<DateOnly>( "End" )
                        .HasColumnType( "date" )
                        .HasColumnName( "duration_end" );

                    _ = b1.Property<DateOnly>( "Start" )
                        .HasColumnType( "date" )
                        .HasColumnName( "duration_start" );

                    _ = b1.HasKey( "BookingId" );

                    _ = b1.ToTable( "Bookings" );

                    _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b1.WithOwner()
                        .HasForeignKey( "BookingId" ), "fk_bookings_bookings_id" );
                } );

                // All five owned values on Booking are required, so each booking row carries every
                // amount, every currency and both dates.
                _ = b.Navigation( "AmenitiesUpCharge" )
                     .IsRequired();

                _ = b.Navigation( "CleaningFee" )
                     .IsRequired();

                _ = b.Navigation( "Duration" )
                     .IsRequired();

                _ = b.Navigation( "PriceForPeriod" )
                     .IsRequired();

                _ = b.Navigation( "TotalPrice" )
                     .IsRequired();
            } );

            // Self-reference from Menu to Menu. No OnDelete is given and the link is optional, so
            // the database does not cascade: deleting a menu that still has children fails unless
            // EF has loaded those children and set their ParentId to null.
            _ = modelBuilder.Entity( "MIS.Domain.Menu.Menu", b =>
            {
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Menu.Menu", "ParentMenu" )
                        .WithMany( "ChildMenus" )
                        .HasForeignKey( "ParentId" ),
                    "fk_menus_menus_parent_id" );

                // ParentMenu is the navigation used to reach the parent; its inverse collection,
                // ChildMenus, is declared near the end.
                _ = b.Navigation( "ParentMenu" );
            } );

            _ = modelBuilder.Entity( "MIS.Domain.Menu.MenuPermission", b =>
            {
                // Deleting a menu cascades to its MenuPermission rows. The relationship is
                // required, so every permission row must point at an existing menu.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Menu.Menu", "Menu" )
                        .WithMany( "MenuPermissions" )
                        .HasForeignKey( "MenuID" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_menu_permissions_menus_menu_id" );

                // Optional link to Role with no OnDelete, so deleting a role that still has
                // MenuPermission rows is not cascaded by the database.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.Role", "Role" )
                        .WithMany()
                        .HasForeignKey( "RoleID" ),
                    "fk_menu_permissions_roles_role_id" );

                // Optional link to User, with the same non-cascading delete behaviour.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.User", "User" )
                        .WithMany()
                        .HasForeignKey( "UserID" ),
                    "fk_menu_permissions_users_user_id" );

                _ = b.Navigation( "Menu" );

                _ = b.Navigation( "Role" );

                _ = b.Navigation( "User" );
            } );

            // Optional link from TaxAgent to Agency through AgencyCode, exposed on Agency as
            // TaxAgents. It does not cascade, so a tax agent may have a null agency code.
            _ = modelBuilder.Entity( "MIS.Domain.PayerRegistration.TaxAgent.TaxAgent", b =>
            {
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Agency.Agency", null )
                        .WithMany( "TaxAgents" )
                        .HasForeignKey( "AgencyCode" ),
                    "fk_tax_agent_agency_agency_code" );
            } );

            _ = modelBuilder.Entity( "MIS.Domain.Users.RolePermission", b =>
            {
                // Deleting a permission removes its RolePermission rows.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.Permission", "Permission" )
                        .WithMany( "RolePermissions" )
                        .HasForeignKey( "PermissionId" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_role_permissions_permissions_permission_id" );

                // Deleting a role removes its RolePermission rows as well, so a join row never
                // outlives either side.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.Role", "Role" )
                        .WithMany( "RolePermissions" )
                        .HasForeignKey( "RoleId" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_role_permissions_roles_role_id" );

                _ = b.Navigation( "Permission" );

                _ = b.Navigation( "Role" );
            } );

            _ = modelBuilder.Entity( "MIS.Domain.Users.UserRole", b =>
            {
                // Deleting a role removes its UserRoles rows.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.Role", "Role" )
                        .WithMany( "UserRoles" )
                        .HasForeignKey( "RoleId" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_user_roles_roles_role_id" );

                // Deleting a user removes their UserRoles rows.
                _ = RelationalForeignKeyBuilderExtensions.HasConstraintName( b.HasOne( "MIS.Domain.Users.User", "User" )
                        .WithMany( "UserRoles" )
                        .HasForeignKey( "UserId" )
                        .OnDelete( DeleteBehavior.Cascade )
                        .IsRequired(),
                    "fk_user_roles_users_user_id" );

                _ = b.Navigation( "Role" );

                _ = b.Navigation( "User" );
            } );

            // The inverse collection navigations are listed last, once every relationship they
            // belong to has been declared.
            _ = modelBuilder.Entity( "MIS.Domain.Agency.Agency", b =>
            {
                _ = b.Navigation( "TaxAgents" );
            } );

            // ChildMenus is the inverse of ParentMenu, and MenuPermissions is the inverse of
            // MenuPermission.Menu.
            _ = modelBuilder.Entity( "MIS.Domain.Menu.Menu", b =>
            {
                _ = b.Navigation( "ChildMenus" );

                _ = b.Navigation( "MenuPermissions" );
            } );

            // The Permission side of the RolePermission join.
            _ = modelBuilder.Entity( "MIS.Domain.Users.Permission", b =>
            {
                _ = b.Navigation( "RolePermissions" );
            } );

            // The Role side of both join tables, RolePermissions and UserRoles.
            _ = modelBuilder.Entity( "MIS.Domain.Users.Role", b =>
            {
                _ = b.Navigation( "RolePermissions" );

                _ = b.Navigation( "UserRoles" );
            } );

            // The User side of UserRole. Bookings and MenuPermissions have no collection on User.
            _ = modelBuilder.Entity( "MIS.Domain.Users.User", b =>
            {
                _ = b.Navigation( "UserRoles" );
            } );
        }
    }
}
