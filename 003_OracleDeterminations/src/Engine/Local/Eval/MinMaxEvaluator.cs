using System;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Boolean=Oracle.Determinations.Masquerade.Lang.Boolean;


namespace Oracle.Determinations.Engine.Local.Eval
{

  /// <summary>
  /// Utility class which can compute both min and max attributes from
  /// an aggregate of values and certainty qualifiers.  Given the same
  /// inputs, this class computes an output specified by the Haley
  /// language specification for the min and max attributes.  The
  /// implementation is provided here to facilitate code reuse
  /// for both operators, i.e. much of their implementation is identical
  /// and this class allows implementation to be shared.
  /// 
  /// See <see cref="ExpressionInArray" /> for a usage example of how
  /// this class is currently used.
  /// 
  /// This class is stateful and meant to perform a single computation.
  /// Once the final min or max value is determined, a new instance of
  /// this class must be instantiated to recompute a new min/max value.
  /// </summary>
  public sealed class MinMaxEvaluator
  {

    /// <summary>The maximum operator type</summary>
    public const sbyte MAXIMUM = 1;
    /// <summary>The minimum operator type</summary>
    public const sbyte MINIMUM = 2;

    private readonly sbyte m_Op;
    private bool m_Unknown = false;
    private bool m_Uncertain = false;
    private IComparable m_BestValue = null;
    /// <summary>
    /// Slots are indexed by qualifier: 0 for TRUE, 1 for uncertain, 2 for no qualifier. A FALSE
    /// qualifier never fills a slot.
    /// </summary>
    private readonly IComparable[] bestFit = new IComparable[3]; // For any qualifier (including null), for certainty, for known

    /// <summary>
    /// A new MinMaxEvaluator also specifies whether this evaluator
    /// returns either the maximum attribute via <see cref="MinMaxEvaluator.MAXIMUM" />
    /// or the minimum attribute via <see cref="MinMaxEvaluator.MINIMUM" />
    /// </summary>
    /// <param name="op">The type of operation performed by this evaluator, min or max</param>
    public MinMaxEvaluator(sbyte op)
    {
      // Only MAXIMUM (1) and MINIMUM (2) are accepted.
      if (op < MAXIMUM || op > MINIMUM)
      {
        throw new IllegalArgumentException("Unable to decipher min/max evaluation operator " + op);
      }
      m_Op = op;
    }

