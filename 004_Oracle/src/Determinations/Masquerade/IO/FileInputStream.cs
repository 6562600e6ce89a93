/*
 * Opens an existing file read-only as the stream the InputStream base reads from, translating .NET
 * exceptions: a null name or file becomes NullPointerException, and every other open failure
 * becomes FileNotFoundException.
 */
using System;
using System.IO;

namespace Oracle.Determinations.Masquerade.IO {
	public class FileInputStream : InputStream {
		public FileInputStream(String filename) {
			try {
				this.actualStream = new FileStream(filename, FileMode.Open, System.IO.FileAccess.Read);
			} catch(ArgumentNullException ane) {
				throw new Lang.NullPointerException(ane.Message, ane);
			} catch (Exception ex) {
				throw new FileNotFoundException(ex.Message, ex);
			}
		}

		/// <summary>
		/// A null file fails at GetPath with NullReferenceException, so it is reported the same way
		/// as a null name.
		/// </summary>
		public FileInputStream(File file) {
			try {
				this.actualStream = new FileStream(file.GetPath(), FileMode.Open, System.IO.FileAccess.Read);
			} catch(NullReferenceException ane) {
				throw new Lang.NullPointerException(ane.Message, ane);
			} catch(ArgumentNullException ane) {
				throw new Lang.NullPointerException(ane.Message, ane);
			} catch (Exception ex) {
				throw new FileNotFoundException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Closes this stream.
		/// </summary>
		/// <exception cref="IOException">if an error occurs while closing the file.</exception>
		public override void Close() {
			// Only I/O failures from closing are rewrapped; other exceptions pass through
			// unchanged.
			try {
				this.actualStream.Close();
			} catch (System.IO.IOException ioe) {
				throw new IOException(ioe.Message, ioe);
			}
		}
	}
}
