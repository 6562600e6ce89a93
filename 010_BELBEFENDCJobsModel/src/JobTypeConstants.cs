/*
 * Groups job status enum values as int codes so they can be compared with JobStatusDto.JobStatus.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public  class JobTypeConstants
    {
        /// <summary>
        /// Each read builds a new list, so a caller that changes the result does not affect other
        /// readers.
        /// </summary>
        public static List<int> FailedStates => new List<int> { (int)Enums.JobStatusType.Failed, (int)Enums.JobStatusType.FailedRetry };

        public static List<int> ReadyStates => new List<int> { (int)Enums.JobStatusType.Ready, (int)Enums.JobStatusType.MovedForProcessing };

        public static int Processing => (int)Enums.JobStatusType.Processing;

        public static int Completed => (int)Enums.JobStatusType.Completed;
    }
}
