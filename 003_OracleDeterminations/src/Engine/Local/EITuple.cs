/*
 * Pairs two entity instances as an ordered left/right tuple that can be sorted, hashed and
 * compared for equality. Sorting groups tuples by the names of the left and then the right
 * entities and, within the same entities, by the left and then the right instance identifiers.
 * Equality and hashing instead rely on the instances' own Equals and GetHashCode, and tolerate a
 * null on either side.
 */
using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {
    
    sealed class EITuple : Serializable, IComparable {

        readonly LocalEntityInstance m_Left;
        readonly LocalEntityInstance m_Right;

        internal EITuple(LocalEntityInstance left, LocalEntityInstance right) {
            this.m_Left = left;
            this.m_Right = right;
        }

        internal LocalEntityInstance GetLeft() {
            return m_Left;
        }

        internal LocalEntityInstance GetRight() {
            return m_Right;
        }
    
        public int CompareTo(Object o) {
            EITuple that = (EITuple) o;
            // Different entities are ordered by name alone, so identifiers are compared only when
            // both left entities and both right entities are the same objects. Both sides must be
            // non-null here.
            if (this.m_Left.GetEntity() != that.m_Left.GetEntity()) return this.m_Left.GetEntity().GetName().CompareTo(that.m_Left.GetEntity().GetName());
            if (this.m_Right.GetEntity() != that.m_Right.GetEntity()) return this.m_Right.GetEntity().GetName().CompareTo(that.m_Right.GetEntity().GetName());
            // The difference of identifiers gives the sign: for example, left identifiers 3 and 7
            // yield -4, which places this tuple first.
            int result = this.m_Left.GetIdentifier() - that.m_Left.GetIdentifier();
            if (result != 0) return result;
            return this.m_Right.GetIdentifier() - that.m_Right.GetIdentifier();
        }
    
        public override bool Equals(Object o) {
            if (this == o) return true;
            if (!(o is EITuple)) return false;
    
            EITuple that = (EITuple) o;
            if (m_Left != null ? !m_Left.Equals(that.m_Left) : that.m_Left != null) return false;
            if (m_Right != null) {
                return m_Right.Equals(that.m_Right);
            } else {
                return that.m_Right == null;
            }
        }
    
        public override int GetHashCode() {
            int result = (null != m_Left ? m_Left.GetHashCode() : 0);
            result = 29 * result + (null != m_Right ? m_Right.GetHashCode() : 0);
            return result;
        }

        public override String ToString() {
            return "EITuple { left = " + m_Left + " ; right = " + m_Right + " }";
        }
    }
}
