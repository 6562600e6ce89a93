/*
 * Ties a job id to a validation rule name and the selected collection year.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ValidationRuleDetailsMetaDataModel
    {
        public long JobId { get; set; }

        public string Rule { get; set; }

        public int SelectedCollectionYear { get; set; }
    }
}
