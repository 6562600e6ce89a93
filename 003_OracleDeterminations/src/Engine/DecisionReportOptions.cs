/*
 * Immutable bundle of display flags and a date window that decides what a decision report shows.
 * Callers start from the shared RELEVANT or ALL preset and chain the With/From/UpTo methods. Each
 * of these returns the same instance when the requested value already matches, and otherwise a new
 * instance with only that setting changed, so the presets themselves are never altered. Null dates
 * are replaced by EARLIEST or LATEST. The start-before-end rule is checked only when Validate is
 * called. Equality and hashing cover all seven fields.
 */
using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine
{

    /// <summary>
    /// An object containing all options passed for a decision report.
    /// </summary>
    public sealed class DecisionReportOptions : Serializable
    {
        /// <summary>
        /// Default preset: relevance shown; irrelevant, silent, invisible and hypothetical items
        /// hidden; dates span EARLIEST to LATEST.
        /// </summary>
        public static readonly DecisionReportOptions RELEVANT = new DecisionReportOptions(false, true, false, false, false, ChangePointDate.EARLIEST, ChangePointDate.LATEST);

        /// <summary>
        /// Preset with the first two flags swapped relative to RELEVANT: irrelevant items shown,
        /// relevance flag off.
        /// </summary>
        public static readonly DecisionReportOptions ALL = new DecisionReportOptions(true, false, false, false, false, ChangePointDate.EARLIEST, ChangePointDate.LATEST);

        private readonly bool showIrrelevant;
        private readonly bool showRelevance;
        private readonly bool showSilent;
        private readonly bool showInvisible;
        private readonly bool showHypothetical;
        private readonly ChangePointDate startDate;
        private readonly ChangePointDate endDate;

        /// <summary>
        /// Private, so every instance comes from a preset and the copy-with-change methods below.
        /// </summary>
        private DecisionReportOptions(bool showIrrelevant, bool showRelevance, bool showSilent, bool showInvisible, bool showHypothetical, ChangePointDate startDate, ChangePointDate endDate)
        {
            this.showIrrelevant = showIrrelevant;
            this.showRelevance = showRelevance;
            this.showSilent = showSilent;
            this.showInvisible = showInvisible;
            this.showHypothetical = showHypothetical;
            this.startDate = startDate;
            this.endDate = endDate;
        }

        /// <summary>
        /// Returns the shared RELEVANT object rather than a new one; sharing works because no field
        /// can change after construction.
        /// </summary>
        public static DecisionReportOptions Create()
        {
            return RELEVANT;
        }

        /// <summary>
        /// Irrelevant(true) gives ALL and Irrelevant(false) gives RELEVANT; Relevant below is its
        /// mirror, so Relevant(x) equals Irrelevant(!x).
        /// </summary>
        public static DecisionReportOptions Irrelevant(bool irr)
        {
            return irr ? ALL : RELEVANT;
        }

        public static DecisionReportOptions Relevant(bool rel)
        {
            return rel ? RELEVANT : ALL;
        }

        public DecisionReportOptions WithIrrelevant(bool irr)
        {
            // Sets showRelevance to the opposite of irr, so RELEVANT.WithIrrelevant(true) yields
            // irrelevant=true, relevance=false. The early return compares only showIrrelevant, so
            // on an instance from WithIrrelevantAndRelevance, WithIrrelevant(true) returns it
            // unchanged with both flags still true.
            return irr != showIrrelevant ? new DecisionReportOptions(irr, !irr, showSilent, showInvisible, showHypothetical, startDate, endDate) : this;
        }

        /// <summary>
        /// The only way to get both irrelevant and relevance flags true; always allocates, even if
        /// they already are.
        /// </summary>
        public DecisionReportOptions WithIrrelevantAndRelevance()
        {
            return new DecisionReportOptions(true, true, showSilent, showInvisible, showHypothetical, startDate, endDate);
        }

        public DecisionReportOptions WithSilent(bool silent)
        {
            return silent != showSilent ? new DecisionReportOptions(showIrrelevant, showRelevance, silent, showInvisible, showHypothetical, startDate, endDate) : this;
        }

        public DecisionReportOptions WithInvisible(bool invis)
        {
            return invis != showInvisible ? new DecisionReportOptions(showIrrelevant, showRelevance, showSilent, invis, showHypothetical, startDate, endDate) : this;
        }

        public DecisionReportOptions WithSilentInvisible(bool silent, bool invisible)
        {
            // A new instance is built if either flag differs; both values are then taken from the
            // arguments.
            return silent != showSilent || invisible != showInvisible ? new DecisionReportOptions(showIrrelevant, showRelevance, silent, invisible, showHypothetical, startDate, endDate) : this;
        }

        public DecisionReportOptions WithHypothetical(bool hypo)
        {
            return hypo != showHypothetical ? new DecisionReportOptions(showIrrelevant, showRelevance, showSilent, showInvisible, hypo, startDate, endDate) : this;
        }

        public DecisionReportOptions From(ChangePointDate f)
        {
            // A null start means no lower bound and becomes EARLIEST.
            if (f == null)
            {
                f = ChangePointDate.EARLIEST;
            }
            // Compared with Equals, so passing a different object equal to the current start keeps
            // this instance.
            return !f.Equals(startDate) ? new DecisionReportOptions(showIrrelevant, showRelevance, showSilent, showInvisible, showHypothetical, f, endDate) : this;
        }

        public DecisionReportOptions UpTo(ChangePointDate t)
        {
            if (t == null)
            {
                t = ChangePointDate.LATEST;
            }
            return !t.Equals(endDate) ? new DecisionReportOptions(showIrrelevant, showRelevance, showSilent, showInvisible, showHypothetical, startDate, t) : this;
        }

        public DecisionReportOptions WithDateRange(ChangePointDate st, ChangePointDate en)
        {
            // Each null bound is normalised on its own before comparing, so WithDateRange(null,
            // null) restores the full range.
            if (st == null)
            {
                st = ChangePointDate.EARLIEST;
            }
            if (en == null)
            {
                en = ChangePointDate.LATEST;
            }
            return !st.Equals(startDate) || !en.Equals(endDate) ? new DecisionReportOptions(showIrrelevant, showRelevance, showSilent, showInvisible, showHypothetical, st, en) : this;
        }

        public DecisionReportOptions Validate()
        {
            // Throws only when start is strictly after end; equal dates pass since CompareTo
            // returns 0. Returns this so it can end a chain.
            if (startDate.CompareTo(endDate) > 0)
            {
                throw new IllegalArgumentException(MessageFormat.Format("The start date {0} should be less than the end date {1}", new object[] { startDate, endDate }));
            }
            return this;
        }

        public bool IsShowIrrelevant()
        {
            return showIrrelevant;
        }

        public bool IsShowRelevance()
        {
            return showRelevance;
        }

        public bool IsShowSilent()
        {
            return showSilent;
        }

        public bool IsShowInvisible()
        {
            return showInvisible;
        }

        public bool IsShowHypothetical()
        {
            return showHypothetical;
        }

        public ChangePointDate GetStartDate()
        {
            return startDate;
        }

        public ChangePointDate GetEndDate()
        {
            return endDate;
        }

        /// <summary>
        /// Requires the exact runtime type, then compares the five flags and both dates with
        /// Equals.
        /// </summary>
        public override bool Equals(object o)
        {
            if (this == o)
            {
                return true;
            }
            if (o == null || this.GetType() != o.GetType())
            {
                return false;
            }

            DecisionReportOptions that = (DecisionReportOptions)o;

            if (showHypothetical != that.showHypothetical)
            {
                return false;
            }
            if (showInvisible != that.showInvisible)
            {
                return false;
            }
            if (showIrrelevant != that.showIrrelevant)
            {
                return false;
            }
            if (showRelevance != that.showRelevance)
            {
                return false;
            }
            if (showSilent != that.showSilent)
            {
                return false;
            }
            if (!endDate.Equals(that.endDate))
            {
                return false;
            }
            if (!startDate.Equals(that.startDate))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Booleans count as 0 or 1 in a base-31 fold. For RELEVANT's flags (0,1,0,0,0) the
            // result is 29791 before the two date hashes are folded in.
            int result = showIrrelevant ? 1 : 0;
            result = 31 * result + (showRelevance ? 1 : 0);
            result = 31 * result + (showSilent ? 1 : 0);
            result = 31 * result + (showInvisible ? 1 : 0);
            result = 31 * result + (showHypothetical ? 1 : 0);
            result = 31 * result + (startDate.GetHashCode());
            result = 31 * result + (endDate.GetHashCode());
            return result;
        }

        public override string ToString()
        {
            // Produces a single line listing all seven fields, with the dates shown through their
            // own string form.
            StringBuffer sb = new StringBuffer();
            sb.Append("DecisionReportOptions ");
            sb.Append("{ showIrrelevant = ").Append(showIrrelevant);
            sb.Append(", showRelevance = ").Append(showRelevance);
            sb.Append(", showSilent = ").Append(showSilent);
            sb.Append(", showInvisible = ").Append(showInvisible);
            sb.Append(", showHypothetical = ").Append(showHypothetical);
            sb.Append(", startDate = ").Append(startDate);
            sb.Append(", endDate = ").Append(endDate);
            sb.Append(" }");
            return sb.ToString();
        }
    }
}
