using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using gardaNix.PortalGenius.Database;

namespace gardaNix.PortalGenius.Database.Migrations
{
    [DbContext(typeof(PortalGeniusLocalDatabase))]
    [Migration("20210101000000_PG2021_1_1")]
    public partial class PG2021_1_1 : Migration
    {
    }
}
