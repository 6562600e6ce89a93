/*
 * Expands %...% placeholders in sentence text into Turkish wording. Each placeholder becomes an
 * attribute value or static attribute text, followed by suffixes chosen by vowel harmony and by
 * the placeholder's flags. Both GetSubstitutedText overloads split the text with
 * SubstitutionUtils.GetTokens, copy literal tokens and parse each placeholder token with
 * AttributeSubstitution. The instance overload uses runtime values, while the entity overload uses
 * pronouns and static text. AppendSuffixes reads the leading person, verb and proper-noun flags,
 * then either writes verb endings for the sentence form or passes the remaining flags to
 * AppendSuffixesBasedOnFlags. Every suffix helper reads the current end of the buffer, so each
 * appended suffix changes what the next one sees.
 */
namespace Oracle.Determinations.Engine.Local.Language.Tr_TR
{
/// <summary>
/// Class containing methods for Turkish language sentences.
/// </summary>
public class LanguageBasedSubstitution : LanguageBasedSubstitutionInterface
{
	/// <summary>
	/// Returns a customized String based on localization preference.
	/// </summary>
	/// <param name="form"> sentence form to use </param>
	/// <param name="text"> text of the sentence to customize </param>
	/// <param name="instance"> entity instance </param>
	/// <returns> the formatted string </returns>
	public virtual string GetSubstitutedText(SentenceForm form, string text, EntityInstance instance)
	{
		// A null text returns null before the instance is used, so the instance is only
		// dereferenced for non-null text.
		if (text == null)
		{
			return null;
		}
		Entity entity = instance.GetEntity();
		// Literal text and placeholder bodies alternate in this array, so the parity of the index
		// decides how each token is handled below.
		string[] splits = SubstitutionUtils.GetTokens(text);
		// Capacity starts at the input length; substituted values can make the result longer.
		Oracle.Determinations.Masquerade.Lang.StringBuffer buffer = new Oracle.Determinations.Masquerade.Lang.StringBuffer(text.Length);
		for (int i = 0; i < splits.Length; i++)
		{
			string split = splits[i];
			// Note:  Text surrounded by % can be either to denote
			//        a substitution (e.g. %name%) or to denote a
			//        static token within a substitution string
			//        to denote where an attribute's value goes
			//        (e.g. %Hello %name% %goodbye%). In the first
			//        instance, the text will appear in the split
			//        array at an even index, whereas in the second
			//        instance, the text will appear in the split
			//        array at an odd index.  The following if/else
			//        block takes this into account.
			if (i % 2 == 0)
			{
				buffer.Append(split);
			}
			else if (split.Length == 0)
			{
				// An empty placeholder body is written back as a single percent sign.
				buffer.Append('%');
			}
			else
			{
				AttributeSubstitution substitution = new AttributeSubstitution(split);
				RBAttr attr = entity.GetAttribute(substitution.GetName());
				if (attr == null)
				{
					// A name the entity does not define is written back as %name%, so the
					// placeholder stays visible in the output.
					buffer.Append('%');
					buffer.Append(substitution.GetName());
					buffer.Append('%');
				}
				else if (attr.GetValue(instance) == null || attr.GetValue(instance) == (object)Uncertain.INSTANCE)
				{
					// Both null and the Uncertain singleton count as having no value; the
					// placeholder's unknown text replaces the value if it was given, otherwise
					// %name% is kept.
					if (substitution.GetUnknown() == null)
					{
						buffer.Append('%');
						buffer.Append(substitution.GetName());
						buffer.Append('%');
					}
					else
					{
						buffer.Append(substitution.GetUnknown());
					}
				}
				else
				{
					// Suffixes follow only a real value and only when the placeholder carried
					// flags; AppendSuffixes then inspects the value just appended.
					buffer.Append(attr.GetFormattedValue(instance));
					if (substitution.GetFlags() != null)
					{
						AppendSuffixes(form, buffer, substitution.GetFlags());
					}
				}
			}
		}
		return buffer.ToString();
	}

