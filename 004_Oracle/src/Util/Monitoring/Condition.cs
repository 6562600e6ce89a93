using System;

namespace Oracle.Util.Monitoring
{
    /// <summary>
    /// A threshold on a counter; GetChangeType tells whether an update carried the value across
    /// it, and in which direction.
    /// </summary>
    public class Condition
    {
        public const int NO_RELEVANT_CHANGE = 0;
        public const int INCREASED_PAST = 1;
        public const int DECREASED_PAST = 2;

        private readonly long threshold;
        private readonly String description;

        public Condition(long threshold, String description)
        {
            this.threshold = threshold;
            this.description = description;
        }

        public int GetChangeType(long oldValue, long newValue)
        {
            if (oldValue <= threshold && newValue > threshold)
                return INCREASED_PAST;
            if (oldValue > threshold && newValue <= threshold)
                return DECREASED_PAST;
            return NO_RELEVANT_CHANGE;
        }

        public String GetDescription()
        {
            return description;
        }
    }
}
