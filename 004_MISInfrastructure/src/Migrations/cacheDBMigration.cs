/*
 * Rolls the cache migration back: Entity Framework Core calls Down when this migration is
 * reverted, and Down drops five tables, all in the Cache schema.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MIS.Infrastructure.Migrations
{
    /// <inheritdoc />
    public partial class cacheDBMigration : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each drop removes the table's stored rows along with its definition, so reverting
            // loses any cached data.
            migrationBuilder.DropTable(
                name: "AssessmentCache",
                schema: "Cache");

            migrationBuilder.DropTable(
                name: "CollectionReportCache",
                schema: "Cache");

            migrationBuilder.DropTable(
                name: "TaxCertificateCache",
                schema: "Cache");

            migrationBuilder.DropTable(
                name: "TaxReturnCache",
                schema: "Cache");

            migrationBuilder.DropTable(
                name: "WithholdingReturnCache",
                schema: "Cache");
        }
    }
}
