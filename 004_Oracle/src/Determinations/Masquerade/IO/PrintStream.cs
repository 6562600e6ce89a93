/*
 * Writes text to a TextWriter, either a file created from a path or a writer handed in by code in
 * the same assembly, through Java-style Print and Println calls plus the byte Write methods of
 * OutputStream. Null strings print as the word null, objects are rendered by JavaString.ValueOf,
 * and failures are rewrapped as this namespace's IOException. Write(int) emits one char, while the
 * array overload decodes the given slice as UTF-8 before writing it.
 */
using System;
using System.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.IO
{
    public class PrintStream : OutputStream
    {
        private readonly System.IO.TextWriter textWriter;

        public PrintStream(System.String path)
        {
            // File.CreateText creates the file or overwrites an existing one, and writes UTF-8.
            textWriter = System.IO.File.CreateText(path);
        }

        internal PrintStream(System.IO.TextWriter textWriter)
        {
            this.textWriter = textWriter;
        }

        internal System.IO.TextWriter TextWriter
        {
            get { return textWriter; }
        }

        public virtual void Print(System.String s)
        {
            try
            {
                // A null string writes the literal text null rather than nothing.
                if (s == null)
                {
                    textWriter.Write("null");
                }
                else
                {
                    textWriter.Write(s);
                }
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        } //print()

        public virtual void Print(System.Object o)
        {
            try
            {
                textWriter.Write(JavaString.ValueOf(o));
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        } //print()

        public virtual void Println(System.String s)
        {
            try
            {
                if (s == null)
                {
                    textWriter.WriteLine("null");
                }
                else
                    textWriter.WriteLine(s);
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        } //println()

        public virtual void Println(System.Object o)
        {
            try
            {
                textWriter.WriteLine(JavaString.ValueOf(o));
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        } //println()

        public virtual void Println() 
        {
            try
            {
                textWriter.WriteLine();
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        }

        public override void Flush()
        {
            try
            {
                textWriter.Flush();
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        }


        public override void Close()
        {
            try
            {
                textWriter.Close();
            }
            catch (System.IO.IOException ioex)
            {
                throw new IOException(ioex.Message, ioex);
            }
        }

        public override void Write(int dataByte)
        {
            try
            {
                // The int becomes a single UTF-16 char, so 65 writes A and 233 writes é; it is not
                // treated as a raw byte.
                textWriter.Write((char)dataByte);
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        }

        public override void Write(sbyte[] buff, int offset, int len)
        {
            try
            {
                var bytes = new byte[len];
                for (int i = 0; i < len; i++)
                {
                    // Copies len bytes starting at offset, casting each sbyte to byte so -61
                    // becomes 0xC3.
                    bytes[i] = (byte)(buff[i + offset]);
                }
                // Each call decodes only its own slice, so bytes C3 A9 give the single character
                // é.
                var chars = System.Text.Encoding.UTF8.GetChars(bytes);

                textWriter.Write(chars);
            }
            catch(System.Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }
    }
}
