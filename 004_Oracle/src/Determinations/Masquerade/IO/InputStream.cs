using System;
using System.IO;

namespace Oracle.Determinations.Masquerade.IO {
	/// <summary>
	/// This abstract class is the superclass of all classes representing
	/// an input stream of bytes.
	/// </summary>
	public abstract class InputStream : System.IDisposable, Closeable {
		private const int SKIP_BUFFER_SIZE = 2048;
		/** The actual .net stream being manipulated underneath. */
		protected Stream actualStream;
		/// <summary>
		/// Shared by every instance. Skip only writes into it and never reads the bytes back, so
		/// its contents never matter.
		/// </summary>
		private static volatile byte[] skipBuffer = null;		//Allocated on first use.

		protected InputStream() {
		}
		/// <summary>
		/// Reads a sequence of bytes from this stream into the given buffer
		/// </summary>
		public virtual int Read(sbyte[] buff) {
			return Read(buff, 0, buff.Length);
		}

		/// <summary>
		/// Reads up to len bytes into the buffer, returning -1 at the end of the stream.
		/// </summary>
		public virtual int Read(sbyte[] buff, int offset, int len) {
			try {
				// sbyte[] and byte[] have the same element size. Casting through object lets the
				// runtime treat the array as byte[] without a copy, so the stream fills the
				// caller's buffer directly.
				byte[] bytes = (byte[])(object)buff;
				int count = actualStream.Read(bytes, offset, len);
				// A zero-byte result for a non-zero request means end of stream and is reported as
				// -1. A request for zero bytes returns 0.
				if (count == 0 && len != 0) {
					return -1;
				}
				return count;
			} catch (System.IO.IOException ioe) {
				throw new IOException(ioe.Message, ioe);
			}
		}

		/// <summary>
		/// Closes this stream.
		/// </summary>
		public virtual void Close() {
			try {
				actualStream.Close();
			} catch (System.IO.IOException ioe) {
				throw new IOException(ioe.Message, ioe);
			}
		}
		/// <summary>
		/// Reads the next byte of data from the input stream.  The value byte is
		/// returned as an <code>int</code> in the range <code>0</code> to
		/// <code>255</code>.  If no byte is available because the end of the stream
		/// has been reached, the value <code>-1</code> is returned.
		/// </summary>
		public virtual int Read() {
			try {
				// ReadByte already returns -1 at end of stream, so no translation is needed.
				return actualStream.ReadByte();
			} catch (System.IO.IOException ioe) {
				throw new IOException(ioe.Message, ioe);
			}
		}

        /// <summary>
        /// Skips over and discards the given number of bytes from this input
        /// stream.  The <code>skip</code> method may, for a variety of reasons, end
        /// up skipping over some smaller number of bytes, possibly <code>0</code>.
        /// The actual number of bytes skipped is returned.
        /// 
        /// @param bytes the number of bytes to skip.
        /// @return      the actual number of bytes skipped.
        /// @exception   IOException  if reading the underlying stream throws an IOException.
        /// </summary>
        public long Skip(long bytes) {
            long remaining = bytes;
			if (skipBuffer == null) 
				skipBuffer = new byte[SKIP_BUFFER_SIZE];
            byte[] nbuf = skipBuffer;

            // A zero or negative count skips nothing and returns 0.
            if (bytes <= 0) {
                return 0;
            }

            try {
                while (remaining > 0) {
                    // Each pass reads at most 2048 bytes. Skipping 5000 bytes takes passes of
                    // 2048, 2048 and 904, and the loop stops early at end of stream.
                    int nr = actualStream.Read(nbuf, 0, (int) Math.Min(SKIP_BUFFER_SIZE, remaining));
                    if (nr <= 0)
                        break;
                    remaining -= nr;
                }
            } catch (System.IO.IOException ioe) {
                throw new System.IO.IOException(ioe.Message, ioe);
            }

            // This is the number of bytes actually consumed. It is less than requested if the
            // stream ended first.
            return (bytes - remaining);
        }
        #region IDisposable Members
        public void Dispose() {
            Close();
        }
        #endregion

        /// <summary>
        /// Reads all of the data remaining in the stream and returns a byte array containing the data.
        /// </summary>
        public byte[] ReadAll() {
            MemoryStream ms = new MemoryStream();
            byte[] read = new byte[16384];
            int len;
            // Reads in 16384-byte chunks until the stream returns nothing. The stream is left
            // open.
            while ((len = actualStream.Read(read, 0, 16384)) > 0) {
                ms.Write(read, 0, len);
            }
            return ms.ToArray();
        }

        public Stream Stream {
            get {
                return actualStream;
            }
        }
    }
}
