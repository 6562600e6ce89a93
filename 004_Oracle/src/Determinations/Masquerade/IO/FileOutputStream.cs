using System;
using System.IO;

namespace Oracle.Determinations.Masquerade.IO
{
	/// <summary> A FileOutputStream extends the OutputStream class for the purpose of writing
	/// to a file
	/// *
	/// </summary>
	/// <seealso> OutputStream
	/// *
	/// </seealso>
	public class FileOutputStream:OutputStream
	{
		/// <summary>  Creates a FileOutputStream subclass helper which will point to the
		/// file with the name specified as a string.
		/// * </summary>
		/// <param name="">filename the name of the file to be opened.
		/// * </param>
		/// <throws>  FileNotFoundException if the file is not found. </throws>
		/// <seealso cref="File">
		/// </seealso>
		public FileOutputStream(System.String filename)
		{
			// The containing directory must already exist. The ArgumentNullException handler has
			// to precede the general handler, because C# rejects a base-type catch placed before a
			// derived one.
			try
			{
				// Overwrite any existing file
				stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
			}
			catch (System.ArgumentNullException e)
			{
				// A null filename surfaces as the Java-style NullPointerException.
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.Exception e)
			{
				// Every other open failure, such as a missing directory, denied access, an invalid
				// path or a file in use, is reported as FileNotFoundException, as Java does. The
				// cause is kept as the inner exception.
				throw new FileNotFoundException(e.Message, e);
			}
		}

		/// <summary>  Creates a FileOutputStream subclass helper which will point to the
		/// file with the name specified as a string and with the singature
		/// of appending the bytes to file.If the param append is false then
		/// this behaves like FileOutputStream(String name).
		/// * </summary>
		/// <param name="">filename the name of the file to be opened.
		/// * </param>
		/// <throws>  FileNotFoundException if the file is not found. </throws>
		/// <seealso cref="File">
		/// </seealso>
		public FileOutputStream(System.String filename, bool append)
		{
			try
			{
				if (append)
				{
					// FileMode.Append creates the file if it is missing and positions writes at
					// its end. It is only accepted together with FileAccess.Write.
					stream = new FileStream(filename, FileMode.Append, FileAccess.Write);
				}
				else
				{
					// Overwrite any existing file
					stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
				}
			}
			catch (System.ArgumentNullException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.Exception e)
			{
				throw new FileNotFoundException(e.Message, e);
			}
		}
		
		
		/// <summary>  Creates a FileOutputStream subclass helper to be used to write
		/// to the specified file.
		/// * </summary>
		/// <param name="">file File object represents a file to be opened.
		/// * </param>
		/// <throws>  FileNotFoundException if the file is not found. </throws>
		/// <seealso cref="File">
		/// </seealso>
		public FileOutputStream(File file)
		{
			try
			{
				// Overwrite any existing file
				stream = new FileStream(file.GetPath(), FileMode.Create, FileAccess.Write);
			}
			catch (System.NullReferenceException e)
			{
				// A null file makes file.GetPath() throw NullReferenceException, which is reported
				// as NullPointerException.
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.ArgumentNullException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.Exception e)
			{
				throw new FileNotFoundException(e.Message, e);
			}
		}
		
		
		/// <summary>  Creates a FileOutputStream subclass helper to be used to write
		/// to the specified file with  the singature
		/// of appending the bytes to file.If the param append is false then
		/// this behaves like FileOutputStream(String name).
		/// * </summary>
		/// <param name="">file File object represents a file to be opened.
		/// * </param>
		/// <throws>  FileNotFoundException if the file is not found. </throws>
		/// <seealso cref="File">
		/// </seealso>
		public FileOutputStream(File file, bool append)
		{
			try
			{
				if (append)
				{
					stream = new FileStream(file.GetPath(), FileMode.Append, FileAccess.Write);
				}
				else
				{
					// Overwrite any existing file
					stream = new FileStream(file.GetPath(), FileMode.Create, FileAccess.Write);
				}
			}
			catch (System.NullReferenceException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.ArgumentNullException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
			}
			catch (System.Exception e)
			{
				throw new FileNotFoundException(e.Message, e);
			}
		}
		
		
		/// <summary>  Writes the int stream by interpreting it as unsigned byte stream.
		/// * </summary>
		/// <param name="">dataByte the value to be written
		/// *
		/// </param>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// *
		///               </underlying>
		/// <seealso cref="java.io.OutputStream.write(int)">
		/// </seealso>
		public override void  Write(int dataByte)
		{
			// FileStream keeps its own buffer, so bytes may not reach the file until Flush or
			// Close. The cast keeps the low eight bits, so 0x1FF writes 0xFF.
			stream.WriteByte((System.Byte) dataByte);
		}
		
		/// <summary>  Writes the given byte subarray to the underlying stream.
		/// * </summary>
		/// <param name="">buff the data buffer to be written
		/// </param>
		/// <param name="">offset the start offset in the buffer for the data
		/// </param>
		/// <param name="">len number of bytes starting from offset to be written
		/// *
		/// </param>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// *
		///               </underlying>
		/// <seealso cref="java.io.OutputStream.write(int)">
		/// </seealso>
		[CLSCompliant(false)]
		public override void  Write(sbyte[] buff, int offset, int len)
		{
			// Signed bytes are reinterpreted bit for bit, so -1 is written as 255. If offset plus
			// len runs past buff, the loop throws before anything is written.
			byte[] tmp = new byte[len];
			for (int i = 0; i < len; i++)
			{
				tmp[i] = (System.Byte) buff[offset + i];
			}
			stream.Write(tmp, 0, len);
		}
		
		/// <summary>  Flushes the bytes that are buffered in outputstreams
		/// *
		/// </summary>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// *
		///               </underlying>
		/// <seealso cref="java.io.FilterOutputStream.flush()">
		/// 
		/// </seealso>
		public override void  Flush()
		{
			try
			{
				stream.Flush();
			}
			catch (System.IO.IOException e)
			{
				// Only System.IO.IOException is mapped to the ported type. Other exceptions pass
				// through.
				throw new IOException(e.Message, e);
			}
		}
		
		/// <summary>  Closes the underlying stream.
		/// </summary>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// *
		///               </underlying>
		/// <seealso cref="java.io.FilterOutputStream.close()">
		/// </seealso>
		public override void  Close()
		{
			try
			{
				// Closing the FileStream writes its buffered bytes before releasing the file.
				stream.Close();
			}
			catch (System.IO.IOException e)
			{
				throw new IOException(e.Message, e);
			}
		}
	}
}
