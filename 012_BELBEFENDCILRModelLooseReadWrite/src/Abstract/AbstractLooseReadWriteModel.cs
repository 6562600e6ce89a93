/*
 * Gives loose model classes a typed Parent, which can also be set untyped through a casting
 * SetParent.
 */
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract
{
    public abstract class AbstractLooseReadWriteModel<T> : IParentRelationship<T>, IParentRelationshipSetter
        where T : class
    {
        /// <summary>
        /// This also hides Parent from ParentRelationshipSetter's walk, which would otherwise climb
        /// back up without end.
        /// </summary>
        [XmlIgnore]
        public T Parent { get; set; }

        public void SetParent(object parent)
        {
            Parent = (T)parent;
        }
    }
}
