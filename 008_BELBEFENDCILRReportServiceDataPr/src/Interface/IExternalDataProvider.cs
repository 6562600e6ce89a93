/*
 * Fetches one piece of report input asynchronously and returns it as object for the caller to
 * cast.
 */
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.ILR.ReportService.Service.Interface;

namespace BELBEFEN.DC.ILR.ReportService.Models.Interface
{
    public interface IExternalDataProvider
    {
        Task<object> ProvideAsync(IReportServiceContext reportServiceContext, CancellationToken cancellationToken);
    }
}
