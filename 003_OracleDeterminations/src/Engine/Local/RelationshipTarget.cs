/*
 * Pairs an entity instance with a target flag, which is checked once at construction and read-only
 * afterwards.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// A single relationship target that includes the target instance and the data object value.
    /// </summary>
    public sealed class RelationshipTarget : Serializable
    {
        public readonly LocalEntityInstance instance;
        public readonly object isTarget;

        public RelationshipTarget(LocalEntityInstance instance, object isTarget)
        {
            // Only null (unknown), the shared TRUE and FALSE, and Uncertain.INSTANCE pass; the
            // checks compare references, so any other object is rejected.
            if (isTarget != null
                && isTarget != Boolean.TRUE
                && isTarget != Uncertain.INSTANCE
                && isTarget != Boolean.FALSE)
            {
                throw new IllegalArgumentException(
                    "Relationship targets can only be true, false, unknown, or uncertain");
            }

            this.instance = instance;
            this.isTarget = isTarget;
        }
    }
}
