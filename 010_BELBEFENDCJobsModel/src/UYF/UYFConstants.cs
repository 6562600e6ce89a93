/*
 * Nested FundModel enum with explicit codes, plus six display strings sharing their names with the
 * LearnersFilterType members.
 */
namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class UYFConstants
    {
        /// <summary>
        /// Codes are explicit, so (FundModel)36 is Apprenticeships; an unlisted number casts
        /// without error but has no name.
        /// </summary>
        public enum FundModel
        {
            CommunityLearning = 10,
            TailoredLearning = 11,
            SixteenNineteen = 25,
            AdultSkills = 35,
            Apprenticeships = 36,
            SkillsBootcamp = 37,
            AdultSkillsFund = 38,
            OtherAdult = 81,
            Other16_19 = 82,
            Non_funded = 99,
            GSO_ShortCourses = 39,
        }
        public const string Standards = "Standards";
        public const string ProgType = "Programme type";
        public const string Aim = "Aim";
        public const string SkillsBootcamp = "Skills bootcamps";
        public const string SOF = "Source of funding";
        public const string ConRefNumber = "Contract reference number";

    }
}
