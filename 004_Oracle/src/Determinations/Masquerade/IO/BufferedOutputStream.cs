using System;

namespace Oracle.Determinations.Masquerade.IO
{
	/// <summary>  A BufferedOutputStream utilizes a buffer to prevent writes to the stream object 
	/// instead calling Flush to write to the underlying stream.
	/// 
	/// * </summary>
	/// <seealso> OutputStream
	/// </seealso>
	public class BufferedOutputStream:OutputStream
	{
		/// <summary>  Creates a new BufferedOutputStream and sets a buffer
		/// of default size.
		/// 
		/// * </summary>
		/// <param name="">stream underlying output stream to which writes need to be done.
		/// </param>
		public BufferedOutputStream(OutputStream stream)
		{
			// The underlying stream's .NET Stream is wrapped with the default buffer size. Bytes
			// reach it only when the buffer fills, or on Flush or Close.
			this.stream = new System.IO.BufferedStream(stream.Stream);
		}
		
		/// <summary>  Creates a new BufferedOutputStream and sets a buffer
		/// of given size.
		/// 
		/// * </summary>
		/// <param name="">stream underlying output stream to which writes need to be done.
		/// 
		/// </param>
		/// <params>  size of the buffer to be used for this stream
		/// 
		/// </params>
		/// <throws>  IllegalArgumentException if the size is not valid for the buffer </throws>
		public BufferedOutputStream(OutputStream stream, int size)
		{
			// BufferedStream rejects a size of zero or less with ArgumentOutOfRangeException. That
			// is rethrown as the ported IllegalArgumentException so Java-style callers can catch
			// it.
			try
			{
				this.stream = new System.IO.BufferedStream(stream.Stream, size);
			}
			catch (System.ArgumentOutOfRangeException e)
			{
				throw new Oracle.Determinations.Masquerade.Lang.IllegalArgumentException(e.Message, e);
			}
		}
		
		/// <summary>  Writes the int stream by interpreting it as unsigned byte stream.
		/// 
		/// * </summary>
		/// <param name="">dataByte the value to be written
		/// 
		/// </param>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// 
		///               * </underlying>
		/// <seealso cref="java.io.OutputStream.write(int)">
		/// </seealso>
		public override void Write(int dataByte)
		{
			// In the default unchecked context the cast keeps only the low eight bits, as Java's
			// write(int) does: 0x1FF writes 0xFF and -1 writes 0xFF.
			stream.WriteByte((System.Byte) dataByte);
		}
		
		/// <summary>  Writes the given byte subarray to the underlying stream.
		/// 
		/// * </summary>
		/// <param name="">buff the data buffer to be written
		/// </param>
		/// <param name="">offset the start offset in the buffer for the data
		/// </param>
		/// <param name="">len number of bytes starting from offset to be written
		/// 
		/// </param>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// 
		///               * </underlying>
		/// <seealso cref="java.io.OutputStream.write(byte[],int,int)">
		/// </seealso>
		[CLSCompliant(false)]
		public override void  Write(sbyte[] buff, int offset, int len)
		{
			// .NET streams take unsigned bytes, so the signed Java-style bytes are copied into a
			// byte array first. Each value is reinterpreted bit for bit, so -1 becomes 255 and
			// -128 becomes 128.
			byte[] tmp = new byte[len];
			// If offset plus len runs past the end of buff, the loop throws before anything is
			// written.
			for (int i = 0; i < len; i++)
			{
				tmp[i] = (byte) buff[offset + i];
			}
			stream.Write(tmp, 0, len);
		}
		
		/// <summary> 
		/// Flushes and writes the pending buffered data to the underlying
		/// stream.
		/// 
		/// * </summary>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// 
		///             * </underlying>
		/// <seealso cref="java.io.FilterOutputStream.flush()">
		/// </seealso>
		public override void  Flush()
		{
			try
			{
				stream.Flush();
			}
			catch (System.IO.IOException e)
			{
				// Only System.IO.IOException is mapped to the ported IOException; any other
				// exception type passes through unchanged.
				throw new IOException(e.Message, e);
			}
		}
		
		/// <summary>  Flushes the pending buffered data and closes the underlying
		/// stream.
		/// 
		/// * </summary>
		/// <throws>  IOException bubbled due to write from </throws>
		/// <underlying>  streams.
		/// 
		///               * </underlying>
		/// <seealso cref="java.io.FilterOutputStream.close()">
		/// </seealso>
		public override void  Close()
		{
			try
			{
				// Closing the BufferedStream writes any pending bytes first and then closes the
				// wrapped stream as well.
				stream.Close();
			}
			catch (System.IO.IOException e)
			{
				throw new IOException(e.Message, e);
			}
		}
	}
}
