using Oracle.Determinations.Engine.Local.Language;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using System;

namespace Oracle.Determinations.Engine.Local
{
    /// <remarks>
    /// The collection of all text required for a particular rulebase and locale.  This is really a collection of
    /// templates, which have to be combined with instances to produce the completed text.
    /// </remarks>
    public sealed class SentenceText : LocalizedText, Serializable
    {
        private readonly SentenceValuePhrases[][] m_ValueSentences;

        private readonly SentenceBooleanPhrases[][] m_BooleanSentences;

        private readonly SentenceRelationshipPhrases[][] m_RelationshipSentences;

        /// <summary>
        /// These defaults stay in effect until the matching setter replaces them.
        /// </summary>
        private string m_TrueValue = "true";

        private string m_FalseValue = "false";

        private string m_UncertainValue = "uncertain";

        private string m_UnknownValue = "unknown";

        private string m_MaleValue = "Male";

        private string m_FemaleValue = "Female";

        private String m_LanguageLocale;

        /// <summary>
        /// This maps rulebase event text to localized event text.
        /// </summary>
        private Hashtable m_EventText = new Hashtable();

        /// <summary>
        /// These tables are keyed by the boxed value-type byte and override the default uncertain
        /// and unknown labels.
        /// </summary>
        private Hashtable m_UncertainForType = new Hashtable();

        private Hashtable m_UnknownForType = new Hashtable();

        private LanguageBasedSubstitutionInterface m_LanguageBasedSubstitution;

        /// <summary>
        /// This maps attribute id to the user validation message.
        /// </summary>
        private Hashtable m_UserValidationMessage = new Hashtable();

        public SentenceText(LocalRulebase rulebase)
        {
            // The outer arrays are indexed by entity slot, not by list position. Slots are assumed
            // to lie between 0 and entityCount - 1, with each slot taken once. Otherwise an index
            // error is thrown or a row is left null.
            int entityCount = rulebase.GetEntityCount();
            m_ValueSentences = new SentenceValuePhrases[entityCount][];
            m_BooleanSentences = new SentenceBooleanPhrases[entityCount][];
            m_RelationshipSentences = new SentenceRelationshipPhrases[entityCount][];

            List entities = rulebase.GetEntities();
            for (int iEntity = 0; iEntity < entityCount; iEntity++)
            {
                LocalEntity entity = (LocalEntity)entities.Get(iEntity);
                int entitySlot = entity.GetSlot();

                // Each entity gets three separate rows, sized by its boolean, value and
                // relationship counts. Attribute slots therefore index within their own kind.
                m_BooleanSentences[entitySlot] = new SentenceBooleanPhrases[entity.GetBooleanCount()];
                m_ValueSentences[entitySlot] = new SentenceValuePhrases[entity.GetValueCount()];
                m_RelationshipSentences[entitySlot] = new SentenceRelationshipPhrases[entity.GetRelationshipCount()];
            }
        }

        /// <summary>
        /// Setting a null locale clears any language-specific substitution, so later text uses only
        /// SubstitutionUtils.
        /// </summary>
        internal void SetLanguageLocale(String languageLocale)
        {
            m_LanguageLocale = languageLocale;
            if (languageLocale != null)
            {
                char[] localeChars = languageLocale.ToCharArray();
                // An empty locale string skips the rewrite, and the lookup then runs on the bare
                // namespace prefix.
                if (localeChars.Length > 0)
                {
                    localeChars[0] = Char.ToUpper(localeChars[0]);
                    for (int iL = 0; iL < localeChars.Length; iL++)
                    {
                        if (localeChars[iL] == '-')
                        {
                            localeChars[iL] = '_';
                        }
                    }
                }
                // The locale is turned into a type name, and a missing type is not an error. For
                // example, "fr-ca" becomes "Fr_ca", so the lookup is for
                // Oracle.Determinations.Engine.Local.Language.Fr_ca.LanguageBasedSubstitution.
                // Only the first character is upper-cased and every hyphen becomes an underscore;
                // the rest keeps its case. If no such type loads, the generic SubstitutionUtils
                // path is used for every sentence.
                Type cls = Type.GetType("Oracle.Determinations.Engine.Local.Language." + new String(localeChars) + ".LanguageBasedSubstitution", false);
                if (cls != null)
                {
                    // The substitution type must have a public parameterless constructor and
                    // implement LanguageBasedSubstitutionInterface, or this line throws.
                    m_LanguageBasedSubstitution = (LanguageBasedSubstitutionInterface)Activator.CreateInstance(cls);
                }
                else
                {
                    m_LanguageBasedSubstitution = null;
                }
            }
            else
            {
                m_LanguageBasedSubstitution = null;
            }
        }

