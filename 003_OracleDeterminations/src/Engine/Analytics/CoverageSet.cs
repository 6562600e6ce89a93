namespace Oracle.Determinations.Engine.Analytics
{
	using Oracle.Determinations.Engine.Local;
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masquerade.Lang;
	using Collection = Oracle.Determinations.Masquerade.Util.Collection;
	using ArrayList = Oracle.Determinations.Masquerade.Util.ArrayList;
	using List = Oracle.Determinations.Masquerade.Util.List;
	using BinaryInputStream = Oracle.Determinations.Util.BinaryInputStream;
	using BinaryOutputStream = Oracle.Determinations.Util.BinaryOutputStream;

	/// <summary>
	/// A set of <seealso cref="Coverage"/> reports. </summary>
	public class CoverageSet
	{
		public CoverageSet()
		{
		}

		/// <param name="i"> the coverage report index </param>
		/// <returns> the <seealso cref="Coverage"/> report at the index </returns>
		public virtual Coverage Get(int i)
		{
			return (Coverage) m_CoverageItems.Get(i);
		}

		/// <returns> the number of coverage reports in this object </returns>
		public virtual int Size()
		{
			return m_CoverageItems.Size();
		}

		/// <returns> coverage objects </returns>
		public virtual Coverage[] ToArray()
		{
			Coverage[] a = new Coverage[m_CoverageItems.Size()];
			m_CoverageItems.ToArray(a);
			return a;
		}

		/// <param name="coverage"> add coverage report data </param>
		public virtual void Add(Coverage coverage)
		{
			m_CoverageItems.Add(coverage);
		}

		/// <summary>
		/// Writes this object to the specified file.
		/// </summary>
		/// <param name="filename"> the file name </param>
		/// <exception cref="IOException"> </exception>
		public virtual void Write(string filename)
		{
			// The stream is closed even if writing fails.
			BinaryOutputStream output = new BinaryOutputStream(new Oracle.Determinations.Masquerade.IO.FileOutputStream(filename));

			try
			{
			  this.Write(output);

			}
			finally
			{
			  output.Close();
			}
		}

		/// <summary>
		/// Writes this object to the specified output.
		/// </summary>
		/// <param name="output"> the output </param>
		/// <exception cref="IOException"> </exception>
		public virtual void Write(DataOutput output)
		{
			// Layout: marker bytes, engine version string, report count, then each report in
			// order. Read expects exactly this order.
			output.Write(MARKER);
			output.WriteUTF(Engine.INSTANCE.GetVersion());
			output.WriteInt(m_CoverageItems.Size());

			for (int i = 0; i < m_CoverageItems.Size(); i++)
			{
				Coverage coverage = (Coverage) m_CoverageItems.Get(i);
				coverage.Write(output);
			}
		}

		/// <summary>
		/// Reads a coverage set from the specified input.
		/// </summary>
		/// <param name="filename"> the filename that identifies the input </param>
		/// <returns> a coverage set </returns>
		/// <exception cref="IOException"> </exception>
		public static CoverageSet Read(string filename)
		{
			// The stream is closed even if reading or validation fails.
			BinaryInputStream input = new BinaryInputStream(new Oracle.Determinations.Masquerade.IO.FileInputStream(filename));

			try
			{
			  return Read(input);

			}
			finally
			{
			  input.Close();
			}
		}

		/// <summary>
		/// Reads a coverage set from the specified input.
		/// </summary>
		/// <param name="input"> the input to read </param>
		/// <returns> a coverage set </returns>
		/// <exception cref="IOException"> </exception>
		public static CoverageSet Read(DataInput input)
		{
			// Any marker mismatch stops reading before the version is checked.
			for (int i = 0; i < MARKER.Length; i++)
			{
				if (input.ReadByte() != MARKER[i])
				{
				  throw new IOException("Coverage marker was not present");
				}
			}

			string version = input.ReadUTF();
			// Data is loaded only when the version matches this engine exactly.
			if (!Engine.INSTANCE.GetVersion().Equals(version))
			{
			  throw new IOException("Coverage data was saved from a different version of the determinations engine");
			}

			CoverageSet coverageSet = new CoverageSet();
			// The count bounds the loop; a count of zero gives an empty set.
			int n = input.ReadInt();
			for (int i = 0; i < n; i++)
			{
				Coverage coverage = Coverage.Read(input);
				coverageSet.m_CoverageItems.Add(coverage);
			}
			return coverageSet;
		}

		private List m_CoverageItems = new ArrayList();

		/// <summary>
		/// Must stay byte-for-byte equal between Write and Read, or saved files are rejected.
		/// </summary>
		private static sbyte[] MARKER = new sbyte[] {0x63, 0x6F, 0x76, 0x65, 0x72, 0x61, 0x67, 0x65, unchecked((sbyte)0x9C), unchecked((sbyte)0x90), unchecked((sbyte)0x89), unchecked((sbyte)0x9A), unchecked((sbyte)0x8D), unchecked((sbyte)0x9E), unchecked((sbyte)0x98), 0x65};
	}

}