	/// <summary>
	/// Returns a customized String based on localization preference.
	/// </summary>
	/// <param name="form"> sentence form to use </param>
	/// <param name="text"> text of the sentence to customize </param>
	/// <param name="entity"> entity </param>
	/// <returns> the formatted string </returns>
	public virtual string GetSubstitutedText(SentenceForm form, string text, Entity entity)
	{
		if (text == null)
		{
			return null;
		}
		string[] splits = SubstitutionUtils.GetTokens(text);
		Oracle.Determinations.Masquerade.Lang.StringBuffer buffer = new Oracle.Determinations.Masquerade.Lang.StringBuffer(text.Length);
		for (int i = 0; i < splits.Length; i++)
		{
			string split = splits[i];
			// Note:  Text surrounded by % can be either to denote
			//        a substitution (e.g. %name%) or to denote a
			//        static token within a substitution string
			//        to denote where an attribute's value goes
			//        (e.g. %Hello %name% %goodbye%). In the first
			//        instance, the text will appear in the split
			//        array at an even index, whereas in the second
			//        instance, the text will appear in the split
			//        array at an odd index.  The following if/else
			//        block takes this into account.
			if (i % 2 == 0)
			{
				buffer.Append(split);
			}
			else if (split.Length == 0)
			{
				buffer.Append('%');
			}
			else
			{
				AttributeSubstitution substitution = new AttributeSubstitution(split);
				// A pronoun in the placeholder takes precedence over any attribute lookup, so its
				// name is never checked against the entity.
				if (substitution.GetPronoun() != null)
				{
					buffer.Append(substitution.GetPronoun());
				}
				else
				{
					RBAttr attr = entity.GetAttribute(substitution.GetName());
					if (attr == null)
					{
						buffer.Append('%');
						buffer.Append(substitution.GetName());
						buffer.Append('%');
					}
					else if (substitution.GetUnknown() != null)
					{
						// With no instance there is no value to test, so unknown text, when given,
						// is used whenever the attribute exists.
						buffer.Append(substitution.GetUnknown());
					}
					else
					{
						// The length is recorded before appending so that only text opening the
						// sentence is capitalised; for example, static text "yaş" at the start
						// becomes "Yaş".
						bool firstToken = buffer.Length == 0;
						buffer.Append(attr.GetStaticText(SentenceForm.BASIC));
						if (firstToken && buffer.Length > 0)
						{
							char firstChar = buffer[0];
							if (Oracle.Determinations.Masquerade.Lang.Character.IsLowerCase(firstChar))
							{
								buffer.SetCharAt(0, Oracle.Determinations.Masquerade.Lang.Character.ToUpperCase(firstChar));
							}
							AppendSuffixes(form, buffer, substitution.GetFlags());
						}
					}
				}
			}
		}
		return buffer.ToString();
	}

