/*
 * Drops the application's tables, one DropTable call each, when this initial migration is rolled
 * back. Tables in the Registration, Setting and Report schemas are named with their schema, and
 * the rest are named without one.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace MIS.Infrastructure.Migrations
{
    public partial class InitialSetup : Migration
    {
        /// <summary>
        /// EF Core runs these calls in the written order when migrating back before InitialSetup. A
        /// table must be dropped after every table whose foreign keys point to it, or the database
        /// rejects the drop.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The schema argument must match where the table lives, otherwise the table is not
            // found and the call fails.
            migrationBuilder.DropTable(
                name: "Address",
                schema: "Registration");

            // With no schema given, EF Core targets the database's default schema.
            migrationBuilder.DropTable(
                name: "AgencyLocation");

            migrationBuilder.DropTable(
                name: "Bookings");

            migrationBuilder.DropTable(
                name: "IndividualContact",
                schema: "Registration");

            migrationBuilder.DropTable(
                name: "LGA",
                schema: "Setting");

            migrationBuilder.DropTable(
                name: "MenuPermissions");

            migrationBuilder.DropTable(
                name: "Merchant");

            migrationBuilder.DropTable(
                name: "Notifications");

            migrationBuilder.DropTable(
                name: "Organizatiocontact",
                schema: "Registration");

            migrationBuilder.DropTable(
                name: "outbox_messages");

            migrationBuilder.DropTable(
                name: "RevenueOffice",
                schema: "Setting");

            migrationBuilder.DropTable(
                name: "RolePermissions");

            migrationBuilder.DropTable(
                name: "TaxAgent",
                schema: "Registration");

            migrationBuilder.DropTable(
                name: "Taxpayer",
                schema: "Registration");

            migrationBuilder.DropTable(
                name: "TaxpayerPayerRegArchive",
                schema: "Report");

            migrationBuilder.DropTable(
                name: "Telephone",
                schema: "Setting");

            migrationBuilder.DropTable(
                name: "UserRoles");

            // These drops come last. Moving one above a table that still references it would make
            // the rollback fail.
            migrationBuilder.DropTable(
                name: "Location");

            migrationBuilder.DropTable(
                name: "Apartments");

            migrationBuilder.DropTable(
                name: "Menus");

            migrationBuilder.DropTable(
                name: "Permissions");

            migrationBuilder.DropTable(
                name: "Agency");

            migrationBuilder.DropTable(
                name: "Roles");

            migrationBuilder.DropTable(
                name: "Users");
        }
    }
}
