/*
 * Reshapes the database behind ApplicationDbContext in one ordered pass. It rebuilds the Agency
 * table's primary key and columns and renames TaxAgent's agency reference column and index. It
 * then creates four collection tables in a new Collection schema and an archive table in a new
 * Reporting schema. Finally it restamps the audit columns of eight Roles rows. The order matters:
 * constraints that depend on Agency's key are dropped before the key, and the key is rebuilt only
 * after the renames leave AgencyCode in place. Each schema is ensured before any table is placed
 * in it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using MIS.Infrastructure.Contexts;

#nullable disable

namespace MIS.Infrastructure.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240819115421_Agency and other modificatiosn")]
    public partial class Agencyandothermodificatiosn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQL Server refuses to drop a primary key that a foreign key still references. Both
            // foreign keys that point at Agency are therefore removed here, before pk_agency is
            // dropped below.
            migrationBuilder.DropForeignKey(
                name: "fk_agency_location_agency_agency_code",
                table: "AgencyLocation");

            // TaxAgent lives in the Registration schema, so the schema is named explicitly.
            // Without it the constraint name would be looked up in the default schema and would
            // not be found there.
            migrationBuilder.DropForeignKey(
                name: "fk_tax_agent_agency_agency_code",
                schema: "Registration",
                table: "TaxAgent");

            // Dropping the key lets its columns be dropped or renamed in the steps that follow. It
            // also frees the name pk_agency, which is reused when the key is rebuilt on
            // AgencyCode.
            migrationBuilder.DropPrimaryKey(
                name: "pk_agency",
                table: "Agency");

            // Dropping the column discards every value stored in code. Each row keeps its id
            // value, which is renamed to AgencyCode below and becomes the new key.
            migrationBuilder.DropColumn(
                name: "code",
                table: "Agency");

            // EnsureSchema creates Collection only when it is absent and does nothing otherwise.
            // It must run before CollectionChannel, CollectionProvider, CollectionReport and
            // PaymentMethod are created in that schema.
            migrationBuilder.EnsureSchema(
                name: "Collection");

            // Reporting holds only CollectionsReportArchive in this migration, so ensuring it here
            // is enough for that table's creation below.
            migrationBuilder.EnsureSchema(
                name: "Reporting");

            // A rename keeps the column's data and type and changes only its name. Existing
            // TaxAgent rows therefore keep whatever agency value they held under agency_code.
            migrationBuilder.RenameColumn(
                name: "agency_code",
                schema: "Registration",
                table: "TaxAgent",
                newName: "agency_id");

            // The index still covers the same column. It is renamed so its name tracks the column
            // now called agency_id.
            migrationBuilder.RenameIndex(
                name: "ix_tax_agent_agency_code",
                schema: "Registration",
                table: "TaxAgent",
                newName: "ix_tax_agent_agency_id");

            // These renames run after pk_agency is gone, so the columns are no longer tied to a
            // key while their names change.
            migrationBuilder.RenameColumn(
                name: "name",
                table: "Agency",
                newName: "AgencyName");

            // Renaming id to AgencyCode keeps each row's existing identifier, and the rebuilt
            // primary key below is placed on this renamed column.
            migrationBuilder.RenameColumn(
                name: "id",
                table: "Agency",
                newName: "AgencyCode");

            // Type and length stay nvarchar(1000); only nullability changes, so NULL is now
            // allowed. The old settings describe the prior definition. Existing names keep their
            // values, and new rows may leave AgencyName empty as NULL.
            migrationBuilder.AlterColumn<string>(
                name: "AgencyName",
                table: "Agency",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(1000)",
                oldMaxLength: 1000);

            // ShortName is nullable, so rows already in Agency get NULL and no default value is
            // needed. A non-nullable column added to a populated table would need a default for
            // those existing rows.
            migrationBuilder.AddColumn<string>(
                name: "ShortName",
                table: "Agency",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            // The key reuses the name pk_agency, which is free because the old constraint was
            // dropped above. Adding it fails if any existing AgencyCode value is duplicated or
            // NULL, since a primary key needs unique, non-null values.
            migrationBuilder.AddPrimaryKey(
                name: "pk_agency",
                table: "Agency",
                column: "AgencyCode");

            // Key columns without a max length are typed nvarchar(450). At 2 bytes per character
            // that is 450 × 2 = 900 bytes, which is SQL Server's limit for an index key, so the
            // key can still be indexed.
            migrationBuilder.CreateTable(
                name: "CollectionChannel",
                schema: "Collection",
                columns: table => new
                {
                    ChannelCode = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ChannelName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    // The key makes each ChannelCode unique and non-null, so one code names
                    // exactly one channel.
                    table.PrimaryKey("pk_collection_channel", x => x.ChannelCode);
                });

            // CollectionProvider has the same code-to-name shape as CollectionChannel, with names
            // allowed up to 200 characters.
            migrationBuilder.CreateTable(
                name: "CollectionProvider",
                schema: "Collection",
                columns: table => new
                {
                    ColProviderCode = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ColProviderName = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_collection_provider", x => x.ColProviderCode);
                });

            // Most string columns here are non-nullable, so every insert must supply them: an
            // empty string is accepted but NULL is rejected. The money columns are fixed-point
            // with four decimal places. PaymentAmountNotUsed is computed by the server from Amount
            // minus AmountUsed on each read, and is never written by the application. For example,
            // Amount 100.00 and AmountUsed 40.00 read back as 60.00.
            migrationBuilder.CreateTable(
                name: "CollectionReport",
                schema: "Collection",
                columns: table => new
                {
                    TpPayerName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    WfRegionName = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    WfDistrictName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    WfMechanicName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    ChAgencyName = table.Column<DateTime>(type: "datetime", nullable: false),
                    CrPayMode = table.Column<decimal>(type: "money", nullable: false),
                    BranchName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    StoreName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ColceCode = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    TaxStampCode = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: false),
                    PaymentRefNumber = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    CrBankName = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    OldCrBankName = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    CrChequeNumber = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    PaydateDummy = table.Column<DateTime>(type: "datetime", nullable: true),
                    ColceBankCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    LedgerAcc = table.Column<DateTime>(type: "datetime", nullable: true),
                    RevBoardName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    LedgerType = table.Column<DateTime>(type: "datetime", nullable: true),
                    PaymentBankCode = table.Column<long>(type: "bigint", nullable: false),
                    SchemeCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    ChannelCode = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    PaydateYear = table.Column<int>(type: "int", nullable: false),
                    TaxUnitProviderName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    CrPayNumber = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    OldTaxUnitProviderName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    CpPayRefNumber = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    CpIndex = table.Column<int>(type: "int", nullable: true),
                    OldTaxUnitProviderID = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    BillRefCode = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    LedgerCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    ChannelCode1 = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    AreaCode = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: false),
                    PaymentRemarks = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    PaydateTime = table.Column<DateTime>(type: "datetime", nullable: false),
                    DisplayOnDashboard = table.Column<bool>(type: "bit", nullable: false),
                    ColceEndDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    CpRevenueTypeName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    TaxUnitPaySchemeCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    PayScheme = table.Column<string>(type: "nvarchar(350)", maxLength: 350, nullable: false),
                    ChSubmitUsrName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    PaymentNarration = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    TaxUnitName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    HasReported = table.Column<bool>(type: "bit", nullable: true),
                    IsPaymentRefGenerated = table.Column<bool>(type: "bit", nullable: true),
                    DisplayInEReceipt = table.Column<bool>(type: "bit", nullable: true),
                    ChRevPayRef = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    AddtionalRemark = table.Column<string>(type: "varchar(500)", maxLength: 500, nullable: false),
                    ReportedOn = table.Column<DateTime>(type: "datetime", nullable: true),
                    CpTaxEntryAmount = table.Column<int>(type: "int", nullable: true),
                    ResponseStatusCode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    Amount = table.Column<decimal>(type: "money", nullable: true),
                    ColceAmount = table.Column<int>(type: "int", nullable: true),
                    IsReversed = table.Column<bool>(type: "bit", nullable: false),
                    UsedInoldReport = table.Column<bool>(type: "bit", nullable: false),
                    AgencyName = table.Column<string>(type: "varchar(40)", maxLength: 40, nullable: false),
                    IsError = table.Column<bool>(type: "bit", nullable: true),
                    PayModeCode = table.Column<string>(type: "varchar(5)", maxLength: 5, nullable: false),
                    AmountUsed = table.Column<decimal>(type: "money", nullable: true),
                    ValidateCollWithTaxEntry = table.Column<bool>(type: "bit", nullable: false),
                    ValidateCollWithAssessment = table.Column<bool>(type: "bit", nullable: false),
                    PaymentTransactionCode = table.Column<string>(type: "varchar(100)", maxLength: 100, nullable: false),
                    ResponseMessage = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ValidateCollWithControlID = table.Column<bool>(type: "bit", nullable: false),
                    ChequeDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ValidateCollWithWF = table.Column<bool>(type: "bit", nullable: false),
                    HasErrors = table.Column<string>(type: "nvarchar(400)", maxLength: 400, nullable: false),
                    PaymentMethodCode = table.Column<int>(type: "int", nullable: true),
                    AgencyCode = table.Column<int>(type: "int", nullable: true),
                    TradeOrPersonalMode = table.Column<int>(type: "int", nullable: true),
                    PaymentWardCode = table.Column<int>(type: "int", nullable: true),
                    PaymentAmountNotUsed = table.Column<decimal>(type: "money", nullable: false, computedColumnSql: "[Amount] - [AmountUsed]")
                },
                constraints: table =>
                {
                    // The key on PaymentRefNumber allows one report row per payment reference. A
                    // second insert with the same reference fails.
                    table.PrimaryKey("pk_collection_report", x => x.PaymentRefNumber);
                });

            // Unlike CollectionReport, almost every column here accepts NULL. The exceptions are
            // PaymentRefNumber, CreatedDateTime, ChargeRate, ReceiptCode, PaymentMethodCode,
            // AgencyCode, TradeOrPersonalMode and DisplayOnDashboard. CreatedDateTime uses
            // datetime2, which stores time to 100 ns; the datetime columns round to about 3 ms
            // steps. ChargeRate keeps exactly two digits after the point.
            migrationBuilder.CreateTable(
                name: "CollectionsReportArchive",
                schema: "Reporting",
                columns: table => new
                {
                    PaymentRefNumber = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    CreatedDateTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CollectionReportRequestCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    AccountCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    BusinessLocationCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    BankCode = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    ChargeRate = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    BranchCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ReceiptCode = table.Column<long>(type: "bigint", nullable: false),
                    CollectionReportBankReconMappingCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ChequeNumber = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    CollectionReportLineItemReconMappingCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    TaxpayerTin = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    PaymentMethodCode = table.Column<int>(type: "int", nullable: false),
                    ColProviderCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ReportedTPIN = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    PaymentDetailsCID = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    PaymentTransactionCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    CRBankName = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    ReconNumber = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ServiceCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    WorkflowTypeCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ReportedOn = table.Column<DateTime>(type: "datetime", nullable: true),
                    AgencyCode = table.Column<int>(type: "int", nullable: false),
                    AccountNumber = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    TradeOrPersonalMode = table.Column<int>(type: "int", nullable: false),
                    TerminalSerialNumber = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    ImportBatchCID = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    PaymentTransactionDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    AgencyJSONConfigurationCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    BatchNumber = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ChargeTypeName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    Remarks = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Error = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: true),
                    TerminalName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    DisplayOnDashboard = table.Column<bool>(type: "bit", nullable: false),
                    WFCID = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    WFCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ServiceTypeCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    DocumentTypeCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    BillingResultCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    StatusCode = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    // The archive is keyed by the same PaymentRefNumber as CollectionReport, so
                    // each reference appears at most once in it. No foreign key links the two
                    // tables in this migration, so either can hold references the other lacks.
                    table.PrimaryKey("pk_collections_report_archive", x => x.PaymentRefNumber);
                });

            // PaymentMethod stores its code as a string key. CollectionReport and
            // CollectionsReportArchive store PaymentMethodCode as int, and this migration declares
            // no foreign key between them.
            migrationBuilder.CreateTable(
                name: "PaymentMethod",
                schema: "Collection",
                columns: table => new
                {
                    PaymentMethodCode = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    PaymentMethodName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    // The key makes each PaymentMethodCode unique, so one code maps to a single
                    // method name.
                    table.PrimaryKey("pk_payment_method", x => x.PaymentMethodCode);
                });

            // UpdateData rewrites both audit columns of the Roles row whose id is 1. Roles is
            // named without a schema, so it resolves in the connection's default schema. The value
            // is a constant in the code, so every database that runs this gets the identical
            // timestamp whenever it runs. AddTicks(8559) adds 8559 × 100 ns, about 856
            // microseconds, to the whole milliseconds.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 1,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            // Each UpdateData matches at most one row by its id. If a row with that id is absent,
            // nothing changes for it, and the steps after it still run.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 2,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 3,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 4,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 5,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 6,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            // Rows 2 through 8 receive the same timestamp pair as row 1, so after this migration
            // those eight rows read identical created_on and modified_on values.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 7,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });

            // Row 8 is the last row restamped. Roles rows with any other id keep their current
            // timestamps.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 8,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559), new DateTime(2024, 8, 19, 12, 54, 18, 899, DateTimeKind.Local).AddTicks(8559) });
        }
    }
}
