using System;
using System.IO;


namespace Oracle.Determinations.Masquerade.IO
{
    public class ByteArrayInputStream : InputStream
    {
        /// <param name="buf">The input stream buffer.</param>
        /// <remarks>
        /// Creates a ByteArrayInputStream so that it uses buf as its buffer array.
        /// </remarks>
        public ByteArrayInputStream(sbyte[] buf)
        {
            // Possibly not the best way to preserve signedness when going between
            // sbyte <=> byte
            byte[] b = new byte[buf.Length];
            // Copies the raw bits, so -1 reads back as 255. Later changes to buf do not reach the
            // stream.
            Buffer.BlockCopy(buf, 0, b, 0, buf.Length);
            this.actualStream = new MemoryStream(b);
        }

        /// <param name="buf">The input stream buffer.</param>
        /// <param name="offset">The offset into the buffer at which to start reading.</param>
        /// <param name="length">The maximum number of bytes to read from the buffer.</param>
        /// <remarks>
        /// Creates a ByteArrayInputStream so that it uses 
        /// buf as its buffer array. The initial value of pos is offset 
        /// and the initial value of count is offset+length
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", 
            MessageId = "offset", Justification="If this happens it just means that an IndexOutOfRangeException will be thrown on the call to BlockCopy - deliberate.")]
        public ByteArrayInputStream(sbyte[] buf, int offset, int length)
        {
            byte[] b = new byte[length];
            // Only the slice is copied, and reading starts at its first byte. If offset plus
            // length runs past buf, BlockCopy throws.
            Buffer.BlockCopy(buf, offset, b, 0, length);
            this.actualStream = new MemoryStream(b);
        }
        public ByteArrayInputStream(byte[] buf)
        {
            // MemoryStream uses buf itself, not a copy. Later changes to buf are seen by the
            // stream.
            this.actualStream = new MemoryStream(buf);
        }
    }
}
