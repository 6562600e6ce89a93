/*
 * Builds a report model T from run context and fetched data.
 */
namespace BELBEFEN.DC.ILR.ReportService.Service.Interface
{
    public interface IModelBuilder<T>
    {
        T Build(IReportServiceContext reportServiceContext, IReportServiceDependentData reportServiceDependentData);
    }
}
