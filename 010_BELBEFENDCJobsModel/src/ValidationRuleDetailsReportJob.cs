/*
 * A serializable Job carrying a rule and the selected collection year.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    [Serializable]
    public class ValidationRuleDetailsReportJob : Job
    {
        public string Rule { get; set; }

        public int SelectedCollectionYear { get; set; }
    }
}
