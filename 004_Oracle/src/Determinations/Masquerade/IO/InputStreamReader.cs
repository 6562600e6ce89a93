/*
 * Adapts an InputStream to the Reader API through a System.IO.StreamReader over its underlying
 * Stream, and sends array reads through ReadChunk.
 */
namespace Oracle.Determinations.Masquerade.IO {
using System;

public class InputStreamReader : Reader {

   public InputStreamReader(InputStream stream, String encoding) {
       reader = new System.IO.StreamReader(stream.Stream);
   }

   public InputStreamReader(InputStream stream) {
       reader = new System.IO.StreamReader(stream.Stream);
   }

   public override int Read() {
       // Returns -1 once the stream is exhausted.
       return reader.Read();
   }

   public override int Read(char[] cbuf, int offset, int length) {
       return ReadChunk(cbuf, offset, length);
   }
}

}