	/// <summary>
	/// Flags are read in a fixed order: an optional "second", then an optional "form", then an
	/// optional "proper". A flag out of that order is treated like any other flag. For example,
	/// ["second","form","past"] sets secondPerson, selects the verb path and leaves index at 2.
	/// </summary>
	private void AppendSuffixes(SentenceForm form, Oracle.Determinations.Masquerade.Lang.StringBuffer buffer, string[] flags)
	{
		int index = 0;
		bool secondPerson = false;
		bool needApostrophe = false;
		if (index < flags.Length && "second".Equals(flags[index]))
		{
			secondPerson = true;
			index++;
		}
		if (index < flags.Length && "form".Equals(flags[index]))
		{
			needApostrophe = true;
			index++;
		}
		bool proper = index < flags.Length && "proper".Equals(flags[index]);
		// An apostrophe separates a suffix from a proper noun. Either the "proper" flag or a last
		// word starting with a capital letter adds it, but index moves past the flag only when the
		// flag was actually given.
		if (proper || LastWordStartsWithCapitalLetter(buffer))
		{
			buffer.Append('\'');
			if (proper)
			{
				index++;
			}
		}
		if (needApostrophe) // Turkish verb conjugations
		{
			// Past, future and plural are collected separately because their endings depend on the
			// sentence form. Every other flag goes through AppendSuffixesBasedOnFlags first,
			// starting at position 0 of this new list.
			Oracle.Determinations.Masquerade.Util.Vector list = new Oracle.Determinations.Masquerade.Util.Vector();
			bool pastFlag = false;
			bool futureFlag = false;
			bool pluralFlag = false;
			for (; index < flags.Length; index++)
			{
				if ("past".Equals(flags[index]))
				{
					pastFlag = true;
				}
				else if ("future".Equals(flags[index]))
				{
					futureFlag = true;
				}
				else if ("plural".Equals(flags[index]))
				{
					pluralFlag = true;
				}
				else
				{
					list.Add(flags[index]);
				}
			}
			AppendSuffixesBasedOnFlags(form, buffer, (object[])list.ToArray(), 0, secondPerson);
			// The tense picks the ending. For example, a last vowel 'a' and a last character 'k'
			// give "tı". For second person, the character just appended, 'ı', then selects "nız".
			if (form == SentenceForm.POSITIVE)
			{
				if (pastFlag)
				{
					buffer.Append(PastSuffix(Vowel.PreviousVowel(buffer, buffer.Length), LastNonQuoteCharacter(buffer)));
					if (secondPerson)
					{
						buffer.Append(PastSecondPersonSuffix(form, LastNonQuoteCharacter(buffer)));
					}
					else if (pluralFlag)
					{
						buffer.Append(Vowel.IsBackVowel(Vowel.PreviousVowel(buffer, buffer.Length)) ? "lar" : "ler");
					}
				}
				else if (futureFlag)
				{
					if (secondPerson)
					{
						buffer.Append(" olacaks" + "ı" + "nız");
					}
					else if (pluralFlag)
					{
						buffer.Append(" olacaklar");
					}
					else
					{
						buffer.Append(" olacak");
					}
				}
				else
				{
					if (secondPerson)
					{
						buffer.Append(SecondPersonSuffix(Vowel.PreviousVowel(buffer, buffer.Length)));
					}
					else if (pluralFlag)
					{
						buffer.Append(Vowel.IsBackVowel(Vowel.PreviousVowel(buffer, buffer.Length)) ? "lar" : "ler");
					}
				}
			}
			else if (form == SentenceForm.NEGATIVE)
			{
				// Negative forms add a separate word (değil, değildi, olmayacak) after a space
				// instead of suffixing the stem, with fixed person and plural endings.
				if (pastFlag)
				{
					if (secondPerson)
					{
						buffer.Append(" " + "değildi" + "niz");
					}
					else if (pluralFlag)
					{
						buffer.Append(" " + "değildi" + "ler");
					}
					else
					{
						buffer.Append(" " + "değildi");
					}
				}
				else if (futureFlag)
				{
					if (secondPerson)
					{
						buffer.Append(" " + "olmayacak" + "sı" + "nız");
					}
					else if (pluralFlag)
					{
						buffer.Append(" " + "olmayacak");
					}
					else
					{
						buffer.Append(" " + "olmayacak");
					}
				}
				else
				{
					if (secondPerson)
					{
						buffer.Append(" " + "değil" + "siniz");
					}
					else if (pluralFlag)
					{
						buffer.Append(" " + "değil" + "ler");
					}
					else
					{
						buffer.Append(" " + "değil");
					}
				}
			}
			else if (form == SentenceForm.QUESTION)
			{
				// Question forms write the particle as a separate word that carries the tense and
				// person. The space is appended before the vowel is looked up.
				if (pastFlag)
				{
					buffer.Append(' ');
					if (secondPerson)
					{
						buffer.Append(SecondPersonPastQuestionSuffix(Vowel.PreviousVowel(buffer, buffer.Length)));
					}
					else if (pluralFlag)
					{
						buffer.Append(PluralPastQuestionSuffix(Vowel.PreviousVowel(buffer, buffer.Length)));
					}
					else
					{
						buffer.Append(PastQuestionSuffix(Vowel.PreviousVowel(buffer, buffer.Length)));
					}
				}
				else if (futureFlag)
				{
					if (secondPerson)
					{
						buffer.Append(" " + "olacak" + " mı" + "sı" + "nız");
					}
					else if (pluralFlag)
					{
						buffer.Append(" " + "olacak" + "lar" + " m" + "ı");
					}
					else
					{
						buffer.Append(" " + "olacak" + " m" + "ı");
					}
				}
				else
				{
					if (secondPerson)
					{
						buffer.Append(SecondPersonQuestionSuffix(Vowel.PreviousVowel(buffer, buffer.Length)));
					}
					else if (pluralFlag)
					{
						// The particle must match the vowel of the plural ending just written, so
						// 'a' or 'e' is passed instead of the stem vowel: a back vowel gives "lar
						// mı" and a front vowel gives "ler mi".
						bool backVowel = Vowel.IsBackVowel(Vowel.PreviousVowel(buffer, buffer.Length));
						buffer.Append(backVowel ? "lar" : "ler");
						buffer.Append(" ");
						buffer.Append(QuestionSuffix(backVowel ? 'a' : 'e'));
					}
					else
					{
						buffer.Append(' ');
						buffer.Append(QuestionSuffix(Vowel.PreviousVowel(buffer, buffer.Length)));
					}
				}
			}
			else if (form == SentenceForm.UNCERTAIN)
			{
				// The vowel is read once, before "mış" is appended, and then reused, so the person
				// or plural ending follows the stem's harmony; for example, 'a' gives "mış"
				// followed by "sınız".
				char lastVowel = Vowel.PreviousVowel(buffer, buffer.Length);
				buffer.Append(PastOrPresentAoristSuffix(lastVowel));
				if (secondPerson)
				{
					buffer.Append(SecondPersonSuffix(lastVowel));
				}
				else if (pluralFlag)
				{
					buffer.Append(Vowel.IsBackVowel(lastVowel) ? "lar" : "ler");
				}
			}
			else if (form == SentenceForm.UNKNOWN)
			{
				// The UNKNOWN form appends a fixed phrase and ignores secondPerson.
				if (pluralFlag)
				{
					buffer.Append(" " + "bilin" + "me" + "diğ" + "i");
				}
				else
				{
					buffer.Append(" " + "bilin" + "miyor");
				}
			}
		}
		else
		{
			// Turkish noun conjugations
			AppendSuffixesBasedOnFlags(form, buffer, flags, index, secondPerson);
		}
	}

