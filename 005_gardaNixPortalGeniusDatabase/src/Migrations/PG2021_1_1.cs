using Microsoft.EntityFrameworkCore.Migrations;

namespace gardaNix.PortalGenius.Database.Migrations
{
    public partial class PG2021_1_1 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
