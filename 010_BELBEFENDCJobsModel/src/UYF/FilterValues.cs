/*
 * Plain string key and value pair; FundModelFilters holds lists of them.
 */
namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class FilterValues
    {
        public string Key{ get; set; }
        public string Value { get; set; }
    }
}
