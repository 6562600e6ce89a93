/*
 * Classifies Turkish vowels into back and front groups. It also finds the nearest vowel before a
 * position, or checks whether a word ends in a vowel, for either a string or a StringBuffer.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Language.Tr_TR
{

	/// <summary>
	/// This class is used to determine if a letter is considered as vowel or not.
	/// </summary>
	internal static class Vowel
	{
		internal static bool IsVowel(char character)
		{
			return "aAıIoOuUeEiİöÖüÜ".IndexOf(character) >= 0;
		}

		internal static bool IsBackVowel(char character)
		{
			return "aAıIoOuU".IndexOf(character) >= 0;
		}

		internal static bool IsFrontVowel(char character)
		{
			return "eEiİöÖüÜ".IndexOf(character) >= 0;
		}

		/// <summary>
		/// The character at start itself is never checked; '\0' means no vowel comes before it.
		/// </summary>
		internal static char PreviousVowel(System.String word, int start)
		{
			do
			{
				start--;
			}
			while (start >= 0 && !IsVowel(word[start]));

			if (start < 0)
			{
				return '\0';
			}

			return word[start];
		}

		internal static char PreviousVowel(StringBuffer buffer, int start)
		{
			do
			{
				start--;
			}
			while (start >= 0 && !IsVowel(buffer[start]));

			if (start < 0)
			{
				return '\0';
			}

			return buffer[start];
		}

		/// <summary>
		/// One trailing apostrophe is ignored, so "Ankara'" counts as ending in a vowel. An empty
		/// string or a lone apostrophe gives false.
		/// </summary>
		internal static bool EndsWithVowel(System.String word)
		{
			if (word.Length > 0)
			{
				if (word[word.Length - 1] == '\'')
				{
					return word.Length > 1 && IsVowel(word[word.Length - 2]);
				}
				else
				{
					return IsVowel(word[word.Length - 1]);
				}
			}

			return false;
		}

		internal static bool EndsWithVowel(StringBuffer buffer)
		{
			if (buffer.Length > 0)
			{
				if (buffer[buffer.Length - 1] == '\'')
				{
					return buffer.Length > 1 && IsVowel(buffer[buffer.Length - 2]);
				}
				else
				{
					return IsVowel(buffer[buffer.Length - 1]);
				}
			}

			return false;
		}

	}
}
