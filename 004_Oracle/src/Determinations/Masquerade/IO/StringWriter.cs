using System;
using System.Text;

namespace Oracle.Determinations.Masquerade.IO
{
    /// <summary>
    /// A character stream that collects its output in a string buffer; ToString returns it.
    /// </summary>
    public class StringWriter : Writer
    {
        private readonly StringBuilder buffer = new StringBuilder();

        public override void Write(String s)
        {
            buffer.Append(s);
        }

        public override void Write(char c)
        {
            buffer.Append(c);
        }

        public override void Flush()
        {
        }

        public override void Close()
        {
        }

        public override String ToString()
        {
            return buffer.ToString();
        }
    }
}
