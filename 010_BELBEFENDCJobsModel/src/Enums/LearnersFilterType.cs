/*
 * Six filter kinds numbered from zero, so an unset value reads as Standards.
 */
namespace BELBEFEN.DC.Jobs.Model.Enums
{
    public enum LearnersFilterType
    {
        Standards = 0,
        ProgType = 1,
        SOF = 2,
        Aim = 3,
        SkillsBootcamp = 4,
        ConRefNumber = 5
    }
}
