namespace BELBEFEN.DC.ILR.ReportService.Service.Interface
{
    /// <summary>
    /// The data the providers have fetched for a report, each item found by its type.
    /// </summary>
    public interface IReportServiceDependentData
    {
        T Get<T>();
    }
}