    /// <summary>
    /// Feeds a value-qualifier pair into this evaluator.  The "val" argument
    /// can be any non-<tt>null</tt> object including <see cref="Uncertain.INSTANCE" />.
    /// The evaluator is currently seeded with the initial value to be compared:
    /// a <tt>null</tt> val and a <tt>null</tt> valQualifier.  In this case the evaluator
    /// treats the value as undefined, but it does not propagate the unknown-ness
    /// to its return value. Thus, this method will only return false
    /// (indicating that min/max can be short-circuited and returned
    /// from later calls of <see cref="MinMaxEvaluator.CalculateResult" />) only if it has
    /// determined its value will be uncertain.  Uncertainty occurs when
    /// (val is <see cref="Uncertain.INSTANCE" />) and
    /// ((valQualifier <see cref="Boolean.TRUE" />) or (valQualifier is
    /// <see cref="Uncertain.INSTANCE" />)).
    /// </summary>
    /// <param name="val">A value fed into this evaluator for a min/max calculation.
    /// It may not be null -- use <see cref="Uncertain.INSTANCE" /> to feed uncertain values into evaluator.</param>
    /// <param name="valQualifier">A qualifier corresponding to val fed into this evaluator for a min/max
    /// calculation.  This can be either a null object, a
    /// <see cref="Boolean" /> object or the <see cref="Uncertain.INSTANCE" />
    /// object</param>
    /// <returns>true unless short-circuit condition for result uncertain is met</returns>
    public bool FeedValue(System.Object val, System.Object valQualifier) 
    {
      // Once uncertainty is fixed no further value can change the result, so more feeding is
      // treated as misuse.
      if (m_Uncertain)
      {
        // it's likely a programmer error by callee to call this method
        // after it has returned false.
        throw new IllegalStateException("Can't call feedValue() after it has returned false");
      }
      // UNCERTAIN takes precedence over TRUE takes precedence over all else
      int cIdx;
      if (valQualifier == null)
      {
        cIdx = 2;
      }
      else if (valQualifier == Uncertain.INSTANCE)
      {
        cIdx = 1;
      }
      else if (Boolean.TRUE.Equals(valQualifier))
      {
        cIdx = 0;
      }
      else
      {
        // A FALSE qualifier gets no slot, so its value is ignored entirely.
        cIdx = -1;
      }

      if (cIdx >= 0)
      { // we have a valid (non-min-max) qualifier state -- remember the extremes
        // An unknown value under a TRUE, uncertain or absent qualifier makes the whole result
        // unknown.
        if (val == null)
        {
          m_Unknown = true;
        }
        else if (val == Uncertain.INSTANCE)
        {
          // Only an uncertain value under a TRUE or uncertain qualifier forces an uncertain
          // result; under no qualifier it only counts as unknown.
          if (valQualifier == null)
          {
            m_Unknown = true;
          }
          else
          {
            // we're never going to beat uncertain (indicating two uncertains), so stop here
            m_Uncertain = true;
            return false;
          }
        }
        else
        { // true value
          // Values in each slot must be comparable with one another; a value that is not
          // IComparable throws here.
          if (bestFit[cIdx] == null)
          {
            bestFit[cIdx] = (IComparable) val;
          }
          else
          {
            // Ties keep the earlier value, because only a strict comparison replaces it.
            int cmpVal = bestFit[cIdx].CompareTo(val);
            switch (m_Op)
            {
              case MAXIMUM:
                if (cmpVal < 0)
                {
                  bestFit[cIdx] = (IComparable) val;
                }
                break;

              case MINIMUM:
                if (cmpVal > 0)
                {
                  bestFit[cIdx] = (IComparable) val;
                }
                break;

              default:
                throw new IllegalStateException("Min/Max operator is in an unknown state");
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Calculates the result of the aggregate values fed into this
    /// evaluator so far.  This evaluator's <tt>feedValue</tt> method
    /// should be called at least once prior to this method is called.
    /// </summary>
    /// <returns>
    /// The result of the aggregate values fed into this
    /// evaluator so far, which could possibly be
    /// <tt>null</tt> indicating unknown or <see cref="Uncertain.INSTANCE" />
    /// indicating an uncertain result based on the values it has seen.
    /// </returns>
    public object CalculateResult()
    {
      // Uncertain is checked before unknown, so it wins when both are set.
      if (m_Uncertain)
      {
        return Uncertain.INSTANCE;
      }
      if (m_Unknown)
      {
        return null;
      }

      bool hasValue = true;
      m_BestValue = null;
      int foundIdx = 0;
      // Picks the best value across slots, and then its slot decides the result. For example,
      // under maximum, TRUE 5 and uncertain 7 give uncertain, because 7 wins and came from slot 1.
      // TRUE 7 and uncertain 5 give 7.
      for (int cIdx = 0; cIdx <= 2; cIdx++)
      {
        // Check every qualifier state
        if (bestFit[cIdx] != null)
        {
          bool beatValue = false;
          if (hasValue)
          {
            // this is the first qualifier state we've seen
            // store the value and continue
            beatValue = true;
            hasValue = false;
          }
          else
          {
            // otherwsise compare to see which value is actually better fit
            int cmpVal = bestFit[cIdx].CompareTo(m_BestValue);
            switch (m_Op)
            {
              case MAXIMUM:
                beatValue = (cmpVal > 0);
                break;

              case MINIMUM:
                beatValue = (cmpVal < 0);
                break;

              default:
                throw new IllegalStateException("Min/Max operator is in an unknown state");
            }
          }
          if (beatValue)
          {
            m_BestValue = bestFit[cIdx];
            foundIdx = cIdx;
          }
        }
      }
      // ok now we consider the best fit in terms of result certainty
      if (hasValue)
      {
        // no value found, must mean all were uncertain so return as much
        return Uncertain.INSTANCE;
      }
      if (foundIdx == 0)
      { // TRUE qualifier
        return m_BestValue;
      }
      if (foundIdx == 1)
      { // UNCERTAIN qualifier
        return Uncertain.INSTANCE;
      }

      // The best value came from an unqualified slot, so the result is unknown.
      return null;
    }

    /// <summary>
    /// Sets the "relevance" of this evaluator. This method computes
    /// the relevance of the min or max value the same way it computes
    /// which attribute is the min or max.  If two qualifiers or values
    /// are considered equal by relevance, then the relevance will be set
    /// for both of them.  That is, since the evaluator uses simple "&lt;" and "&gt;"
    /// operators to compare the given values, then <tt>a.equals(b)
    /// ==&gt; a == b</tt> Therefore, this method will set relevance on both
    /// fed values if they are equal values even if the Clif/Deterministically
    /// documentation disagrees.
    ///
    /// Note that <tt>setRelevance</tt> will be called only a single time per instance-pair
    /// of <tt>valRelevance</tt> and <tt>qualifierRelevance</tt> such that
    /// they are results of querying this object's <see cref="MinMaxEvaluator.CalculateResult()" />
    /// method. Calling the relevance methods more than one time has undefined behavior.
    /// </summary>
    /// <param name="val">A value fed into this evaluator for a min/max calculation.
    /// It may not be null -- use <see cref="Uncertain.INSTANCE" /> to feed uncertain values into evaluator.</param>
    /// <param name="valQualifier">A qualifier corresponding to val fed into this evaluator for a min/max
    /// calculation.  This can be either a null object, a
    /// <see cref="Boolean" /> object or the <see cref="Uncertain.INSTANCE" />
    /// object</param>
    /// <param name="valStart">The starting change point in which this value and qualifier apply</param>
    /// <param name="valEnd">The ending change point in which this value and qualifier apply</param>
    /// <param name="valRelevance">The <see cref="Relevance" /> object where any relevance on
    /// the value val is to be set.</param>
    /// <param name="qualifierRelevance">The <see cref="Relevance" /> object where any relevance on
    /// the value valQualifier is set.</param>
    public void SetRelevance(System.Object val, System.Object valQualifier, ChangePointDate valStart, ChangePointDate valEnd, Relevance valRelevance, Relevance qualifierRelevance)
    {
      if (m_Uncertain)
      {
        // With an uncertain result, only the inputs that caused it are marked relevant.
        if (val == Uncertain.INSTANCE && (valQualifier == Uncertain.INSTANCE || Boolean.TRUE.Equals(valQualifier)))
        {
          qualifierRelevance.SetRelevance(valStart, valEnd);
          valRelevance.SetRelevance(valStart, valEnd);
        }
      }
      else if (m_Unknown)
      {
        qualifierRelevance.SetRelevance(valStart, valEnd);
        // A FALSE qualifier excludes its value, so only the qualifier is relevant for that input.
        if (!Boolean.FALSE.Equals(valQualifier))
        {
          valRelevance.SetRelevance(valStart, valEnd);
        }
      }
      else
      {
        if (Boolean.FALSE.Equals(valQualifier))
        {
          qualifierRelevance.SetRelevance(valStart, valEnd);
        }
        else
        {
          valRelevance.SetRelevance(valStart, valEnd);
          // Every value equal to the winner also gets its qualifier marked, so ties all count as
          // relevant.
          if (m_BestValue.Equals(val))
          {
            qualifierRelevance.SetRelevance(valStart, valEnd);
          }
        }
      }
    }
  }
}
