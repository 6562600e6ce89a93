/*
 * Generic container mapping a nullable int key to lists of lookup rows; the constructor starts
 * Jobs empty, though its public setter lets callers replace the map.
 */
using System.Collections.Generic;

namespace BELBEFEN.DC.Jobs.Model.Processing
{
    public abstract class ProcessingModelBase<TLookupModel>
        where TLookupModel : ProcessingLookupModelBase
    {
        protected ProcessingModelBase()
        {
            Jobs = new Dictionary<int?, List<TLookupModel>>();
        }

        public Dictionary<int?, List<TLookupModel>> Jobs { get; set; }
    }
}
