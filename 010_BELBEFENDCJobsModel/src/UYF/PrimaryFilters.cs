/*
 * One filter kind with its selected values; an unset FilterType reads as Standards.
 */
using BELBEFEN.DC.Jobs.Model.Enums;
using System.Collections.Generic;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class PrimaryFilters
    {
        public LearnersFilterType FilterType { get; set; }

        public List<string> FilterValues { get; set; }
    }
}
