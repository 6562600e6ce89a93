using System;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
  /// <summary>
  /// Find the current date and time for the the session.
  /// 
  /// Result of this expression is null if the current date and time
  /// cannot yet be determined.
  /// </summary>
  public sealed class ExpressionCurrentTime : Expression, Serializable
  {
    private LocalAttribute global_CurrentDateTime;

    /// <summary>
    /// This expression is specific to a particular rulebase -- though
    /// it does not depend directly on any attribute, it depends on
    /// the implicit _auto_current_time attribute.  This constructor
    /// initializes the attribute dependency for this expression.
    /// </summary>
    /// <param name="rulebase">The <see cref="LocalRulebase" /> which contains the current
    /// date-time expression for this object</param>
    public ExpressionCurrentTime(LocalRulebase rulebase)
    {
      // The current time is read from a hidden attribute on the global entity, so the rulebase
      // must define _auto_current_time or the stored attribute is unusable.
      LocalEntity global_Entity = (LocalEntity)rulebase.GetGlobalEntity();
      this.global_CurrentDateTime = (LocalAttribute)global_Entity.GetHiddenAttribute("_auto_current_time");
    }

    /// <summary>
    /// Getter for the global attribute object associated with determinations _auto_current_time built-in
    /// </summary>
    /// <returns>A <see cref="LocalAttribute" /> representing the _auto_current_time built-in attribute</returns>
    public LocalAttribute GetCurrentDateTimeAttribute()
    {
      return global_CurrentDateTime;
    }

    /// <summary>
    /// See <see cref="Expression.AcceptChildren" />.
    /// </summary>
    public void AcceptChildren(ExpressionVisitor visitor, System.Object arg)
    {
    }

    /// <summary>
    /// No sub-expressions and no direct attribute dependency are walked here, so backward chaining
    /// has nothing to do.
    /// </summary>
    public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
    {
      // There is nothing to do
    }

    /// <summary>
    /// See <see cref="Expression.Evaluate" />
    /// </summary>
    public object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
    {
      // The instance passed in is used only to reach its session; the value always comes from the
      // global instance, and is null until the current time is known.
      return global_CurrentDateTime.GetValue(instance.GetSession().GetGlobalEntityInstance());
    }

    /// <summary>
    /// See <see cref="Expression.GetValueType" />.
    /// </summary>
    public sbyte GetValueType()
    {
      return HaleyType.DATETIME;
    }

    /// <summary>See <see cref="Expression.GetFeatures" />.</summary>
    public short GetFeatures()
    {
      return Features.DEFAULT;
    }
  }
}
