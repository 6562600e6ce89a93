/*
 * Five provider statuses numbered from one; a default zero names no member.
 */
namespace BELBEFEN.DC.Jobs.Model.Enums
{
    public enum ProviderStatusType
    {
        Active = 1,
        Inactive = 2,
        NoAssignment = 3,
        Available = 4,
        PimsInactiveOnly = 5,
    }
}
