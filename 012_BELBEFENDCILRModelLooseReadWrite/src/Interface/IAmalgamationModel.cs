/*
 * A record's source file name and learner reference, both read-only.
 */
namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface
{
    public interface IAmalgamationModel
    {
        string SourceFileName { get; }

        string LearnRefNumber { get; }
    }
}
