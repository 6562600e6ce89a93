namespace BELBEFEN.DC.Jobs.Model.Enums
{
    /// <summary>
    /// Job status codes, as grouped by JobTypeConstants.
    /// </summary>
    public enum JobStatusType
    {
        Ready = 1,
        MovedForProcessing = 2,
        Processing = 3,
        Completed = 4,
        FailedRetry = 5,
        Failed = 6
    }
}
