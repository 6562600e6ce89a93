/*
 * Declares the evaluation contract for rule expressions. An Expression evaluates against an
 * EvaluationContext and a LocalEntityInstance, backward-chains through a BackwardChainReporter,
 * lets a visitor walk its children, and reports its value type and a short feature mask. Of the
 * two slice evaluators, one also takes a start and end ChangePointDate and a Relevance array, and
 * the other only the instance and parameters.
 */
namespace Oracle.Determinations.Engine.Local.Eval {
    using Oracle.Determinations.Masquerade.Util;
    using Oracle.Determinations.Engine.Local.Temporal;
    using Oracle.Determinations.Masquerade;
    using Oracle.Determinations.Masquerade.IO;
    
    public interface Expression : Serializable {
        
        object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance);
        
        void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance);
        
        void AcceptChildren(ExpressionVisitor visitor, object arg);
        
        sbyte GetValueType();
        
        short GetFeatures();
    }
    
    /// <summary>
    /// Each flag is a distinct power of two, so flags can be ORed into a short, the type
    /// GetFeatures returns, and tested with AND. For example, CUSTOM_FUNCTION_CALL |
    /// ATTRIBUTE_REFERENCED is 1 + 8 = 9, and all five together make 31. DEFAULT, zero, has no bit
    /// set.
    /// </summary>
    public static class Features {
        
        public const short DEFAULT = 0;
        
        public const short CUSTOM_FUNCTION_CALL = 1;
        
        public const short CUSTOM_FORMATTER_CALL = 2;
        
        public const short SCOPE_REFERENCED = 4;
        
        public const short ATTRIBUTE_REFERENCED = 8;
        
        public const short RELATIONSHIP_REFERENCED = 16;
    }
    
    public interface NonConditionalSliceEvaluator {
        
        object EvaluateSliceNonConditional(LocalEntityInstance instance, System.Object[] Params);
    }
    
    public interface SliceEvaluator {
        
        object EvaluateSlice(LocalEntityInstance instance, Oracle.Determinations.Engine.Local.Temporal.ChangePointDate startDate, Oracle.Determinations.Engine.Local.Temporal.ChangePointDate endDate, System.Object[] Params, Oracle.Determinations.Engine.Local.Eval.Relevance[] relevance);
    }
}
