using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    /// <summary>
    /// XmlSerializer leaves every Parent null: this walks the serialized child properties from the given
    /// object down and hands each child its parent through IParentRelationshipSetter.
    /// </summary>
    public static class ParentRelationshipSetter
    {
        public static void SetParents(object parent)
        {
            foreach (var property in parent.GetType().GetProperties().Where(p => !p.IsDefined(typeof(XmlIgnoreAttribute), true)))
            {
                var value = property.GetValue(parent);
                var children = value as IEnumerable<IParentRelationshipSetter>
                    ?? (value is IParentRelationshipSetter child ? new[] { child } : Enumerable.Empty<IParentRelationshipSetter>());
                foreach (var item in children)
                {
                    item.SetParent(parent);
                    SetParents(item);
                }
            }
        }
    }
}
