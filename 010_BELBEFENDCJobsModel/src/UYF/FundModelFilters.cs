/*
 * Titled list of FilterValues; the list stays null until assigned.
 */
using System.Collections.Generic;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class FundModelFilters
    {
        public string FilterTitle { get; set; }
        
        public List<FilterValues> Filters { get; set; }
    }
}
