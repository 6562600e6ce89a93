/*
 * Three job groups numbered from one, so a default zero names no member.
 */
namespace BELBEFEN.DC.Jobs.Model.Enums
{
    public enum JobTypeGroup
    {
        CollectionSubmission = 1,
        PeriodEnd = 2,
        ReferenceData = 3,
    }
}
