/*
 * Untyped parent setter, so ParentRelationshipSetter can assign parents without knowing their
 * types.
 */
namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface
{
    public interface IParentRelationshipSetter
    {
        void SetParent(object parent);
    }
}
