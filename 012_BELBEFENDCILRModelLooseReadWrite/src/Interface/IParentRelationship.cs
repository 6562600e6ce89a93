/*
 * Read-only access to an object's typed parent in the model tree.
 */
namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface
{
    public interface IParentRelationship<T>
        where T : class
    {
        T Parent { get; }
    }
}
