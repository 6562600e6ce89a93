namespace BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF
{
    /// <summary>A return a provider has submitted to a collection.</summary>
    public class LatestProviderSubmission
    {
        public int UKPRN { get; set; }

        public string CollectionType { get; set; }

        public string CollectionReturnCode { get; set; }
    }
}
