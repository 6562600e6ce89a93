/*
 * Describes an external custom function by its name, its return type code, its argument type codes
 * and, optionally, the handler that implements it with the class loader that supplied that
 * handler. All five fields are set once by a constructor and only read afterwards, and the
 * argument-type getter hands out a copy of the array. Equality compares all five fields, with the
 * handler and loader compared by reference. Hashing uses only the name, the return type and the
 * argument count. Ordering looks only at the name and then the argument count, so two unequal
 * declarations can still compare as 0.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util;
using System;

using OJL = Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine
{
	/// <summary>
	/// An immutable descriptor for an external user-defined function.
	/// </summary>
	public sealed class CustomFunctionDeclaration: IComparable, Serializable
	{
		private readonly String m_Name;
		private readonly sbyte m_ReturnType;
		/// <summary>
		/// Holds the array the caller passed in; only GetArgumentTypes copies it.
		/// </summary>
		private readonly sbyte[] m_ArgumentTypes;
		private readonly CustomFunction m_Handler;
		private readonly PlatformClassLoader m_ClassLoader;

		public CustomFunctionDeclaration(String name, sbyte returnType, sbyte[] argumentTypes)
		{
			m_Name = name;
			m_ReturnType = returnType;
			m_ArgumentTypes = argumentTypes;
			// This form declares the signature alone, with no handler or class loader attached.
			m_Handler = null;
			m_ClassLoader = null;
		}


		public CustomFunctionDeclaration(String name, sbyte returnType, sbyte[] argumentTypes, CustomFunction handler, PlatformClassLoader classLoader)
		{
			m_Name = name;
			m_ReturnType = returnType;
			m_ArgumentTypes = argumentTypes;
			m_Handler = handler;
			m_ClassLoader = classLoader;
		}

		public String GetName()
		{
			return m_Name;
		}

		public sbyte GetReturnType()
		{
			return m_ReturnType;
		}

		/// <summary>
		/// To protect immutability, this will return a copy
		/// </summary>
		public sbyte[] GetArgumentTypes()
		{
			// Callers receive a fresh array, so writing into it cannot change this declaration's
			// argument types.
			sbyte[] ret = new sbyte[m_ArgumentTypes.Length];
			JavaSystem.Arraycopy(m_ArgumentTypes, 0, ret, 0, m_ArgumentTypes.Length);
			return ret;
		}

		public CustomFunction GetHandler()
		{
			return m_Handler;
		}

		public PlatformClassLoader GetHandlerClassLoader()
		{
			return m_ClassLoader;
		}

		#region comparable, hashcode, equals, tostring
		public override bool Equals(Object o)
		{
			if (this == o) return true;
			if (!(o is CustomFunctionDeclaration)) return false;

			CustomFunctionDeclaration d2 = (CustomFunctionDeclaration)o;
			if (m_ReturnType != d2.m_ReturnType)
			{
				return false;
			}
			if (!Arrays.Equals(m_ArgumentTypes, d2.m_ArgumentTypes))
			{
				return false;
			}
			// Handler and loader must be the very same objects, not merely equal ones.
			if (m_Handler != d2.m_Handler || m_ClassLoader != d2.m_ClassLoader)
			{
				return false;
			}
			return m_Name.Equals(d2.m_Name);
		}

		public override int GetHashCode()
		{
			// For a name hash h, return type 2 and 3 arguments, the result is (29*h+2)*29+3 =
			// 841h+61.
			int result = m_Name.GetHashCode();
			result = 29 * result + m_ReturnType;
			result = 29 * result + m_ArgumentTypes.Length;
			return result;
		}

		public int CompareTo(Object o)
		{
			if (this == o) return 0;

			// A non-declaration argument makes the cast throw, and a null argument fails when
			// GetName is called on it.
			CustomFunctionDeclaration d2 = (CustomFunctionDeclaration)o;
			String name2 = d2.GetName();
			int nameResult = m_Name.CompareTo(name2);
			if (nameResult != 0)
			{
				return nameResult;
			}

			int numArgs2 = d2.m_ArgumentTypes.Length;
			// With the names equal, a 2-argument declaration against a 3-argument one gives 2-3 =
			// -1 and sorts first.
			return m_ArgumentTypes.Length - numArgs2;
		}

		public override String ToString()
		{
			StringBuffer args = new StringBuffer();
			args.Append('[');
			for (int i = 0; i < m_ArgumentTypes.Length; ++i)
			{
				if (i > 0)
				{
					args.Append(", ");
				}
				// Each type code is written through HaleyType.ToString, separated by ", " inside
				// square brackets.
				args.Append(HaleyType.ToString(m_ArgumentTypes[i]));
			}
			args.Append(']');
			return "CustomFunctionDeclaration { m_Name = '" + m_Name + "' ; m_ArgumentTypes = " + args + " ; m_ReturnType = " + HaleyType.ToString(m_ReturnType) + " }";
		}
		#endregion

	}
}