	/// <summary>
	/// Applies each recognised flag in order from start, each reading the buffer as the previous
	/// one left it. For example, ["plural","possessor"] appends "lar" or "ler", then a possessor
	/// suffix keyed on that plural vowel. Unrecognised flags add nothing. Flags are objects,
	/// matched with string Equals.
	/// </summary>
	private void AppendSuffixesBasedOnFlags(SentenceForm form, Oracle.Determinations.Masquerade.Lang.StringBuffer buffer, object[] flags, int start, bool secondPerson)
	{
		for (int i = start; i < flags.Length; i++)
		{
			if ("plural".Equals(flags[i]))
			{ // Turkish pluralization
				buffer.Append(Vowel.IsBackVowel(Vowel.PreviousVowel(buffer, buffer.Length)) ? "lar" : "ler");
			}
			else if ("possessed".Equals(flags[i]))
			{ // Turkish possession
				if (secondPerson)
				{
					buffer.Append(SecondPersonPossessedSuffix(Vowel.PreviousVowel(buffer, buffer.Length), Vowel.EndsWithVowel(buffer)));
				}
				else
				{
					buffer.Append(ThirdPersonPossessedSuffix(Vowel.PreviousVowel(buffer, buffer.Length), Vowel.EndsWithVowel(buffer)));
				}
			}
			else if ("possessor".Equals(flags[i]))
			{ // Turkish possession
				buffer.Append(PossessorSuffix(Vowel.PreviousVowel(buffer, buffer.Length), Vowel.EndsWithVowel(buffer)));
			}
			else if ("objectified".Equals(flags[i]))
			{ // Turkish noun conjugations
				buffer.Append(ObjectifiedSuffix(Vowel.PreviousVowel(buffer, buffer.Length), Vowel.EndsWithVowel(buffer)));
			}
			else if ("past".Equals(flags[i]))
			{ // Turkish verb conjugations
				// The preceding character decides between d and t; the second-person ending is
				// then keyed on the character just appended.
				buffer.Append(PastSuffix(Vowel.PreviousVowel(buffer, buffer.Length), LastNonQuoteCharacter(buffer)));
				if (secondPerson)
				{
					buffer.Append(PastSecondPersonSuffix(form, LastNonQuoteCharacter(buffer)));
				}
			}
			else if ("future".Equals(flags[i]))
			{ // Turkish verb conjugations
				// Future is the separate word " olacak", with a fixed "sınız" for second person
				// and no vowel harmony applied.
				buffer.Append(" olacak");
				if (secondPerson)
				{
					buffer.Append("sınız");
				}
			}
			else if ("in_at_on".Equals(flags[i]))
			{ // Turkish prepositions
				// The locative and ablative cases choose between d and t from the last
				// non-apostrophe character. The dative and instrumental cases instead insert a
				// buffer y after a vowel-final stem.
				buffer.Append(PrepositionInAtOnSuffix(Vowel.PreviousVowel(buffer, buffer.Length), LastNonQuoteCharacter(buffer)));
			}
			else if ("motion_away".Equals(flags[i]))
			{ // Turkish prepositions
				buffer.Append(PrepositionMotionAwaySuffix(Vowel.PreviousVowel(buffer, buffer.Length), LastNonQuoteCharacter(buffer)));
			}
			else if ("motion_towards".Equals(flags[i]))
			{ // Turkish prepositions
				buffer.Append(PrepositionMotionTowardsSuffix(Vowel.PreviousVowel(buffer, buffer.Length), Vowel.EndsWithVowel(buffer)));
			}
			else if ("with_by".Equals(flags[i]))
			{ // Turkish prepositions
				buffer.Append(PrepositionWithBySuffix(Vowel.PreviousVowel(buffer, buffer.Length), Vowel.EndsWithVowel(buffer)));
			}
		}
	}

