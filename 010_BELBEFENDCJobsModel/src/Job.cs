namespace BELBEFEN.DC.Jobs.Model
{
    /// <summary>
    /// Base of the job types; the *MetaData models carry the same JobId without this base.
    /// </summary>
    [Serializable]
    public class Job
    {
        public long JobId { get; set; }
    }
}
