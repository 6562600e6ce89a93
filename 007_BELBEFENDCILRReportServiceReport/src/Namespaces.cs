// A namespace the report builder imports that holds no type this solution uses
// (an empty namespace is not carried across assemblies, so it is declared here).
namespace BELBEFEN.DC.ILR.ReportService.Service.Interface.Model
{
}
