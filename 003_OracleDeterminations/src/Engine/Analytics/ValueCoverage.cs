/*
 * Counts how many times one value was seen, can sum several counters into a new one, and
 * serializes as the value followed by its integer count.
 */
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Analytics
{
	public class ValueCoverage
	{
		private readonly object m_Value;
		private int m_Count;

		internal ValueCoverage(object val)
		{
			m_Value = val;
		}

		internal virtual void Increment()
		{
			m_Count++;
		}

		public virtual int Count()
		{
			return m_Count;
		}

		public virtual object Value()
		{
			return m_Value;
		}

		public static ValueCoverage Merge(ValueCoverage[] values)
		{
			if (values.Length == 0)
			{
				throw new IllegalArgumentException("must supply at least one expression coverage to merge");
			}
			// The merged counter takes the first element's value and the sum of all counts. For
			// example, counts 2, 3 and 5 give a merged count of 10.
			ValueCoverage res = new ValueCoverage(values[0].m_Value);
			for (int i = 0; i < values.Length; i++)
			{
				res.m_Count += values[i].m_Count;
			}
			return res;
		}

		internal virtual void Write(DataOutput output)
		{
			ValueSerialization.WriteValue(output, m_Value);
			output.WriteInt(m_Count);
		}

		/// <summary>
		/// Fields are read in the same order that Write emits them: the value first, then the
		/// count.
		/// </summary>
		internal static ValueCoverage Read(DataInput input)
		{
			object val = ValueSerialization.ReadValue(input);
			ValueCoverage res = new ValueCoverage(val);
			res.m_Count = input.ReadInt();
			return res;
		}
	}
}
