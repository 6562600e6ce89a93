/*
 * Declares read access to a char sequence: its length, the char at an index, a sub-range as
 * another sequence, and string form.
 */
namespace Oracle.Determinations.Masquerade.Lang
{
	public interface CharSequence
	{
		int Length();
		char CharAt(int index);
		CharSequence SubSequence(int start, int end);
		string ToString();
	}
}
