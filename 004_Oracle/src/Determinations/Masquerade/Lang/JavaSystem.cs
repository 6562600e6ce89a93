/*
 * Static helpers for process-level tasks: typed array copies, property lookup, two shared print
 * streams, a millisecond clock, garbage collection and process exit. Each Arraycopy overload
 * passes its arguments to Array.Copy and turns the framework's argument exceptions into
 * NullPointerException or IndexOutOfBoundsException. GetProperty answers four fixed names from the
 * runtime and reads any other name as an environment variable, and Getenv goes through the same
 * lookup.
 */
using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Masquerade.Lang
{
	public static class JavaSystem
	{
		/// <summary>
		/// Both streams wrap the console writers once, in the static initializer, and every Out or
		/// Err call returns the same instance.
		/// </summary>
		private static readonly PrintStream stdout = new PrintStream(Console.Out);
		private static readonly PrintStream stderr = new PrintStream(Console.Error);

		/// <summary>
		/// The general ArgumentException clause has to stay last, since ArgumentNullException and
		/// ArgumentOutOfRangeException derive from it. Array.Copy throws plain ArgumentException
		/// when a range runs past an array's end, e.g. length 5 from srcPos 3 of a 6-element
		/// source, so that case also becomes IndexOutOfBoundsException.
		/// </summary>
		public static void Arraycopy(System.Object[] source, int srcPos, System.Object[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
			catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}
		
		public static void Arraycopy(System.Boolean[] source, int srcPos, System.Boolean[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		/// <summary>
		/// sbyte is not CLS-compliant, so this overload is marked to keep the rest of the public
		/// surface compliant; it behaves like the other overloads.
		/// </summary>
		[CLSCompliant(false)]
		public static void Arraycopy(sbyte[] source, int srcPos, sbyte[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		public static void Arraycopy(System.Char[] source, int srcPos, System.Char[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		public static void Arraycopy(System.Int16[] source, int srcPos, System.Int16[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		public static void Arraycopy(System.Int32[] source, int srcPos, System.Int32[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		public static void Arraycopy(System.Int64[] source, int srcPos, System.Int64[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		public static void Arraycopy(System.Single[] source, int srcPos, System.Single[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		public static void Arraycopy(System.Double[] source, int srcPos, System.Double[] result, int destPos, int length)
		{
			try
			{
				Array.Copy(source, srcPos, result, destPos, length);
			}
            catch (ArgumentNullException e)
			{
			    throw new NullPointerException(e.Message, e);
			}
			catch (ArgumentOutOfRangeException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
			catch (ArgumentException e)
			{
                throw new IndexOutOfBoundsException(e.Message, e);
			}
		}

		/// <summary>
		/// A null name throws NullPointerException before any comparison; names compare
		/// case-sensitively, so "Line.Separator" falls through to the environment lookup.
		/// </summary>
		public static string GetProperty(string property)
		{
			if (property == null)
			{
				throw new NullPointerException();
			}
			if ("line.separator".Equals(property))
			{
				return Environment.NewLine;
			}
			else if ("file.separator".Equals(property))
			{
				// A one-character string, e.g. a backslash on Windows and a slash on Unix-like
				// systems.
				char val = System.IO.Path.DirectorySeparatorChar;
				return val.ToString();
			}
			else if ("path.separator".Equals(property))
			{
				char val = System.IO.Path.PathSeparator;
				return val.ToString();
			}
			else if ("user.dir".Equals(property))
			{
				return Environment.CurrentDirectory;
			}
			// Any other name, e.g. PATH, is read from the environment; an unset variable gives
			// null.
			return Environment.GetEnvironmentVariable(property);
		}

        public static PrintStream Out
        {
            get { return stdout; }
        }

		public static PrintStream Err
		{
			get { return stderr; }
		}

		public static long CurrentTimeMillis()
		{
			// Ticks are 100-nanosecond units, so the tick count since the Unix epoch divided by
			// TicksPerMillisecond (10,000) gives milliseconds; e.g. a difference of 15,000,000
			// ticks gives 1,500.
			return (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerMillisecond;
		}

		public static void Gc()
		{
			GC.Collect();
		}

		public static void Exit(int status)
		{
			// Terminates the process with status as its exit code; the call does not return.
			Environment.Exit(status);
		}

		public static string Getenv(string name)
		{
			// Shares GetProperty's lookup, so the four special names give runtime values instead
			// of environment variables, and a null name throws NullPointerException.
			return GetProperty(name);
		}
	}
}