	/// <summary>
	/// Scans back from the second-to-last character, so a space in the final position is ignored,
	/// then tests the letter after the nearest space; with no space, the first character decides.
	/// For example, "Bay Ali" finds the space at index 3 and tests 'A', giving true. An empty
	/// buffer gives false.
	/// </summary>
	private bool LastWordStartsWithCapitalLetter(Oracle.Determinations.Masquerade.Lang.StringBuffer buffer)
	{
		if (buffer.Length > 0)
		{
			for (int i = buffer.Length - 2; i >= 0; i--)
			{
				if (buffer[i] == ' ')
				{
					return Oracle.Determinations.Masquerade.Lang.Character.IsUpperCase(buffer[i + 1]);
				}
			}
			return Oracle.Determinations.Masquerade.Lang.Character.IsUpperCase(buffer[0]);
		}
		return false;
	}

	/// <summary>
	/// When shouldChangeNonTcharacters is set, a root-final ç, p or k becomes c, b or ğ, and t
	/// becomes d unless the suffix starts with t; upper and lower case are mapped separately.
	/// Otherwise the character is returned unchanged.
	/// </summary>
	private char TransformLastCharacterBecauseOfSuffix(char lastCharacterOfRoot, char firstCharacterOfSuffix, bool shouldChangeNonTcharacters)
	{
		if (shouldChangeNonTcharacters)
		{
			switch (lastCharacterOfRoot)
			{
			case 'Ç':
				return 'C';
			case 'ç':
				return 'c';
			case 'T':
				return firstCharacterOfSuffix == 'T' ? 'T' : 'D';
			case 't':
				return firstCharacterOfSuffix == 't' ? 't' : 'd';
			case 'P':
				return 'B';
			case 'p':
				return 'b';
			case 'K':
				return 'Ğ';
			case 'k':
				return 'ğ';
			}
		}
		return lastCharacterOfRoot;
	}

	private bool TransformDtoT(char lastCharacter)
	{
		// Callers use this to pick t over d. Only lower-case letters are listed, so an upper-case
		// final letter or '\0' gives false.
		return "fstkçşhp".IndexOf(lastCharacter) >= 0;
	}

