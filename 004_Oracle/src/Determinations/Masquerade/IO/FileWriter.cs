/*
 * Lets text be written to a file through the Writer base type by wrapping one
 * System.IO.StreamWriter, which is opened when the object is built and used by every later call.
 * Each constructor either creates or overwrites the file, or appends to it, then Write, Flush and
 * Close all forward to that same stream. Platform exceptions are turned into this library's
 * NullPointerException or IO.IOException; Close and Flush convert only System.IO.IOException and
 * let other exceptions pass through unchanged.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using System.IO;

namespace Oracle.Determinations.Masquerade.IO
{
	public class FileWriter : Writer
	{
		private readonly StreamWriter streamWriter;
		
		public FileWriter(String filename)
		{
			try
			{
				// File.CreateText creates the file, or truncates an existing one, and writes UTF-8
				// text.
				streamWriter = System.IO.File.CreateText(filename);
			}
			catch(System.ArgumentNullException e)
			{
				// ArgumentNullException is caught before the general Exception handler, so a null
				// filename surfaces as NullPointerException rather than IOException.
				throw new NullPointerException(e.Message, e);
			}
			catch(Exception e)
			{
				throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
			}
		}
		
		public FileWriter(String filename, bool append)
		{
			try
			{
				if(append)
				{
					// AppendText creates the file if it is missing and starts writing after any
					// existing content.
					streamWriter = System.IO.File.AppendText(filename);
				}
				else
				{
					streamWriter = System.IO.File.CreateText(filename);
				}
			}
			catch(System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
			catch(Exception e)
			{
				throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
			}
		}
		
		public FileWriter(Oracle.Determinations.Masquerade.IO.File file)
		{
			try
			{
				streamWriter = System.IO.File.CreateText(file.GetPath());
			}
			catch(System.NullReferenceException e)
			{
				// A null file makes the call to file.GetPath() throw NullReferenceException, while
				// a null path makes CreateText throw ArgumentNullException; both are reported as
				// NullPointerException.
				throw new NullPointerException(e.Message, e);
			}
			catch(System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
			catch(Exception e)
			{
				throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
			}
		}
		
		public FileWriter(Oracle.Determinations.Masquerade.IO.File file, bool append)
		{
			try
			{
				if(append)
				{
					streamWriter = System.IO.File.AppendText(file.GetPath());
				}
				else
				{
					streamWriter = System.IO.File.CreateText(file.GetPath());
				}
			}
			catch(System.NullReferenceException e)
			{
				throw new NullPointerException(e.Message, e);
			}
			catch(System.ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
			catch(Exception e)
			{
				throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
			}
		}

		public override void Write(String s)
		{
            try
            {
            	// StreamWriter buffers its output, so text may not reach the file until Flush or
            	// Close is called.
            	streamWriter.Write(s);
            }
            catch (Exception e)
            {
            	throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
            }
		}
		
		public override void Write(char c)
		{
			try
            {
            	streamWriter.Write(c);
            }
            catch (Exception e)
            {
            	throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
            }
		}

		public override void Close() 
		{
			try
			{
				// Closing writes any buffered text and releases the file handle, so later Write
				// calls on this object fail.
				streamWriter.Close();
			}
			catch(global::System.IO.IOException ioe)
			{
				throw new Oracle.Determinations.Masquerade.IO.IOException(ioe.Message, ioe);
			}
		}
		
		public override void Flush() 
		{
			try
			{
				streamWriter.Flush();
			}
			catch(global::System.IO.IOException ioe)
			{
				throw new Oracle.Determinations.Masquerade.IO.IOException(ioe.Message, ioe);
			}
		}
	}
}
