using System;

namespace BELBEFEN.DC.ILR.Model
{
    /// <summary>
    /// The strict prior-attainment record that LearnerPriorAttainMapper produces.
    /// </summary>
    public class MessageLearnerPriorAttain
    {
        public int PriorLevel { get; set; }

        public DateTime? DateLevelApp { get; set; }
    }
}
