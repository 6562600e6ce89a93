/*
 * Holds a string type label paired with a date, as plain settable properties.
 */
using System;

namespace BELBEFEN.DC.ILR.ReferenceDataService.Model.FCS
{
    public class SldContractDeliverableDate
    {
        public string Type { get; set; }

        public DateTime Date { get; set; }
    }
}
