/*
 * Adds a file name and submission date; an unset date reads as DateTime.MinValue.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.Processing.DasMismatch
{
    public class DasMismatchLookupModel : ProcessingLookupModelBase
    {
        public string FileName { get; set; }

        public DateTime SubmissionDate { get; set; }
    }
}