	/// <summary>
	/// Four-way harmony: the last vowel selects ı, u, i or ü, and TransformDtoT selects t or d; for
	/// example, 'o' with a final 's' gives "tu". Any other character, including upper-case vowels
	/// and '\0', returns null.
	/// </summary>
	private string PastSuffix(char lastVowel, char lastCharacter)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return TransformDtoT(lastCharacter) ? "tı" : "dı";
		case 'o':
		case 'u':
			return TransformDtoT(lastCharacter) ? "tu" : "du";
		case 'e':
		case 'i':
			return TransformDtoT(lastCharacter) ? "ti" : "di";
		case 'ö':
		case 'ü':
			return TransformDtoT(lastCharacter) ? "tü" : "dü";
		}
		return null;
	}

	/// <summary>
	/// Uses the same four-way vowel grouping as PastSuffix, with no consonant check; characters
	/// outside the groups return null.
	/// </summary>
	private string PastOrPresentAoristSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "mış";
		case 'o':
		case 'u':
			return "muş";
		case 'e':
		case 'i':
			return "miş";
		case 'ö':
		case 'ü':
			return "müş";
		}
		return null;
	}

	/// <summary>
	/// Second-person ending keyed on the stem's last vowel; for example, 'ö' gives "sünüz".
	/// </summary>
	private string SecondPersonSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "sınız";
		case 'o':
		case 'u':
			return "sunuz";
		case 'e':
		case 'i':
			return "siniz";
		case 'ö':
		case 'ü':
			return "sünüz";
		}
		return null;
	}

	/// <summary>
	/// The negative form uses two-way harmony through Vowel.IsBackVowel; other forms use the
	/// four-way switch. Callers pass the last non-apostrophe character, so after "du" the 'u' gives
	/// "nuz".
	/// </summary>
	private string PastSecondPersonSuffix(SentenceForm form, char lastVowel)
	{
		if (form == SentenceForm.NEGATIVE)
		{
			return Vowel.IsBackVowel(lastVowel) ? "nız" : "niz";
		}
		else
		{
			switch (lastVowel)
			{
			case 'a':
			case 'ı':
				return "nız";
			case 'o':
			case 'u':
				return "nuz";
			case 'e':
			case 'i':
				return "niz";
			case 'ö':
			case 'ü':
				return "nüz";
			}
		}
		return null;
	}

	/// <summary>
	/// Called both with the stem's vowel and with the 'a' or 'e' forced by the plural question
	/// branch.
	/// </summary>
	private string QuestionSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "mı";
		case 'o':
		case 'u':
			return "mu";
		case 'e':
		case 'i':
			return "mi";
		case 'ö':
		case 'ü':
			return "mü";
		}
		return null;
	}

	private string SecondPersonQuestionSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "mısınız";
		case 'o':
		case 'u':
			return "musunuz";
		case 'e':
		case 'i':
			return "misiniz";
		case 'ö':
		case 'ü':
			return "müsünüz";
		}
		return null;
	}

	/// <summary>
	/// The past question particle places a y between the particle and "dı", keeping the particle's
	/// vowel throughout; for example, 'e' gives "miydi".
	/// </summary>
	private string PastQuestionSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "mıydı";
		case 'o':
		case 'u':
			return "muydu";
		case 'e':
		case 'i':
			return "miydi";
		case 'ö':
		case 'ü':
			return "müydü";
		}
		return null;
	}

	/// <summary>
	/// Combines the past question particle with the second-person plural ending in a single string.
	/// </summary>
	private string SecondPersonPastQuestionSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "mıydınız";
		case 'o':
		case 'u':
			return "muydunuz";
		case 'e':
		case 'i':
			return "miydiniz";
		case 'ö':
		case 'ü':
			return "müydünüz";
		}
		return null;
	}

	/// <summary>
	/// Combines the past question particle with the plural ending; for example, 'u' gives
	/// "muydular".
	/// </summary>
	private string PluralPastQuestionSuffix(char lastVowel)
	{
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return "mıydılar";
		case 'o':
		case 'u':
			return "muydular";
		case 'e':
		case 'i':
			return "miydiler";
		case 'ö':
		case 'ü':
			return "müydüler";
		}
		return null;
	}

	private char LastNonQuoteCharacter(Oracle.Determinations.Masquerade.Lang.StringBuffer buffer)
	{
		// Skips one trailing apostrophe so that a proper-noun apostrophe does not hide the stem's
		// final letter. Returns '\0' for an empty buffer or a buffer holding only an apostrophe.
		if (buffer.Length > 0)
		{
			if (buffer[buffer.Length - 1] == '\'')
			{
				return buffer.Length > 1 ? buffer[buffer.Length - 2] : '\0';
			}
			else
			{
				return buffer[buffer.Length - 1];
			}
		}
		return '\0';
	}

	private string PrepositionInAtOnSuffix(char lastVowel, char lastCharacter)
	{
		// For example, a back vowel with a final 'k' gives "ta", and a front vowel with a final
		// 'l' gives "de".
		return Vowel.IsBackVowel(lastVowel) ? (TransformDtoT(lastCharacter) ? "ta" : "da") : (TransformDtoT(lastCharacter) ? "te" : "de");
	}

	private string PrepositionMotionAwaySuffix(char lastVowel, char lastCharacter)
	{
		return Vowel.IsBackVowel(lastVowel) ? (TransformDtoT(lastCharacter) ? "tan" : "dan") : (TransformDtoT(lastCharacter) ? "ten" : "den");
	}

	private string PrepositionMotionTowardsSuffix(char lastVowel, bool endsWithVowel)
	{
		// A buffer y is inserted after a vowel-final stem; for example, a back vowel with a vowel
		// ending gives "ya", otherwise "a".
		return Vowel.IsBackVowel(lastVowel) ? (endsWithVowel ? "ya" : "a") : (endsWithVowel ? "ye" : "e");
	}

	private string PrepositionWithBySuffix(char lastVowel, bool endsWithVowel)
	{
		// Same y-insertion rule as the dative suffix; for example, a front vowel after a consonant
		// gives "le".
		return Vowel.IsBackVowel(lastVowel) ? (endsWithVowel ? "yla" : "la") : (endsWithVowel ? "yle" : "le");
	}

	private string SecondPersonPossessedSuffix(char lastVowel, bool endsWithVowel)
	{
		// After a vowel-final stem only n plus the ending is added; after a consonant a linking
		// vowel comes first; for example, 'e' gives "niz" or "iniz".
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return endsWithVowel ? "nız" : "ınız";
		case 'o':
		case 'u':
			return endsWithVowel ? "nuz" : "unuz";
		case 'e':
		case 'i':
			return endsWithVowel ? "niz" : "iniz";
		case 'ö':
		case 'ü':
			return endsWithVowel ? "nüz" : "ünüz";
		}
		return null;
	}

	private string ThirdPersonPossessedSuffix(char lastVowel, bool endsWithVowel)
	{
		// For example, 'a' after a vowel-final stem gives "sı", and after a consonant gives "ı".
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return endsWithVowel ? "sı" : "ı";
		case 'o':
		case 'u':
			return endsWithVowel ? "su" : "u";
		case 'e':
		case 'i':
			return endsWithVowel ? "si" : "i";
		case 'ö':
		case 'ü':
			return endsWithVowel ? "sü" : "ü";
		}
		return null;
	}

	private string PossessorSuffix(char lastVowel, bool endsWithVowel)
	{
		// A vowel-final stem takes the linking n; for example, 'ü' gives "nün", otherwise "ün".
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return endsWithVowel ? "nın" : "ın";
		case 'o':
		case 'u':
			return endsWithVowel ? "nun" : "un";
		case 'e':
		case 'i':
			return endsWithVowel ? "nin" : "in";
		case 'ö':
		case 'ü':
			return endsWithVowel ? "nün" : "ün";
		}
		return null;
	}

	private string ObjectifiedSuffix(char lastVowel, bool endsWithVowel)
	{
		// A vowel-final stem takes the linking y; for example, 'o' gives "yu", otherwise "u".
		// Characters outside the vowel groups return null.
		switch (lastVowel)
		{
		case 'a':
		case 'ı':
			return endsWithVowel ? "yı" : "ı";
		case 'o':
		case 'u':
			return endsWithVowel ? "yu" : "u";
		case 'e':
		case 'i':
			return endsWithVowel ? "yi" : "i";
		case 'ö':
		case 'ü':
			return endsWithVowel ? "yü" : "ü";
		}
		return null;
	}
}
}
