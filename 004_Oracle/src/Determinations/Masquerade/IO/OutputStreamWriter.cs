/*
 * Writes text to an OutputStream as UTF-8 bytes, and the constructor accepts only the exact
 * encoding name "UTF-8".
 */
using System;
using System.Text;

namespace Oracle.Determinations.Masquerade.IO
{

    public class OutputStreamWriter:Writer
    {
        private OutputStream os;

        public OutputStreamWriter(OutputStream os, System.String encoding)
        {
            // The comparison is case-sensitive, so "utf-8" is also rejected with
            // ArgumentException.
            if (encoding != "UTF-8")
            {
                throw new System.ArgumentException("Invalid encoding");
            }
            this.os = os;
        }

        public override void Write(System.String s)
        {
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(s);
            sbyte[] sbuf = new sbyte[buf.Length];
            // BlockCopy keeps each byte's bit pattern, so a byte such as 0xC3 reaches the stream
            // as sbyte -61.
            Buffer.BlockCopy(buf, 0, sbuf, 0, buf.Length);
            os.Write(sbuf);
        }

        public override void Write(System.Char c)
        {
            Write(new String(c, 1));
        }

        public override void Flush()
        {
            os.Flush();
        }

        public override void Close()
        {
            os.Close();
        }
    }
}
