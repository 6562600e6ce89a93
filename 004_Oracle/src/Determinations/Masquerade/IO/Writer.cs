/*
 * Abstract text output with write, flush and close operations; Dispose calls Close, so a using
 * block closes the writer.
 */
namespace Oracle.Determinations.Masquerade.IO
{

    public abstract class Writer : System.IDisposable, Closeable, Flushable
    {
        public abstract void Write(System.String s);

        public abstract void Write(System.Char c);

        public abstract void Flush();

        public abstract void Close();

        public void Dispose()
        {
            Close();
        }
    }
}
