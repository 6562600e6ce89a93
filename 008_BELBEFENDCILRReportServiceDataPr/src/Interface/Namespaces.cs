// A namespace Fm37Provider imports that holds no type this solution uses.
namespace BELBEFEN.DC.ILR.ReportService.Models.Abstract
{
}
