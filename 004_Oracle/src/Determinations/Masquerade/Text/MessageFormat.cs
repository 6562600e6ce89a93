/*
 * Converts a Java MessageFormat pattern into a .NET composite format string once, whenever a
 * pattern is set, then formats arguments with String.Format under a stored CultureInfo.
 * ParsePattern works in two passes. A state machine first splits the pattern into literal text and
 * brace-delimited placeholder tokens. Each token is then rewritten: placeholders map Java type and
 * style words to .NET specifiers, and text loses its Java quoting while literal braces are
 * doubled.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

using Oracle.Determinations.Masquerade.Lang;



namespace Oracle.Determinations.Masquerade.Text
{
	public class MessageFormat : ICloneable
	{
		private String pattern = null;
		private CultureInfo culture = null;
	
		public MessageFormat(String pattern)
		{
			this.pattern = ParsePattern(pattern);
			// The culture is captured at construction and kept for every later Format call until
			// SetLocale replaces it.
			this.culture = CultureInfo.CurrentCulture;
		}
	
		public MessageFormat(String pattern, CultureInfo culture)
		{
			this.pattern = ParsePattern(pattern);
			this.culture = culture;
		}
	
		public MessageFormat(String pattern, Util.Locale locale)
		{
			this.pattern = ParsePattern(pattern);
			this.culture = locale.Culture;
		}

		public void ApplyPattern(String pattern)
		{
			this.pattern = ParsePattern(pattern);
		}
	
		public String Format(Object[] args) 
		{
			// With no arguments, the converted pattern is returned unformatted, so "{0}" comes
			// back as "{0}".
			if (args == null || args.Length < 1) 
			{
				return pattern;
			}
			return String.Format(culture, pattern, args);
		}
	
		public String Format(Object arg) 
		{
			return String.Format(culture, pattern, new Object[]{arg});
		}
	
		public static String Format(String pattern, Object arg) 
		{
			// Calls String.Format without a provider, so the current culture applies rather than a
			// stored one.
			return String.Format(ParsePattern(pattern), arg);
		}
	
		/// <summary>
		/// With no arguments, the converted pattern is returned without being passed to
		/// String.Format, as in the instance method.
		/// </summary>
		public static String Format(String pattern, params Object[] args) 
		{
			if (args == null || args.Length < 1) 
			{
				return ParsePattern(pattern);
			}
			return String.Format(ParsePattern(pattern), args);
		}
	
		public void SetLocale(Util.Locale locale) 
		{

			this.culture = locale.Culture;
		}
	
		///<summary>
		///Converts a MessageFormat pattern to a pattern that can be
		///processed with the .NET String.Format method
		///<remarks>The pattern must be valid, otherwise the results are unpredictable</remarks>
		///</summary>
		///<param name="pattern">A valid Java MessageFormat pattern</param>
		///<returns>A pattern that can be used with .NET String.Format</returns>
		private static String ParsePattern(String pattern)
		{
			try
			{
				var buffer = new StringBuilder();
				var tokens = new ArrayList();
				var pos = 0;
				var start = 0;
				var depth = 0;
				short state = 0;
				// Tokenizer states: 0 is literal text, 1 is inside a quoted section where braces
				// are not special, 2 is inside a placeholder with nested braces counted in depth,
				// and 3 is just past the closing brace.
				for(;pos < pattern.Length; pos++)
				{
					char c = pattern[pos];
					switch (state)
					{
						case (0):
							if (c == '{')
							{
								// Flushes the text before the brace as a token, which is empty
								// when the pattern starts with '{', and begins a placeholder token
								// at the brace.
								tokens.Add(pattern.Substring(start, pos - start));
								start = pos;
								depth = 1;
								state = 2;
							}
							else if (c == '\'')
							{
								state = 1;
							}
							break;
						case (1):
							if (c == '\'')
							{
								state = 0;
							}
							break;
						case (2):
							if (c == '{')
							{
								depth++;
							}
							if (c == '}')
							{
								depth--;
								if (depth <= 0)
								{
									// The token is not cut here; state 3 emits it on the next
									// character, so the token includes the '}'.
									state = 3;
								}
							}
							break;
						case (3):
							tokens.Add(pattern.Substring(start, pos - start));
							start = pos;
							if (c == '{')
							{
								depth = 1;
								state = 2;
							}
							else if (c == '\'')
							{
								state = 1;
							}
							else
							{
								state = 0;
							}
							break;
						default:
							throw new IllegalStateException("Tokenizer should not be in this state");
					}
				}
				tokens.Add(pattern.Substring(start));
				foreach (String token in tokens)
				{
					if (token.StartsWith("{"))
					{
						int indComma = token.IndexOf(',');
						if (indComma >= 0)
						{
							// Splits into at most three parts: "{0,number,integer}" gives "{0",
							// "number" and "integer}", and the trailing '}' is stripped from the
							// last part before matching.
							String[] split = token.Split(new char[] { ',' }, 3);
							buffer.Append(split[0]);
							buffer.Append(':');
							if (split.Length > 2)
							{
								String type = split[1].Trim();
								// Style words map to fixed specifiers, so "{0,number,integer}"
								// becomes "{0:N0}" and "{1,date,long}" becomes "{1:D}". The styles
								// short, medium, long and full add nothing when the type is
								// neither date nor time.
								String style = split[2].Substring(0, split[2].Length - 1).Trim();
								if (style == "currency")
								{
									buffer.Append('C');
								}
								else if (style == "percent")
								{
									buffer.Append('P');
								}
								else if (style == "integer")
								{
									buffer.Append("N0");
								}
								else if (style == "short")
								{
									if (type == "date")
									{
										buffer.Append('d');
									}
									else if (type == "time")
									{
										buffer.Append('t');
									}
								}
								else if (style == "medium")
								{
									if (type == "date")
									{
										buffer.Append('d');
									}
									else if (type == "time")
									{
										buffer.Append('t');
									}

								}
								else if (style == "long")
								{
									if (type == "date")
									{
										buffer.Append('D');
									}
									else if (type == "time")
									{
										buffer.Append('T');
									}

								}
								else if (style == "full")
								{
									if (type == "date")
									{
										buffer.Append('D');
									}
									else if (type == "time")
									{
										buffer.Append('T');
									}
								}
								else
								{
									// Any other style is taken as a custom format string and
									// copied with its braces doubled, so "{0,number,#.##}" becomes
									// "{0:#.##}".
									foreach (char c in style)
									{
										if (c == '{')
										{
											buffer.Append("{{");
										}
										else if (c == '}')
										{
											buffer.Append("}}");
										}
										else
										{
											buffer.Append(c);
										}
									}
								}
								buffer.Append('}');
							}
							else
							{
								// Two-part form: "{0,number}" becomes "{0:n}", and a type other
								// than date, time or number adds nothing after the colon.
								String style = split[1].Substring(0, split[1].Length - 1).Trim();
								if (style == "date")
								{
									buffer.Append('d');
								}
								else if (style == "time")
								{
									buffer.Append('t');
								}
								else if (style == "number")
								{
									buffer.Append('n');
								}
								buffer.Append('}');
							}
						}
						else
						{
							buffer.Append(token);
						}
					}
					else
					{
						// For text tokens, state 0 is unquoted, 1 is just after an opening quote
						// and 2 is inside a quoted run. An unquoted '{' never reaches here because
						// the tokenizer already split on it.
						state = 0;
						foreach (char c in token)
						{
							switch (state)
							{
								case (0):
									if (c == '\'')
									{
										state = 1;
									}
									else if (c == '}')
									{
										buffer.Append("}}");
									}
									else
									{
										buffer.Append(c);
									}
									break;
								case (1):
									// A quote right after a quote is an escaped apostrophe, so
									// "it''s" yields "it's". Otherwise the first quoted character
									// is emitted, doubled if it is a brace: "'{'" yields "{{",
									// which String.Format prints as "{".
									buffer.Append(c);
									if (c == '\'')
									{
										state = 0;
									}
									else
									{
										if(c == '{' || c == '}')
										{
											buffer.Append(c);
										}
										state = 2;
									}
									break;
								case (2):
									if (c == '\'')
									{
										state = 0;
									}
									else if (c == '{')
									{
										buffer.Append("{{");
									}
									else if (c == '}')
									{
										buffer.Append("}}");
									}
									else
									{
										buffer.Append(c);
									}
									break;
								default:
									throw new IllegalStateException("Tokenizer should not be in this state");
							}
						}
					}
				}
				return buffer.ToString();
			}
			catch(NullReferenceException e)
			{
				// A null pattern surfaces as NullPointerException; every other failure during
				// conversion becomes IllegalArgumentException.
				throw new NullPointerException(e.Message, e);
			}
			catch(Exception e)
			{
				throw new IllegalArgumentException(e.Message, e);
			}

		}

		public Object Clone()
		{
			return MemberwiseClone();
		}
	}
}
