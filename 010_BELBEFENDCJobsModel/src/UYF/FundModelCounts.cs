/*
 * Pairs a count label string with an int count.
 */
namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class FundModelCounts
    {
        public string CountType { get; set; }

        public int Counts { get; set; }
    }
}
