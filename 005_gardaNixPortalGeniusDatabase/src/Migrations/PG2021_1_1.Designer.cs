using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using gardaNix.PortalGenius.Database;

namespace gardaNix.PortalGenius.Database.Migrations
{
    public partial class PG2021_1_1 : Migration
    {
    }
}
