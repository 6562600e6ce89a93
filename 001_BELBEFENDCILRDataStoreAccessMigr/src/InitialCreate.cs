using BELBEFEN.DC.ILR.DataStore.Access;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
    }
}
