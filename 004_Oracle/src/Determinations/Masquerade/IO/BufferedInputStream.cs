/*
 * Wraps another InputStream's underlying .NET Stream in a System.IO.BufferedStream and stores it
 * as actualStream. It translates .NET exceptions into this library's Java-style ones: a null
 * argument becomes NullPointerException, and an I/O failure on close becomes the Masquerade
 * IOException.
 */
using System.IO;
using Oracle.Determinations.Masquerade.Lang;


namespace Oracle.Determinations.Masquerade.IO
{
    public class BufferedInputStream : InputStream
    {
        /// <summary>
        /// A null stream fails on stream.Stream with NullReferenceException, and a null inner
        /// Stream makes BufferedStream throw ArgumentNullException; both surface as
        /// NullPointerException.
        /// </summary>
        public BufferedInputStream(InputStream stream)
        {
            try
            {
                actualStream = new BufferedStream(stream.Stream);
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (System.ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            
        }

        public BufferedInputStream(InputStream stream, int size)
        {
            try
            {
                actualStream = new BufferedStream(stream.Stream, size);
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (System.ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            
        }

        public override void Close()
        {
            try 
            {
                actualStream.Close();
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message, e);
            }
        }
    }
}
