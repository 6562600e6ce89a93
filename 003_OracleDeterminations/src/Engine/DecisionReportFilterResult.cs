namespace Oracle.Determinations.Engine
{
    using System;

    /// <summary>
    /// Indicates filtering options for decision report elements
    /// </summary>
    public class DecisionReportFilterResult
    {
        /// <summary>
        /// Flags that this element is silent - it will not appear in reports but should still be executed.
        /// </summary>
        private bool silent;

        /// <summary>
        /// Flags that this element is invisible - it will not appear in reports and should not be executed.
        /// </summary>
        private bool invisible;

        /// <summary>
        /// Creates a new instance of this object.
        /// </summary>
        /// <param name="silent">Silent flag.</param>
        /// <param name="invisible">Invisible flag.</param>
        private DecisionReportFilterResult(bool silent, bool invisible)
        {
            this.silent = silent;
            this.invisible = invisible;
        }

        /// <summary>
        /// Determines the result if element is considered as silent
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSilent()
        {
            return silent;
        }

        /// <summary>
        /// Determines if element is considered as invisible
        /// </summary>
        /// <returns></returns>
        public virtual bool IsInvisible()
        {
            return invisible;
        }

        /// <summary>
        /// Creates a new filtered result based on the provided flags.
        /// </summary>
        /// <param name="silent">True if the instance is silent, false otherwise.</param>
        /// <param name="invisible">True if the instance is invisible, false otherwise.</param>
        /// <returns>A new <see cref="DecisionReportFilterResult"/> instance.</returns>
        public static DecisionReportFilterResult FromFlags(bool silent, bool invisible)
        {
            // All four flag combinations map to shared instances, so no new objects are created.
            if (silent && invisible)
            {
                return SILENT_INVISIBLE;
            }
            if (silent && !invisible)
            {
                return SILENT;
            }
            if (!silent && invisible)
            {
                return INVISIBLE;
            }

            return UNFILTERED;
        }

        /// <summary>
        /// Merges separate filter results; a flag set on either result is set on the combination.
        /// </summary>
        /// <param name="otherFilter">Other <see cref="DecisionReportFilterResult"/> to
        /// combine with this instance.</param>
        /// <returns>Filtered result.</returns>
        public virtual DecisionReportFilterResult Combine(DecisionReportFilterResult otherFilter)
        {
            // Combining uses OR on each flag. For example, SILENT combined with INVISIBLE gives
            // SILENT_INVISIBLE.
            return FromFlags(IsSilent() || otherFilter.IsSilent(), IsInvisible() || otherFilter.IsInvisible());
        }

        /// <summary>
        /// These instances are used by FromFlags; with the private constructor, they are the only
        /// instances that exist.
        /// </summary>
        public static readonly DecisionReportFilterResult UNFILTERED =
            new DecisionReportFilterResult(false, false);
        public static readonly DecisionReportFilterResult SILENT =
            new DecisionReportFilterResult(true, false);
        public static readonly DecisionReportFilterResult INVISIBLE =
            new DecisionReportFilterResult(false, true);
        public static readonly DecisionReportFilterResult SILENT_INVISIBLE =
            new DecisionReportFilterResult(true, true);
    }
}
