/*
 * Carries a job's id and numeric status, along with optional parameters from which
 * SendFailureToDas is read.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class JobStatusDto
    {
        public JobStatusDto()
        {
        }

        /// <summary>
        /// Stores the enum's int value, so JobStatus can be compared directly with the
        /// JobTypeConstants values.
        /// </summary>
        public JobStatusDto(long jobId, Enums.JobStatusType jobStatus)
        {
            JobId = jobId;
            JobStatus = (int)jobStatus;
        }

        public JobStatusDto(long jobId, int jobStatus, Dictionary<string, object> jobParameters)
        {
            JobId = jobId;
            JobStatus = jobStatus;
            JobParameters = jobParameters;
        }

        public long JobId { get; set; }

        public int JobStatus { get; set; }

        public bool SendFailureToDas
        {
            get
            {
                object outValue = null;

                // A null JobParameters or a missing key gives false. Otherwise the result is true
                // only when the value's string form is "1", so a bool true, whose string is
                // "True", reads as false.
                if (JobParameters?.TryGetValue("ILR.JobStatusSendFailureToDas", out outValue) ?? false)
                {
                    return outValue?.ToString() == 1.ToString();
                }

                return false;
            }
        }

        public Dictionary<string, object> JobParameters { get; set; }
    }
}
