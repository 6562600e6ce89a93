/*
 * Infers an attribute's value from an ordered table of condition/value rows plus an optional false
 * value; rows are checked top to bottom and the first true condition wins. AddRow type-checks and
 * appends rows. Think evaluates them for one instance and passes the result to the attribute. Once
 * a condition yields a TemporalValue, Think instead collects condition/value pairs and hands them
 * to TemporalEvaluation, which calls back into EvaluateSlice to choose a row for each time slice.
 * BackwardChain reports either every expression or only those a slice pass marks relevant. A scope
 * id set through SetScopeId gives Think and BackwardChain an EvaluationContext.
 */
namespace Oracle.Determinations.Engine.Local {

using System;

using Oracle.Determinations.Masquerade.Util;
using Lang = Oracle.Determinations.Masquerade.Lang;

using EvaluationContext    = Oracle.Determinations.Engine.Local.Eval.EvaluationContext;
using Expression           = Oracle.Determinations.Engine.Local.Eval.Expression;
using ExpressionEvaluation = Oracle.Determinations.Engine.Local.Eval.ExpressionEvaluation;
using ExpressionVisitor    = Oracle.Determinations.Engine.Local.Eval.ExpressionVisitor;
using Relevance            = Oracle.Determinations.Engine.Local.Eval.Relevance;
using SliceEvaluator       = Oracle.Determinations.Engine.Local.Eval.SliceEvaluator;
using ChangePointDate      = Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;
using TemporalEvaluation   = Oracle.Determinations.Engine.Local.Temporal.TemporalEvaluation;
using TemporalValue        = Oracle.Determinations.Engine.Local.Temporal.TemporalValue;

public sealed class RuleTableValue : AbstractAttributeRule, SliceEvaluator {

    /// <summary>
    /// Parallel to m_Conditions: entry j of each list is row j. AddRow appends to both only after
    /// validation, so both lists always have the same length.
    /// </summary>
    private readonly List m_Values;
    private readonly List m_Conditions;

    /// <summary>
    /// Stays null until SetScopeId is called; while null, Think and BackwardChain evaluate with a
    /// null EvaluationContext.
    /// </summary>
    private string m_ScopeId;

    internal RuleTableValue(LocalAttribute attr) : base(attr) {
        m_Values = new ArrayList(5);
        m_Conditions = new ArrayList(5);
        m_ScopeId = null;
    }//-- end of constructor

    /// <summary>
    /// Takes effect on later calls, because Think and BackwardChain build a new EvaluationContext
    /// from this id each time they run.
    /// </summary>
    public void SetScopeId(string scopeId) {
        m_ScopeId = scopeId;
    }//-- end of method setScopeId()
    
