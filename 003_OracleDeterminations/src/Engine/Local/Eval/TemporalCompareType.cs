/*
 * Defines six comparison kinds as static singleton instances of a sealed class, each holding a
 * readable description. The private constructor means new instances can only be created inside
 * this class. GetDescription returns the description, and ToString wraps it in the type name.
 */
using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>  
    /// Pattern:  Type Safe Enum
    /// </summary>
    public sealed class TemporalCompareType : Serializable
    {
        public static readonly TemporalCompareType EQUALS = new TemporalCompareType("equal");
        public static readonly TemporalCompareType GREATER_THAN_EQUALS = new TemporalCompareType("greater than or equal");
        public static readonly TemporalCompareType GREATER_THAN = new TemporalCompareType("greater than");
        public static readonly TemporalCompareType LESS_THAN = new TemporalCompareType("less than");
        public static readonly TemporalCompareType LESS_THAN_EQUALS = new TemporalCompareType("less than or equal");
        public static readonly TemporalCompareType NOT_EQUALS = new TemporalCompareType("not equal");
        
        private readonly string description;
        
        private TemporalCompareType(string description)
        {
            this.description = description;
        }
        
        public string GetDescription()
        {
            return description;
        }
        
        public override string ToString()
        {
            // For EQUALS this yields "TemporalCompareType {equal}"; the char '}' is concatenated
            // as text.
            return "TemporalCompareType {"+description+'}';
        }
    }
}
