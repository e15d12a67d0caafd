using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using MIS.Domain.Modules.CommonModule;
using MIS.Infrastructure.Contexts;

#nullable disable

namespace MIS.Infrastructure.Migrations
{
    public partial class Agencyandothermodificatiosn : Migration
    {
    }
}
