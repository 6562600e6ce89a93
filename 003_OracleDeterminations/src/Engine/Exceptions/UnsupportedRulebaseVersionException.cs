/*
 * Reports a rulebase whose compiled major and minor version differ from what the engine accepts.
 * It builds the full message once, in the constructor, and keeps the rulebase's own version parts
 * so callers can read them back.
 */
using System;
using Oracle.Determinations.Masquerade.Text;

namespace Oracle.Determinations.Engine.Exceptions {

    public class UnsupportedRulebaseVersionException : RulebaseLoadException {

        private const String MESSAGE_TEMPLATE =
          "Can not load rulebase because it was compiled in an incompatible product version. " +
          "Expected version ''{0}.{1}.x.x'' but was ''{2}.{3}.x.x''.";

        private readonly String message;
        private readonly String rbMajorVersion;
        private readonly String rbMinorVersion;

        public UnsupportedRulebaseVersionException(String rbMajorVersion, String rbMinorVersion) {
            this.rbMajorVersion = rbMajorVersion;
            this.rbMinorVersion = rbMinorVersion;

            // The two fixed literals fill the expected-version placeholders and the rulebase's
            // parts fill the last two. So passing "9" and "2" reports an expected version
            // beginning 10.4 but an actual one beginning 9.2.
            message = MessageFormat.Format(MESSAGE_TEMPLATE, new Object[]
                                                           {
                                                             "10",
                                                             "4",
                                                             rbMajorVersion,
                                                             rbMinorVersion
                                                           });
        }

        public override String GetMessage() {
            return message;
        }

        public virtual String GetMajorVersion() {
            return rbMajorVersion;
        }

        public virtual String GetMinorVersion() {
            return rbMinorVersion;
        }
    }
}
