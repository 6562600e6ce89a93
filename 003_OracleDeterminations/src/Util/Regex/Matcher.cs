/*
 * Exposes a small matching interface by forwarding each call unchanged to a wrapped matcher, so
 * results and exceptions are those of the wrapped implementation.
 */
using Oracle.Determinations.Masquerade.Util.Regex;

namespace Oracle.Determinations.Util.Regex
{
    /// <summary>
    /// An engine that performs match operations on a CharSequence by interpreting
    /// a Pattern.
    /// </summary>
    public sealed class Matcher
    {
        private readonly Oracle.Determinations.Masquerade.Util.Regex.Matcher matcherImpl;

        /// <summary>
        /// Internal, so instances are created only within this assembly, around an existing
        /// matcher.
        /// </summary>
        internal Matcher(Oracle.Determinations.Masquerade.Util.Regex.Matcher matcherImpl)
        {
            this.matcherImpl = matcherImpl;
        }

        public bool Matches()
        {
            return matcherImpl.Matches();
        }

        public bool Find()
        {
            return matcherImpl.Find();
        }

        public int Start()
        {
            return matcherImpl.Start();
        }

        public int End()
        {
            return matcherImpl.End();
        }

    }
}
