/*
 * Fills %...% placeholders in rule text with attribute data. GetTokens splits the text on '%' so
 * that odd positions are placeholders, and SU_AttributeSubstitution parses each placeholder into a
 * name plus optional unknown text, known prefix or pronoun list. The instance overload finds the
 * name on the entity or its ancestors and writes a formatted value, fallback text or a pronoun
 * chosen by gender. The entity-and-locale overload has no values to read, so it writes static
 * sentence text instead. Names that cannot be resolved are written back as %name%.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Util;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Local {
    public static class SubstitutionUtils {
        public static string GetSubstitutedText(string text, EntityInstance textInstance) {
            // Null if text is null
            if (text == null) {
                return null;
            }

            var entity = textInstance.GetEntity();

            // Handle substitutions
            string[] tokens = GetTokens(text);
            var sb = new StringBuffer(text.Length);
            for (int i = 0; i < tokens.Length; i++) {
                string tok = tokens[i];
                // Even tokens are literal text and odd tokens lie between two '%'. An empty odd
                // token comes from "%%" and becomes one '%', so "50%% off" gives "50% off".
                if (i % 2 == 0) {
                    sb.Append(tok);
                }
                else if (tok.Length == 0) {
                    sb.Append('%');
                }
                else {
                    // Hypothetical instances have no values to show, so the attribute's basic
                    // static sentence is used whatever suffixes the placeholder carries.
                    if (textInstance.IsHypothetical()) {
                        SU_AttributeSubstitution s = new SU_AttributeSubstitution(tok);
                        RBAttr attr = null;
                        // The name is searched on the instance's own entity first, then on each
                        // parent entity in turn, stopping at the first match.
                        for (Entity testEntity = entity; testEntity != null; testEntity = testEntity.GetParentEntity()) {
                            attr = testEntity.GetAttribute(s.GetName());
                            if (attr != null) {
                                break;
                            }
                        }
                        if (attr == null) {
                            // Missing attribute, am just going to leave cross-references in here.  Not sure if this is proper.
                            sb.Append('%');
                            sb.Append(s.GetName());
                            sb.Append('%');
                        }
                        else {
                            sb.Append(attr.GetStaticText(textInstance.GetSession(), SentenceForm.BASIC));
                        }
                    }
                    else {
                        SU_AttributeSubstitution s = new SU_AttributeSubstitution(tok);
                        RBAttr attr = null;
                        // starting instance is the parameter given
                        EntityInstance startingInstance = textInstance;
                        // Climb entity hierarchy, but also climb instance hierarchy
                        for (Entity testEntity = entity; testEntity != null; testEntity = testEntity.GetParentEntity()) {
                            attr = testEntity.GetAttribute(s.GetName());
                            if (attr != null) {
                                break;
                            }
                            // Each step up the entity chain is matched by a step to the containing
                            // instance. When the loop stops, startingInstance is therefore the
                            // instance whose entity owns the attribute, and values are read from
                            // there.
                            startingInstance = startingInstance.GetContainingEntityInstance();
                        }
                        // A known prefix only ever exists alongside non-empty unknown text, so
                        // this branch always has fallback text. For example, "%age?not
                        // given:aged%" gives "not given" when age is null or uncertain, and "aged
                        // " followed by the formatted age otherwise.
                        if (s.HasUnknownValue() || s.HasKnownPrefix()) {
                            if (attr == null) {
                                sb.Append('%');
                                sb.Append(s.GetName());
                                sb.Append('%');
                            }
                            else {
                                if (attr.GetValue(startingInstance) == null || attr.GetValue(startingInstance) == Uncertain.INSTANCE) {
                                    sb.Append(s.GetUnknownValue());
                                }
                                else {
                                    if (s.HasKnownPrefix()) {
                                        sb.Append(s.GetKnownPrefix());
                                        sb.Append(' ');
                                        sb.Append(attr.GetFormattedValue(startingInstance));
                                    }
                                    else {
                                        sb.Append(attr.GetFormattedValue(startingInstance));
                                    }
                                }
                            }
                        }
                        else if (s.HasPronouns()) {
                            if (attr == null) {
                                sb.Append(s.GetPronouns());
                            }
                            else {
                                sb.Append(GetGenderText(attr, startingInstance, s.GetPronouns()));
                            }
                        }
                        else if (attr == null) {
                            sb.Append('%');
                            sb.Append(s.GetName());
                            sb.Append('%');
                        }
                        else if (!s.HasUnknownFlag() || (attr.GetValue(startingInstance) != null && attr.GetValue(startingInstance) != Uncertain.INSTANCE)) {
                            // Not in an unknown case... Just output subst.
                            sb.Append(attr.GetFormattedValue(startingInstance));
                        }
                        else {
                            // Sort of an unknown case.  The basic sentence will show up as unknown, we want to with: Is Unknown.
                            bool atBegin = (sb.Length == 0);
                            // A bare '?' flag with an unknown value, as in "%name?%", writes the
                            // attribute's basic sentence instead. The sentence is capitalized when
                            // it opens the result.
                            sb.Append(attr.GetStaticText(textInstance.GetSession(), SentenceForm.BASIC));
                            if (atBegin && sb.Length > 0) {
                                char ch = sb[0];
                                if (Character.IsLowerCase(ch)) {
                                    sb.SetCharAt(0, Character.ToUpperCase(ch));
                                }
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// With no instance there are no values to show. Only the given entity is searched, not its
        /// parents, and text is taken for the given locale.
        /// </summary>
        public static string GetSubstitutedText(string text, Entity entity, string locale) {

            // Null if text is null
            if (text == null) {
                return null;
            }

            // Handle substitutions
            string[] tokens = GetTokens(text);
            var sb = new StringBuffer(text.Length);
            for (int i = 0; i < tokens.Length; i++) {
                string tok = tokens[i];
                if (i % 2 == 0) {
                    sb.Append(tok);
                }
                else if (tok.Length == 0) {
                    sb.Append('%');
                }
                else {
                    SU_AttributeSubstitution s = new SU_AttributeSubstitution(tok);
                    // Pronoun lists are written out whole, since there is no instance whose gender
                    // could choose an entry.
                    if (s.HasPronouns()) {
                        sb.Append(s.GetPronouns());
                    }
                    else {
                        RBAttr attr = entity.GetAttribute(s.GetName());
                        if (attr == null) {
                            // Missing attribute, am just going to leave cross-references in here.  Not sure if this is proper.
                            sb.Append('%');
                            sb.Append(s.GetName());
                            sb.Append('%');
                        }
                        else if (s.HasUnknownValue()) {
                            // Any non-empty unknown text is written, so "%age?not given:aged%"
                            // gives "not given" here. A known prefix is never written by this
                            // overload.
                            sb.Append(s.GetUnknownValue());
                        }
                        else {
                            // Not in an unknown case... Just output subst.
                            bool atBegin = (sb.Length == 0);
                            // Otherwise the attribute's basic sentence for the locale is used,
                            // capitalized when it is the first text in the result.
                            sb.Append(attr.GetStaticText(locale, SentenceForm.BASIC));
                            if (atBegin && sb.Length > 0) {
                                char ch = sb[0];
                                if (Character.IsLowerCase(ch)) {
                                    sb.SetCharAt(0, Character.ToUpperCase(ch));
                                }
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// GENERIC gender returns the whole slash-separated list. Otherwise it returns the token at
        /// the zero-based position given by the gender flag, or the last token if the list is
        /// shorter. So "he/she/they" with flag 1 gives "she", and with flag 4 gives "they"; a
        /// negative flag gives an empty string.
        /// </summary>
        private static string GetGenderText(RBAttr attr, EntityInstance instance, string values) {
            var genderValue = attr.GetGenderValue(instance);
            // Compared by reference against the shared GENERIC instance rather than by value.
            if ((object)genderValue == (object)GenderType.GENERIC) {
                return values;
            }

            StringTokenizer tok = new StringTokenizer(values, "/");
            string ret = "";
            sbyte flag = genderValue.GetFlag();
            for (int i = 0; i <= flag && tok.HasMoreTokens(); i++) {
                ret = tok.NextToken();
            }
            return ret;
        }

        /// <summary>
        /// Splits on every '%' and keeps empty pieces, so n percent signs give n + 1 tokens. For
        /// example, "Hi %name%!" gives "Hi ", "name" and "!". An unmatched '%', as in "a%b", still
        /// makes "b" an odd token and so a placeholder.
        /// </summary>
        public static string[] GetTokens(string input) {
            int pos = 0;
            int newpos = input.IndexOf('%');
            Collection temp = new ArrayList();
            while (newpos >= 0) {
                temp.Add(JavaString.Substring(input, pos, newpos));
                pos = newpos + 1;
                newpos = input.IndexOf('%', pos);
            }
            temp.Add(input.Substring(pos));
            string[] ret = new string[temp.Size()];
            temp.ToArray(ret);
            return ret;
        }

        /// <summary>
        /// Parses one placeholder body; the name runs up to the first '?' or ':'. "name" has no
        /// suffix, "name:he/she" has pronouns, and "name?text" sets the unknown flag with unknown
        /// text. "name?:he/she" sets the flag with pronouns, and "name?text:prefix" sets both
        /// unknown text and a known prefix. Only the first ':' after '?' splits, so later colons
        /// stay in the prefix.
        /// </summary>
        internal sealed class SU_AttributeSubstitution {
            private readonly string name;
            private readonly string pronouns;
            private readonly string unknownValue;
            private readonly string knownPrefix;
            private readonly bool unknownFlag;

            public SU_AttributeSubstitution(string entireAttributeString) {
                int sepIndex = 0;
                while (sepIndex < entireAttributeString.Length) {
                    char ch = entireAttributeString[sepIndex];
                    if (ch == '?' || ch == ':') {
                        break;
                    }
                    sepIndex++;
                }

                if (sepIndex < entireAttributeString.Length) {
                    unknownFlag = (entireAttributeString[sepIndex] == '?');
                    name = JavaString.Substring(entireAttributeString, 0, sepIndex);
                    if (unknownFlag) {
                        int unknownIndex = entireAttributeString.IndexOf(':', sepIndex);
                        if (unknownIndex < 0) {
                            // A bare "name?" leaves the unknown text empty. HasUnknownValue then
                            // treats it as absent while the flag stays set.
                            unknownValue = entireAttributeString.Substring(sepIndex + 1);
                            pronouns = null;
                            knownPrefix = null;
                        }
                        else {
                            if (unknownIndex == sepIndex + 1) {
                                pronouns = entireAttributeString.Substring(unknownIndex + 1);
                                unknownValue = null;
                                knownPrefix = null;
                            }
                            else {
                                unknownValue = JavaString.Substring(entireAttributeString, sepIndex + 1, unknownIndex);
                                knownPrefix = entireAttributeString.Substring(unknownIndex + 1);
                                pronouns = null;
                            }
                        }
                    }
                    else {
                        pronouns = entireAttributeString.Substring(sepIndex + 1);
                        unknownValue = null;
                        knownPrefix = null;
                    }
                }
                else {
                    name = entireAttributeString;
                    unknownFlag = false;
                    pronouns = null;
                    unknownValue = null;
                    knownPrefix = null;
                }

                return;
            }

            public string GetName() {
                return name;
            }

            public string GetPronouns() {
                return pronouns;
            }

            public string GetUnknownValue() {
                return unknownValue;
            }

            public string GetKnownPrefix() {
                return knownPrefix;
            }

            public bool HasPronouns() {
                // Empty strings count as absent in these checks, so "name:" behaves exactly like a
                // plain "name".
                return pronouns != null && pronouns.Length > 0;
            }

            public bool HasUnknownValue() {
                return unknownValue != null && unknownValue.Length > 0;
            }

            public bool HasKnownPrefix() {
                return knownPrefix != null && knownPrefix.Length > 0;
            }

            public bool HasNoSuffixes() {
                return !HasPronouns() && !HasUnknownValue() && !HasKnownPrefix();
            }

            public bool HasUnknownFlag() {
                return unknownFlag;
            }
        }

    }
}
