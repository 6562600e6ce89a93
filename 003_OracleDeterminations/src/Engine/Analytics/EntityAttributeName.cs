namespace Oracle.Determinations.Engine.Analytics
{
    using System;
    using Masquerade.IO;

    /// <summary>
    /// Simple class to represent a pair of entity name/attribute name
    /// </summary>
    public class EntityAttributeName 
    {
        /// <summary>
        /// The entity name.
        /// </summary>
        private readonly String entity;

        /// <summary>
        /// The attribute name.
        /// </summary>
        private readonly String attribute;

        /// <summary>
        /// Creates a new instance of this class with the provided
        /// arguments.
        /// </summary>
        /// <param name="entity">The entity name.</param>
        /// <param name="attribute">The attribute name.</param>
        public EntityAttributeName(String entity, String attribute)
        {
            this.entity = entity;
            this.attribute = attribute;
        }

        /// <summary>
        /// Returns the entity name.
        /// </summary>
        /// <returns>Entity name.</returns>
        public virtual String GetEntityName()
        {
            return entity;
        }

        /// <summary>
        /// Returns the attribute name.
        /// </summary>
        /// <returns>Attribute name.</returns>
        public virtual String GetAttributeName()
        {
            return attribute;
        }

        /// <summary>
        /// Overriden hashcode method that is a 
        /// sum of this instance's two parameters hash
        /// values.
        /// </summary>
        /// <returns>Numerical hash code.</returns>
        public override int GetHashCode()
        {
            // Summing the two hashes means the pair (a, b) and the pair (b, a) hash the same;
            // Equals still tells them apart.
            return entity.GetHashCode() + attribute.GetHashCode();
        }

        /// <summary>
        /// Object equality override.
        /// </summary>
        /// <param name="obj">Object to compare against.</param>
        /// <returns>True or false.</returns>
        public override bool Equals(Object obj)
        {
            if (!(obj is EntityAttributeName))
            {
                return false;
            }

            var other = (EntityAttributeName)obj;

            // Both names are compared exactly, with case-sensitive string equality.
            return (entity.Equals(other.entity) && attribute.Equals(other.attribute));
        }

        /// <summary>
        /// Serialisation helper method to write the state
        /// of this object.
        /// </summary>
        /// <param name="output">Serialisation output format
        /// object.</param>
        public virtual void Write(DataOutput output)
        {
            // Entity then attribute; Read must use the same order.
            output.WriteUTF(entity);
            output.WriteUTF(attribute);
        }

        /// <summary>
        /// Serialisation helper method to read the state
        /// of this object.
        /// </summary>
        /// <param name="input">Serialisation input format
        /// object.</param>
        /// <returns>A new object serialised from the provided (stream)
        /// object.</returns>
        public static EntityAttributeName Read(DataInput input)
        {
            String entity = input.ReadUTF();
            String attribute = input.ReadUTF();
            return new EntityAttributeName(entity, attribute);
        }
    }
}
