/*
 * Keeps named files in memory as byte arrays in a map, so that they can be listed, checked for and
 * read back as streams. Files are added either from raw bytes or by draining an input stream
 * through ToBuffer.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.IO;
using System;
using Byte = System.SByte;

namespace Oracle.Determinations.Engine.Local
{
    using ByteArrayInputStream = Oracle.Determinations.Masquerade.IO.ByteArrayInputStream;
	using ByteArrayOutputStream = Oracle.Determinations.Masquerade.IO.ByteArrayOutputStream;
	using InputStream = Oracle.Determinations.Masquerade.IO.InputStream;
	using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
	using Collection = Oracle.Determinations.Masquerade.Util.Collection;
	using HashMap = Oracle.Determinations.Masquerade.Util.HashMap;
	using Map = Oracle.Determinations.Masquerade.Util.Map;
	using RuntimeException = Oracle.Determinations.Masquerade.Lang.RuntimeException;

	public sealed class VirtualFilesContainer : FilesContainer
	{
	  public const int READ_BUFFER_SIZE = 2048;

	  private readonly Map files = new HashMap();

	  public VirtualFilesContainer()
	  {
	  }

	  /// <summary>
	  /// Names come out in the map's key iteration order.
	  /// </summary>
	  public string[] GetFiles()
	  {
		string[] fileNames = new string[files.Size()];
		int index = 0;
		Iterator iter = files.KeySet().Iterator();
		while (iter.HasNext())
		{
		  fileNames[index++] = (string) iter.Next();
		}
		return fileNames;
	  }

	  public bool HasFile(string name)
	  {
		return files.ContainsKey(name);
	  }

	  public InputStream GetFile(string name)
	  {
		sbyte[] contents = (sbyte[]) files.Get(name);
		return new ByteArrayInputStream(contents);
	  }

	  public void AddFile(string fileName, InputStream content)
	  {
		sbyte[] buffer = ToBuffer(content);
		files.Put(fileName, buffer);
	  }

	  /// <summary>
	  /// Byte is an alias for System.SByte here, so this overload takes the same sbyte[] form that
	  /// ToBuffer produces and stores it under the name directly.
	  /// </summary>
	  public void AddFile(string fileName, Byte[] content)
	  {
		files.Put(fileName, content);
	  }

	  /// <summary>
	  /// Consumes the contents of the specified stream and adds it to a byte array
	  /// that is returned to the caller.  The stream is closed afterwards.
	  /// </summary>
	  public static sbyte[] ToBuffer(InputStream stream)
	  {
		try
		{
		  ByteArrayOutputStream bufferStream = new ByteArrayOutputStream();
		  sbyte[] readBuffer = new sbyte[READ_BUFFER_SIZE];
		  int bytesRead;

		  // Reads in chunks of 2048 bytes until Read returns -1, writing only the bytes actually
		  // read into each chunk.
		  while ((bytesRead = stream.Read(readBuffer, 0, readBuffer.Length)) != -1)
		  {
			bufferStream.Write(readBuffer, 0, bytesRead);
		  }
		  bufferStream.Flush();

		  return bufferStream.ToByteArray();

		}
		catch (System.Exception e)
		{
		  // Any failure while reading is rethrown wrapped in a RuntimeException.
		  throw new RuntimeException(e);
		}
		finally
		{
		  try
		  {
			// The stream is closed after success and after failure; an exception from Close is
			// ignored, so it cannot replace the result or the wrapped read error.
			stream.Close();
		  }
		  catch (System.Exception)
		  {
		  }
		}
	  }
	}

}
