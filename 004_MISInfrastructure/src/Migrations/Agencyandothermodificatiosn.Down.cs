/*
 * Reverts the agency and collection schema changes when this migration is rolled back. Foreign
 * keys that depend on the agency key are dropped first, then the collection and reporting tables,
 * then the agency key itself. Next, the agency and tax agent columns are renamed and reshaped, and
 * a code column is filled from the old identifier. Only after that are the key and both foreign
 * keys rebuilt on it. The order matters, because each constraint can only be dropped or added when
 * the columns it names exist in the needed state.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace MIS.Infrastructure.Migrations
{
    public partial class Agencyandothermodificatiosn : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys point at the agency primary key, so they must go before that key
            // is dropped further down; otherwise the database rejects the key removal.
            migrationBuilder.DropForeignKey(
                name: "fk_agency_location_agency_agency_code",
                table: "AgencyLocation");

            migrationBuilder.DropForeignKey(
                name: "fk_tax_agent_agency_agency_id",
                schema: "Registration",
                table: "TaxAgent");

            // These five tables are dropped outright, so any rows they hold are lost on rollback.
            migrationBuilder.DropTable(
                name: "CollectionChannel",
                schema: "Collection");

            migrationBuilder.DropTable(
                name: "CollectionProvider",
                schema: "Collection");

            migrationBuilder.DropTable(
                name: "CollectionReport",
                schema: "Collection");

            migrationBuilder.DropTable(
                name: "CollectionsReportArchive",
                schema: "Reporting");

            migrationBuilder.DropTable(
                name: "PaymentMethod",
                schema: "Collection");

            // The key is removed here and rebuilt later on the code column, once that column
            // exists and holds distinct values.
            migrationBuilder.DropPrimaryKey(
                name: "pk_agency",
                table: "Agency");

            // Any ShortName values are discarded; nothing copies them elsewhere first.
            migrationBuilder.DropColumn(
                name: "ShortName",
                table: "Agency");

            // The tax agent column gets back the name that the foreign key added at the end refers
            // to; the index is renamed next so its name matches the column.
            migrationBuilder.RenameColumn(
                name: "agency_id",
                schema: "Registration",
                table: "TaxAgent",
                newName: "agency_code");

            migrationBuilder.RenameIndex(
                name: "ix_tax_agent_agency_id",
                schema: "Registration",
                table: "TaxAgent",
                newName: "ix_tax_agent_agency_code");

            migrationBuilder.RenameColumn(
                name: "AgencyName",
                table: "Agency",
                newName: "name");

            // After this rename, the values that were in AgencyCode sit in id, which is the column
            // later copied into code.
            migrationBuilder.RenameColumn(
                name: "AgencyCode",
                table: "Agency",
                newName: "id");

            // Only nullability changes here; the type and length match the old ones, so name
            // becomes required again.
            migrationBuilder.AlterColumn<string>(
                name: "name",
                table: "Agency",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(1000)",
                oldMaxLength: 1000,
                oldNullable: true);

            // Added as non-nullable with an empty-string default so existing rows can take it; the
            // values are then copied over from the id column renamed at 74.
            migrationBuilder.AddColumn<string>(
                name: "code",
                table: "Agency",
                type: "nvarchar(40)",
                maxLength: 40,
                nullable: false,
                defaultValue: "");

            // This must run between adding code and adding the key: until then every row holds the
            // same default, and a primary key on code would fail as soon as the table had more
            // than one row.
            migrationBuilder.Sql("UPDATE [Agency] SET [code] = [id]");

            // The new key is on the code column, which now holds each row's former id value.
            migrationBuilder.AddPrimaryKey(
                name: "pk_agency",
                table: "Agency",
                column: "code");

            // Each of the eight seeded Roles rows, keys 1 to 8, gets identical fixed local-time
            // values for both created_on and modified_on, written as a tick-exact DateTime.
            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 1,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 2,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 3,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 4,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 5,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 6,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 7,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            migrationBuilder.UpdateData(
                table: "Roles",
                keyColumn: "id",
                keyValue: 8,
                columns: new[] { "created_on", "modified_on" },
                values: new object[] { new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841), new DateTime(2024, 8, 14, 16, 25, 6, 783, DateTimeKind.Local).AddTicks(1841) });

            // This can only be added now that the key on code exists. With cascade, deleting an
            // Agency row also deletes its AgencyLocation rows.
            migrationBuilder.AddForeignKey(
                name: "fk_agency_location_agency_agency_code",
                table: "AgencyLocation",
                column: "agency_code",
                principalTable: "Agency",
                principalColumn: "code",
                onDelete: ReferentialAction.Cascade);

            // The name follows the renamed agency_code column rather than the agency_id name
            // dropped earlier. No onDelete is given, so the builder uses no action, and the
            // database refuses to delete an Agency row that TaxAgent rows still reference.
            migrationBuilder.AddForeignKey(
                name: "fk_tax_agent_agency_agency_code",
                schema: "Registration",
                table: "TaxAgent",
                column: "agency_code",
                principalTable: "Agency",
                principalColumn: "code");
        }
    }
}