    /// <summary>
    /// Rows are kept in insertion order, and that order is the priority order Think uses.
    /// </summary>
    public void AddRow(Expression condition, Expression value) {
        // The condition's value type must include the boolean bit; rows that fail this are
        // rejected here and never reach evaluation.
        if ((condition.GetValueType() & HaleyType.BOOLEAN) == 0) {
            throw new Lang.IllegalArgumentException(
                        "Condition for table rule value must be boolean");
        }//-- end if

        // Both checks are bitwise tests on type masks, so a value type only needs to share one bit
        // with the required mask to pass.
        sbyte attrType = m_Attribute.GetValueType();
        // If the attribute's type is a number or currency, any number or currency value is
        // accepted, even a different one. Otherwise the two types must share at least one bit.
        if ((attrType & HaleyType.NUMBER_OR_CURRENCY) != 0) {
            if ((value.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0) {
                throw new Lang.IllegalArgumentException("" +
                        "Cannot set table row value to given expression, " +
                        "type incompatible with the attribute " +
                        m_Attribute.GetName() + ": " + 
                        HaleyType.ToString(attrType) + 
                        " cannot be set from " +
                        HaleyType.ToString(value.GetValueType()));
            }//-- end if
        } else {
            if ((attrType & value.GetValueType()) == 0) {
                throw new Lang.IllegalArgumentException("" +
                        "Cannot set table row value to given expression, " +
                        "type incompatible with the attribute " +
                        m_Attribute.GetName() + ": " + 
                        HaleyType.ToString(attrType) + 
                        " cannot be set from " +
                        HaleyType.ToString(value.GetValueType()));
            }//-- end if
        }//-- end if

        m_Values.Add(value);
        m_Conditions.Add(condition);
    }//-- end of method addRow()

    /// <summary>
    /// A user-set value always wins, so this rule infers nothing for that instance.
    /// </summary>
    protected override internal void Think(LocalEntityInstance instance) {
        if (m_Attribute.IsUserSet(instance)) {
            return;
        }//-- end if

        int n = m_Conditions.Size();
        // Stays null until some condition returns a TemporalValue. Rows before that point have
        // already been found false for all time, so they are never stored. The index i therefore
        // packs the stored pairs from slot 0.
        object[] parameters = null;
        int i = 0;
        bool isTemporal = false;
        EvaluationContext evaluationContext = null;
        if (m_ScopeId != null) {
            evaluationContext = new EvaluationContext(null, m_ScopeId, instance);
        }
        for (int j = 0; j < n; j++) {
            Expression expression = (Expression) m_Conditions.Get(j);
            object obj =  expression.Evaluate(evaluationContext, instance);
            if (obj is TemporalValue && !isTemporal) {
                // The size 2n+2 leaves room for every row pair plus the default pair added after
                // the loop. For example, n = 3 gives 8 slots.
                parameters = new object[n * 2 + 2];
                isTemporal = true;
            }//-- end if
            if (isTemporal) {
                parameters[i++] = obj;
                // From the first temporal row onward, each value is evaluated and stored, even
                // when its condition is not true at every point in time.
                parameters[i++] = ((Expression) m_Values.Get(j)).Evaluate(evaluationContext, instance);
            }//-- end if
            // This is a reference test against the shared TRUE instance. A TemporalValue never
            // matches it, so temporal rows fall through and the loop keeps collecting pairs.
            if (Lang.Boolean.TRUE == obj) {
                if (isTemporal) {
                   m_Attribute.InferValue(instance, TemporalEvaluation.EvaluateWithSlices(instance, parameters, (bool[]) null, this));
                } else {
                   m_Attribute.InferValue(instance, ((Expression) m_Values.Get(j)).Evaluate(evaluationContext, instance));
                }//-- end if
                return;
            }//-- end if
            // A non-temporal uncertain condition ends the scan. A heuristic rule infers null in
            // this case, and any other rule infers the Uncertain marker itself.
            if (obj == (object) Uncertain.INSTANCE) {
                if (isTemporal) {
                    m_Attribute.InferValue(instance, TemporalEvaluation.EvaluateWithSlices(instance, parameters, (bool[]) null, this));
                } else {
                    if (IsHeuristicRule()) {
                        m_Attribute.InferValue(instance, null);
                        return;
                    }//-- end if
                    m_Attribute.InferValue(instance, obj);    //-- give up
                }//-- end if
                return;
            }//-- end if
            // An unknown condition stops the scan, because a lower row cannot be chosen while a
            // higher one might still turn out true.
            if (obj == null) {
                if (isTemporal) {
                    m_Attribute.InferValue(instance, TemporalEvaluation.EvaluateWithSlices(instance, parameters, (bool[]) null, this));
                } else {
                    m_Attribute.InferValue(instance, obj);
                }//-- end if
                return;
            }//-- end if
        }//-- end for

	    //-- If we got to here, no valid condition has been found
	    if (isTemporal) {
	      // When no row settles the result, a TRUE condition paired with the false value is
	      // appended as a final default row. This lets the slice evaluator fall through to it.
	      parameters[i++] = Lang.Boolean.TRUE;
	      if (m_FalseValue != null) {
	    	  parameters[i++] = m_FalseValue.Evaluate(evaluationContext, instance);
	      } else {
	    	  parameters[i++] = null;
	      }//-- end if
	      m_Attribute.InferValue(instance, TemporalEvaluation.EvaluateWithSlices(instance, parameters, (bool[]) null, this));
	    } else {
	      if (m_FalseValue != null) {
	    	  m_Attribute.InferValue(instance, m_FalseValue.Evaluate(evaluationContext, instance));
	      } else {
	    	  m_Attribute.InferValue(instance, null);
	      }//-- end if
	    }//-- end if

	  }//-- end of method think()
 
    
    /// <summary>
    /// Params holds condition/value pairs in even/odd slots. Relevance indexes follow the same
    /// layout: condition i, value i + 1.
    /// </summary>
    public object EvaluateSlice(
            LocalEntityInstance instance,
            ChangePointDate startDate,
            ChangePointDate endDate,
            object[] Params,
            Relevance[] relevance) {
        int n = Params.Length;
        bool unknownFound = false;
	    object obj = null;
	    for (int i = 0; i < n; i += 2) {
	    	Relevance.SetRelevance(relevance, i, startDate, endDate);
	    	object obj1 = Params[i];
	    	if (Lang.Boolean.TRUE == obj1) {
	    	    Relevance.SetRelevance(relevance, i + 1, startDate, endDate);
			    // A true row after an unknown one still yields null, because the unknown row above
			    // it might also be true. Example: [null, b, TRUE, c] gives null. With a relevance
			    // array, slots 0 to 3 are all marked.
			    if (unknownFound) 
			        break;
			    obj = Params[i + 1];
			    break;
			}//-- end if
			if (obj1 == null) {
			    Relevance.SetRelevance(relevance, i + 1, startDate, endDate);
			    if (!unknownFound) {
			        unknownFound = true;
			        obj = null;
			        // Without a relevance array the answer is already known to be unknown, so the
			        // scan stops. With one, the scan goes on only to mark the relevance of later
			        // rows.
			        if (relevance == null) 
				        break;
			    }//-- end if
			}//-- end if
			if (obj1 == (object) Uncertain.INSTANCE) {
			    // A heuristic rule turns uncertainty into null, and any other rule returns the
			    // Uncertain marker. In both cases this overrides an earlier unknown result.
			    if (IsHeuristicRule()) {
				    obj = null;
				    break;
			    }//-- end if
			    obj = Uncertain.INSTANCE;
			    break;
			}//-- end if
	    }//-- end for
	    return obj;
	}//-- end of method evaluateSlice()

    public override void BackwardChain(
              LocalEntityInstance instance,
              BackwardChainReporter reporter,
              Relevance ruleRelevance) {
        EvaluationContext evaluationContext = null;
        if (m_ScopeId != null) {
            evaluationContext = new EvaluationContext(null, m_ScopeId, instance);
        }//-- end if

        int n = m_Conditions.Size();
	    // The array has one slot per condition and per value, plus two for the default row,
	    // matching the layout EvaluateSlice reads.
	    Relevance[] relevances = Relevance.Create(2 * n + 2);

	    // Flags are compared by reference, so only the ALL instance itself takes this path.
	    if ((object) reporter.GetFlags() == (object) BackwardChainFlags.ALL) {
	        //-- Backward chain to all elements
            for (int i = 0; i < n; i++) {
                ((Expression) m_Conditions.Get(i)).BackwardChain(evaluationContext, instance, reporter, Relevance.ALWAYS);
                ((Expression) m_Values.Get(i)).BackwardChain(evaluationContext, instance, reporter, Relevance.ALWAYS);
            }//-- end for

            if (m_FalseValue != null) {
                m_FalseValue.BackwardChain(evaluationContext, instance, reporter, Relevance.ALWAYS);
            }//-- end if

		  // In this path every expression is reported with ALWAYS relevance, and no slice
		  // evaluation is done.
		  return;
	    }//-- end if

	    //-- Backward chain only to the true values

	    object[] parameters = new object[2 * n + 2];
	    for (int j = 0; j < n; j++) {
	        // Unlike Think, each row keeps the fixed slots 2j and 2j+1. The relevance indexes
	        // computed below must line up with m_Conditions and m_Values by position.
	        parameters[j * 2] = ExpressionUtils.CheckedEvaluate(evaluationContext, ((Expression) m_Conditions.Get(j)), instance);
	        if (Lang.Boolean.TRUE == parameters[j * 2]) {
	            // A value is evaluated only when its condition is TRUE; otherwise its slot stays
	            // null.
	            parameters[j * 2 + 1]=ExpressionUtils.CheckedEvaluate(evaluationContext, ((Expression) m_Values.Get(j)), instance);
	        }//-- end if
	    }//-- end for
	    // The default row sits at slots 2n and 2n+1, as in Think.
	    parameters[n * 2] = Lang.Boolean.TRUE;
	    if (m_FalseValue != null) {
	        parameters[n * 2 + 1] = ExpressionUtils.CheckedEvaluate(evaluationContext, m_FalseValue, instance);
	    }//-- end if

	    // This fills relevances with the periods in which each condition or value affects the
	    // result, within ruleRelevance.
	    TemporalEvaluation.BackwardChainWithSlices(instance, ruleRelevance, parameters, null, this, relevances);

	    for (int k = 0; k < n; k++) {
	        ExpressionEvaluation.BackwardChain(evaluationContext, ((Expression) m_Conditions.Get(k)), instance, reporter, relevances[k * 2]);
	        ExpressionEvaluation.BackwardChain(evaluationContext, ((Expression) m_Values.Get(k)), instance, reporter, relevances[k * 2 + 1]);
	    }//-- end for

	    if (m_FalseValue != null) {
	        ExpressionEvaluation.BackwardChain(evaluationContext, m_FalseValue, instance, reporter, relevances[n * 2 + 1]);
	    }//-- end if
	 }//-- end of method backwardChain
        
    /// <summary>
    /// Visits each row's condition and then its value, in row order, and visits the false value
    /// last if there is one.
    /// </summary>
    public override void VisitExpressions(ExpressionVisitor visitor,
                                          object arg) {
        int n = m_Conditions.Size();
        for (int i = 0; i < n; i++) {
            Expression condition = (Expression) m_Conditions.Get(i);
            Expression value     = (Expression) m_Values.Get(i);
            visitor.VisitExpression(condition, arg);
            visitor.VisitExpression(value,     arg);
        }//-- end for

        if (m_FalseValue != null) {
            visitor.VisitExpression(m_FalseValue, arg);
        }//-- end if
    }//-- end of method visitExpressions()
        
    /// <summary>
    /// Prints the entity, the attribute, each row's condition and value in order, and the false
    /// value.
    /// </summary>
    public override string ToString() {
        Lang.StringBuffer s = new Lang.StringBuffer(120);
        s.Append("RuleSimpleValue { Entity = ");
        s.Append(m_Entity);
        s.Append(" ; attribute = ");
        s.Append(m_Attribute);
        int n = m_Conditions.Size();
        for (int i = 0; i < n; i++) {
            s.Append(" ; condition = ");
            s.Append(m_Conditions.Get(i));
            s.Append(" ; true value = ");
            s.Append(m_Values.Get(i));
        }//-- end for
        s.Append(" ; false value = ");
        s.Append(m_FalseValue);
        s.Append(" }");
        return s.ToString();
    }//-- end of method toString()

}//-- end of class RuleTableValue

}//-- end of namespace Oracle.Determinations.Engine.Local