        /// <summary>
        /// Phrases are indexed by the entity slot and then by the attribute slot. The constructor
        /// has sized both levels, so a slot beyond the entity's boolean count throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal void AddPhrases(LocalAttribute attr, SentenceBooleanPhrases phrase)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                // The first boolean phrases added for an attribute win, and later calls for the
                // same slot are ignored.
                if (m_BooleanSentences[iE][iA] == null)
                {
                    m_BooleanSentences[iE][iA] = phrase;
                }
            }
            else
            {
                throw new IllegalArgumentException("Cannot set boolean phrases on non-boolean attribute");
            }
        }

        internal void AddPhrases(LocalAttribute attr, SentenceValuePhrases phrase)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() != HaleyType.BOOLEAN)
            {
                // The first value phrases added for an attribute win, and later calls for the same
                // slot are ignored.
                if (m_ValueSentences[iE][iA] == null)
                {
                    m_ValueSentences[iE][iA] = phrase;
                }
            }
            else
            {
                throw new IllegalArgumentException("Cannot set value phrases on boolean attribute");
            }
        }

        internal void AddPhrases(LocalRelationship relationship, SentenceRelationshipPhrases phrases)
        {
            int iE = ((LocalEntity)relationship.GetSourceEntity()).GetSlot();
            // Unlike the attribute overloads, this overwrites, so the last relationship phrases
            // added win.
            m_RelationshipSentences[iE][relationship.GetSlotInEntity()] = phrases;
        }

        public String GetLanguageLocale()
        {
            return m_LanguageLocale;
        }

        /// <summary>
        /// This returns null when no phrases were registered for the attribute, rather than
        /// throwing.
        /// </summary>
        public String GetBaseText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                return m_BooleanSentences[iE][iA].GetBasic();
            }

            if (m_ValueSentences[iE][iA] == null)
            {
                return null;
            }
            return m_ValueSentences[iE][iA].GetBasic();
        }

        /// <remarks>
        /// No substitution possible
        /// </remarks>
        public String GetSubstitutedBaseText(LocalAttribute attr)
        {
            return GetBaseText(attr);
        }

        /// <remarks>
        /// No substitution possible
        /// </remarks>
        public String GetSubstitutedBaseText(LocalAttribute attr, LocalEntityInstance instance)
        {
            return GetBaseText(attr);
        }

        /// <summary>
        /// This returns the raw template without substitution, or null when nothing is registered.
        /// </summary>
        public String GetPositiveText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                return m_BooleanSentences[iE][iA].GetPositive();
            }

            if (m_ValueSentences[iE][iA] == null)
            {
                return null;
            }
            return m_ValueSentences[iE][iA].GetPositive();
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedPositiveText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_BooleanSentences[iE][iA].GetPositive();
            }
            else
            {
                if (m_ValueSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_ValueSentences[iE][iA].GetPositive();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.POSITIVE, sentencePattern, attr.GetEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, attr.GetEntity(), GetLanguageLocale());
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedPositiveText(LocalAttribute attr, LocalEntityInstance instance)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern = null;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                SentenceBooleanPhrases phrases = GetBooleanPhrases(m_BooleanSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetPositive();
                }
            }
            else
            {
                SentenceValuePhrases phrases = GetValuePhrases(m_ValueSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetPositive();
                }
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.POSITIVE, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        /// <summary>
        /// Only boolean facts have a negative form, and any other type throws.
        /// </summary>
        public String GetNegativeText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                return m_BooleanSentences[iE][iA].GetNegative();
            }
            throw new IllegalArgumentException("Cannot get negative text value for non-statement type");
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedNegativeText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_BooleanSentences[iE][iA].GetNegative();
            }
            else
            {
                throw new IllegalArgumentException("Cannot get negative text value for non-statement type");
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.NEGATIVE, sentencePattern, attr.GetEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, attr.GetEntity(), GetLanguageLocale());
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedNegativeText(LocalAttribute attr, LocalEntityInstance instance)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() != HaleyType.BOOLEAN)
            {
                throw new IllegalArgumentException("Cannot get negative text value for non-statement type");
            }
            SentenceBooleanPhrases phrases = GetBooleanPhrases(m_BooleanSentences[iE][iA], instance);
            String sentencePattern = null;
            if (phrases != null)
            {
                sentencePattern = phrases.GetNegative();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.NEGATIVE, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        public String GetQuestionText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                return m_BooleanSentences[iE][iA].GetQuestion();
            }

            if (m_ValueSentences[iE][iA] == null)
            {
                return null;
            }
            return m_ValueSentences[iE][iA].GetQuestion();
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedQuestionText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_BooleanSentences[iE][iA].GetQuestion();
            }
            else
            {
                if (m_ValueSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_ValueSentences[iE][iA].GetQuestion();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.QUESTION, sentencePattern, attr.GetEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, attr.GetEntity(), GetLanguageLocale());
        }

        private SentenceValuePhrases GetValuePhrases(SentenceValuePhrases valuePhrases, LocalEntityInstance context)
        {
            if (valuePhrases != null)
            {
                Map allSecondPersonText = valuePhrases.GetSecondPersonText();
                if (!allSecondPersonText.IsEmpty())
                {
                    Set entries = allSecondPersonText.EntrySet();
                    Iterator entryIterator = ((Collection)entries).Iterator();
                    while (entryIterator.HasNext())
                    {
                        MapEntry entry = (MapEntry)entryIterator.Next();
                        String val = (String)entry.GetKey();
                        // The search walks from the given instance up through its containing
                        // instances. The first map key that names a second-person attribute on any
                        // level decides which phrases are used. Entries are tried in the map's own
                        // iteration order, so the choice can depend on that order when several
                        // keys match.
                        for (LocalEntityInstance o = context; o != null; o = (LocalEntityInstance)o.GetContainingEntityInstance())
                        {
                            LocalEntity le = (LocalEntity)o.GetEntity();
                            LocalAttribute attribute = le.GetLocalAttribute(val);
                            // An attribute name the entity does not define gives null here and is
                            // skipped, so keys may name attributes from any level of the
                            // containment chain.
                            if (attribute != null && attribute.GetPersonType(o) == PersonType.SECOND_PERSON)
                            {
                                return (SentenceValuePhrases)entry.GetValue();
                            }
                        }
                    }

                }
            }
            // With no second-person match, or an empty map, the ordinary phrases are returned
            // unchanged, and null stays null.
            return valuePhrases;
        }

        private SentenceBooleanPhrases GetBooleanPhrases(SentenceBooleanPhrases booleanPhrases, LocalEntityInstance context)
        {
            if (booleanPhrases != null)
            {
                Map allSecondPersonText = booleanPhrases.GetSecondPersonText();
                if (!allSecondPersonText.IsEmpty())
                {
                    Set entries = allSecondPersonText.EntrySet();
                    Iterator entryIterator = ((Collection)entries).Iterator();
                    while (entryIterator.HasNext())
                    {
                        MapEntry entry = (MapEntry)entryIterator.Next();
                        String val = (String)entry.GetKey();
                        // This follows the same containment walk and first-match rule as
                        // GetValuePhrases, but for boolean phrases.
                        for (LocalEntityInstance o = context; o != null; o = (LocalEntityInstance)o.GetContainingEntityInstance())
                        {
                            LocalEntity le = (LocalEntity)o.GetEntity();
                            LocalAttribute attribute = le.GetLocalAttribute(val);
                            if (attribute != null && attribute.GetPersonType(o) == PersonType.SECOND_PERSON)
                            {
                                return (SentenceBooleanPhrases)entry.GetValue();
                            }
                        }
                    }

                }
            }
            return booleanPhrases;
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedQuestionText(LocalAttribute attr, LocalEntityInstance instance)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern = null;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                SentenceBooleanPhrases phrases = GetBooleanPhrases(m_BooleanSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetQuestion();
                }
            }
            else
            {
                SentenceValuePhrases phrases = GetValuePhrases(m_ValueSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetQuestion();
                }
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.QUESTION, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        /// <summary>
        /// Uncertain wording is exposed raw only for boolean facts, though the substituted
        /// overloads also serve value facts.
        /// </summary>
        public String GetUncertainText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                return m_BooleanSentences[iE][iA].GetUncertain();
            }

            throw new IllegalArgumentException("Cannot get uncertain text value for non-statement type");
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedUncertainText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_BooleanSentences[iE][iA].GetUncertain();
            }
            else
            {
                if (m_ValueSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_ValueSentences[iE][iA].GetUncertain();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.UNCERTAIN, sentencePattern, attr.GetEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, attr.GetEntity(), GetLanguageLocale());
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedUncertainText(LocalAttribute attr, LocalEntityInstance instance)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern = null;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                SentenceBooleanPhrases phrases = GetBooleanPhrases(m_BooleanSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetUncertain();
                }
            }
            else
            {
                SentenceValuePhrases phrases = GetValuePhrases(m_ValueSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetUncertain();
                }
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.UNCERTAIN, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedUnknownText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                // Boolean facts have no separate unknown wording, so their question wording is
                // used for the unknown form.
                sentencePattern = m_BooleanSentences[iE][iA].GetQuestion();
            }
            else
            {
                if (m_ValueSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_ValueSentences[iE][iA].GetUnknown();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.UNKNOWN, sentencePattern, attr.GetEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, attr.GetEntity(), GetLanguageLocale());
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedUnknownText(LocalAttribute attr, LocalEntityInstance instance)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern = null;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                SentenceBooleanPhrases phrases = GetBooleanPhrases(m_BooleanSentences[iE][iA], instance);
                if (phrases != null)
                {
                    // As in the overload without an instance, a boolean fact gives its question
                    // wording for the unknown form.
                    sentencePattern = phrases.GetQuestion();
                }
            }
            else
            {
                SentenceValuePhrases phrases = GetValuePhrases(m_ValueSentences[iE][iA], instance);
                if (phrases != null)
                {
                    sentencePattern = phrases.GetUnknown();
                }
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.UNKNOWN, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        /// <summary>
        /// This returns the raw template used by GetSubstitutedPhraseText without the second-person
        /// choice.
        /// </summary>
        public String GetPhraseText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                // For a boolean fact, the phrase form is its positive sentence, while other facts
                // have a distinct phrase text.
                return m_BooleanSentences[iE][iA].GetPositive();
            }

            if (m_ValueSentences[iE][iA] == null)
            {
                return null;
            }
            return m_ValueSentences[iE][iA].GetText();
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedPhraseText(LocalAttribute attr)
        {
            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            String sentencePattern;
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                if (m_BooleanSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_BooleanSentences[iE][iA].GetPositive();
            }
            else
            {
                if (m_ValueSentences[iE][iA] == null)
                {
                    return null;
                }
                sentencePattern = m_ValueSentences[iE][iA].GetText();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.POSITIVE, sentencePattern, attr.GetEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, attr.GetEntity(), GetLanguageLocale());
        }

        /// <remarks>
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedPhraseText(LocalRelationship relationship)
        {
            int iE = ((LocalEntity)relationship.GetSourceEntity()).GetSlot();
            int iR = relationship.GetSlotInEntity();
            if (m_RelationshipSentences[iE][iR] == null)
            {
                return null;
            }
            String sentencePattern = m_RelationshipSentences[iE][iR].GetText();
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.POSITIVE, sentencePattern, relationship.GetSourceEntity());
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, relationship.GetSourceEntity(), GetLanguageLocale());
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedPhraseText(LocalAttribute attr, LocalEntityInstance instance)
        {
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                String text = GetSubstitutedPositiveText(attr, instance);
                // A temporal boolean gets its formatted value appended in brackets directly after
                // the positive wording, with no space between them.
                if (attr.GetValue(instance) is TemporalValue)
                {
                    text += "(" + attr.GetFormattedValue(instance) + ")";
                }
                return text;
            }

            int iE = attr.GetLocalEntity().GetSlot();
            int iA = attr.GetSlot();
            SentenceValuePhrases phrases = GetValuePhrases(m_ValueSentences[iE][iA], instance);
            String sentencePattern = null;
            if (phrases != null)
            {
                sentencePattern = phrases.GetText();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.POSITIVE, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedPhraseText(LocalRelationship relationship, LocalEntityInstance instance)
        {
            int iE = ((LocalEntity)relationship.GetSourceEntity()).GetSlot();
            int iR = relationship.GetSlotInEntity();
            SentenceRelationshipPhrases phrases = m_RelationshipSentences[iE][iR];
            String sentencePattern = null;
            if (phrases != null)
            {
                sentencePattern = phrases.GetText();
            }
            if (m_LanguageBasedSubstitution != null)
            {
                return m_LanguageBasedSubstitution.GetSubstitutedText(SentenceForm.POSITIVE, sentencePattern, instance);
            }
            return SubstitutionUtils.GetSubstitutedText(sentencePattern, instance);
        }

        /// <remarks>
        /// The substitution is performed at the end because there are second person replacements which need the instance for the replacement.
        /// If the defined sentence for a national language starts with a literal (no substitution), the
        /// number/gender of the previously substituted variable is taken into account and the literal
        /// will be transformed accordingly.
        /// </remarks>
        public String GetSubstitutedCurrentText(LocalAttribute attr, LocalEntityInstance instance)
        {
            if (attr.GetValueType() == HaleyType.BOOLEAN)
            {
                // Boolean states are stored as bytes. 0 means not yet known and uses the question
                // wording, 1 is true, 2 is false and 3 is uncertain. 4 is positive wording
                // followed by the formatted value in brackets, with no space between them. Any
                // other byte throws.
                sbyte value = instance.GetBooleanByteValue(attr.GetSlot());
                switch (value)
                {
                    case 0:
                        return GetSubstitutedQuestionText(attr, instance);
                    case 1:
                        return GetSubstitutedPositiveText(attr, instance);
                    case 2:
                        return GetSubstitutedNegativeText(attr, instance);
                    case 3:
                        return GetSubstitutedUncertainText(attr, instance);
                    case 4:
                        return GetSubstitutedPositiveText(attr, instance) + "(" + attr.GetFormattedValue(instance) + ")";
                    default:
                        throw new IllegalStateException("Unknown boolean value encountered");
                }
            }
            instance.GetNonBooleanValue(attr.GetSlot());
            // Unknown is checked before uncertain, so a value that reports both gets the unknown
            // wording.
            if (attr.IsUnknown(instance))
            {
                return GetSubstitutedUnknownText(attr, instance);
            }
            if (attr.IsUncertain(instance))
            {
                return GetSubstitutedUncertainText(attr, instance);
            }
            return GetSubstitutedPositiveText(attr, instance);
        }

        public string GetTrue()
        {
            return m_TrueValue;
        }

        public string GetFalse()
        {
            return m_FalseValue;
        }

        public string GetMale()
        {
            return m_MaleValue;
        }

        public string GetFemale()
        {
            return m_FemaleValue;
        }

        /// <summary>
        /// A type-specific label overrides the default, and a type with no entry falls back to the
        /// default label.
        /// </summary>
        public string GetUncertain(sbyte type)
        {
            String result = (String)m_UncertainForType.Get(new Integer(type));
            if (result != null)
            {
                return result;
            }
            else
            {
                return m_UncertainValue;
            }
        }

        /// <summary>
        /// This uses the same fallback as GetUncertain, with its own table and default.
        /// </summary>
        public string GetUnknown(sbyte type)
        {
            String result = (String)m_UnknownForType.Get(new Integer(type));
            if (result != null)
            {
                return result;
            }
            else
            {
                return m_UnknownValue;
            }
        }

        /// <summary>
        /// Event text with no localized entry is returned unchanged, so untranslated events still
        /// show the rulebase text.
        /// </summary>
        public string GetEventText(String rulebaseEventText)
        {
            String result = (String)m_EventText.Get(rulebaseEventText);
            if (result != null)
            {
                return result;
            }
            else
            {
                return rulebaseEventText;
            }
        }

        public void SetTrue(String trueValue)
        {
            m_TrueValue = trueValue;
        }

        public void SetFalse(String falseValue)
        {
            m_FalseValue = falseValue;
        }

        public void SetMale(String maleValue)
        {
            m_MaleValue = maleValue;
        }

        public void SetFemale(String femaleValue)
        {
            m_FemaleValue = femaleValue;
        }

        public void SetDefaultUncertain(String uncertainValue)
        {
            m_UncertainValue = uncertainValue;
        }

        public void SetDefaultUnknown(String unknownValue)
        {
            m_UnknownValue = unknownValue;
        }

        /// <summary>
        /// Setting a type again replaces its earlier label.
        /// </summary>
        public void SetUncertainForType(sbyte type, String uncertainValue)
        {
            m_UncertainForType.Put(new Integer(type), uncertainValue);
        }

        public void SetUnknownForType(sbyte type, String unknownValue)
        {
            m_UnknownForType.Put(new Integer(type), unknownValue);
        }

        /// <summary>
        /// The key is the exact rulebase event text, so the lookup is case- and
        /// whitespace-sensitive.
        /// </summary>
        public void SetEventText(String rulebaseEventText, String localisedEventText)
        {
            m_EventText.Put(rulebaseEventText, localisedEventText);
        }

        /// <summary>
        /// This returns null when no message is set for the attribute id, and there is no default.
        /// </summary>
        public String GetUserValidationMessage(String attributeId)
        {
            return (String)m_UserValidationMessage.Get(attributeId);
        }

        public void SetUserValidationMessage(String attributeId, String userValidationMessage)
        {
            m_UserValidationMessage.Put(attributeId, userValidationMessage);
        }
    }
}
