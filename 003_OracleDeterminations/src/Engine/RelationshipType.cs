using System;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine
{
  /// <summary>An enumeration for the various cardinality types a relationship instance can have.
  /// The name given for each constant refers to the waiting between the sources and the targets.
  /// For example <see cref="ONE_TO_MANY" /> specifies that one source can have multiple targets</summary>
  /// <include file='Readme.xml' path='/Comments/Class[@name="RelationshipType"]/*' />
  public sealed class RelationshipType : Serializable
  {
    /// <summary>A one to one (i.e., injective) relationship cardinality</summary>
    public static readonly RelationshipType ONE_TO_ONE = new RelationshipType("OneToOne");
    /// <summary>A one to many relationship cardinality</summary>
    public static readonly RelationshipType ONE_TO_MANY = new RelationshipType("OneToMany");
    /// <summary>A many to one relationship cardinality</summary>
    public static readonly RelationshipType MANY_TO_ONE = new RelationshipType("ManyToOne");
    /// <summary>A many to many relationship cardinality</summary>
    public static readonly RelationshipType MANY_TO_MANY = new RelationshipType("ManyToMany");
    private readonly System.String m_Value;

    /// <summary>
    /// Private so the four static instances are the only values, which lets the methods below
    /// compare with reference equality.
    /// </summary>
    private RelationshipType(System.String value)
    {
      m_Value = value;
    }

    /// <summary>Getter for the name of the relationship as defined in determinations</summary>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetName"]/*' />
    public System.String GetName()
    {
      return m_Value;
    }

    /// <summary>See <see cref="Object.ToString" /></summary>
    public override System.String ToString()
    {
      return "RelationshipType {" + m_Value + "}";
    }

    /// <summary>Returns <c>true</c> iff the type is either a <see cref="ONE_TO_ONE" /> or a <see cref="ONE_TO_MANY" />.</summary>
    /// <returns><c>true</c> iff the type is either a <see cref="ONE_TO_ONE" /> or a <see cref="ONE_TO_MANY" /></returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="IsSingleSource"]/*' />
    public bool IsSingleSource()
    {
      // MANY_TO_MANY is neither single source nor single target.
      return this == ONE_TO_ONE || this == ONE_TO_MANY;
    }

    /// <summary>Returns <c>true</c> iff the type is either a <see cref="ONE_TO_ONE" /> or a <see cref="MANY_TO_ONE" />.</summary>
    /// <returns><c>true</c> iff the type is either a <see cref="ONE_TO_ONE" /> or a <see cref="MANY_TO_ONE" /></returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="IsSingleTarget"]/*' />
    public bool IsSingleTarget()
    {
      return this == ONE_TO_ONE || this == MANY_TO_ONE;
    }

    /// <summary>Reserve the cardinality type.  Requires the relationship instance is applied in reverse with source and target flipped.</summary>
    /// <returns><see cref="RelationshipType" /> object, either <c>this</c> or its reciprocal</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="Reverse"]/*' />
    public RelationshipType Reverse()
    {
      // Reversal swaps the two sides, so one-to-many becomes many-to-one and the symmetric types
      // map to themselves.
      if (this == ONE_TO_ONE)
      {
        return ONE_TO_ONE;
      }
      else if (this == ONE_TO_MANY)
      {
        return MANY_TO_ONE;
      }
      else if (this == MANY_TO_ONE)
      {
        return ONE_TO_MANY;
      }
      else if (this == MANY_TO_MANY)
      {
        return MANY_TO_MANY;
      }
      else
      {
        // Not reachable through the four static instances.
        throw new IllegalStateException("Invalid relationship type object");
      }
    }

    /// <summary>Returns the <see cref="RelationshipType" /> object corresponding to a given string.</summary>
    /// <param name="typeString">A string representing a cardinality type</param>
    /// <returns><see cref="RelationshipType" /> object matching the given string</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="FromText"]/*' />
    public static RelationshipType FromText(System.String typeString)
    {
      // The match is exact and case-sensitive against the names given to the constants, such as
      // "OneToMany"; a null string throws before any comparison.
      if (typeString.Equals(ONE_TO_ONE.m_Value))
      {
        return ONE_TO_ONE;
      }
      else if (typeString.Equals(ONE_TO_MANY.m_Value))
      {
        return ONE_TO_MANY;
      }
      else if (typeString.Equals(MANY_TO_ONE.m_Value))
      {
        return MANY_TO_ONE;
      }
      else if (typeString.Equals(MANY_TO_MANY.m_Value))
      {
        return MANY_TO_MANY;
      }
      else
      {
        throw new IllegalArgumentException("Invalid relationship type: " + typeString);
      }
    }
  }
}
