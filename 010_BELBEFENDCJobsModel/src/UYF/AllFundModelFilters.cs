/*
 * Holds filter choices as code-and-label pairs for standard, programme type, LDFAM_SOF and aim;
 * ConRefNumber has no separate label.
 */
namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class AllFundModelFilters
    {
        /// <summary>
        /// Nullable codes let an unset choice stay null instead of 0.
        /// </summary>
        public int? StdCode { get; set; }

        public string StandardName { get; set; }

        public int? ProgType { get; set; }

        public string ProgTypeDescription { get; set; }

        public string LDFAM_SOF { get; set; }

        public string SOFDescription { get; set; }

        public string LearnAimRef { get; set; }

        public string LearnAimRefTitle { get; set; }

        public string ConRefNumber { get; set; }
    }
}
