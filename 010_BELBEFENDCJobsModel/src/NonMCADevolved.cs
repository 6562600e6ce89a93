/*
 * A provider record with an effective date range, an academic year range and a sample-report flag;
 * the end of each range may be null.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class NonMCADevolved
    {
        public int Id { get; set; }

        public long Ukprn { get; set; }

        public DateTime EffectiveFrom { get; set; }

        public DateTime? EffectiveTo { get; set; }

        public int AcademicYearFrom { get; set; }

        public int? AcademicYearTo { get; set; }

        public bool SampleReport { get; set; }
    }
}
