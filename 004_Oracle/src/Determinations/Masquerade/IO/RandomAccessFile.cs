namespace Oracle.Determinations.Masquerade.IO {
using System;
using System.IO;

/// <summary>
/// Read-only subset of a Java random access file over a FileStream.
/// </summary>
public class RandomAccessFile : IDisposable {

   private readonly FileStream reader;

   public RandomAccessFile(File file, string mode) {
       // Only mode "r" is supported; any other mode throws.
       if (!mode.Equals("r")) {
           throw new Exception("Unimplemented");
       }
       try {
           reader = System.IO.File.OpenRead(file.GetPath());
       } catch(System.IO.IOException e) {
           throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
       }
   }

   public RandomAccessFile(string name, string mode) {
       if (!mode.Equals("r")) {
           throw new Exception("Unimplemented");
       }
       try {
           reader = System.IO.File.OpenRead(name);
       } catch(System.IO.IOException e) {
           throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
       }

   }

    /**
      * Get next file pointer index after the last read or write operation
      * performed on this file. Positions are from the start of the file and
      * start at zero
      *
      * @return the file pointer index
      * @throws IOException if an error occurs
      */
   public long GetFilePointer() {
       try {
           return reader.Position;
       } catch(System.IO.IOException e) {
           throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
       }
   }

   /**
    * Set the file pointer index to the index specified, of course they must
    * be within the boundaries of the file.
    *
    * @param offset the place in the file to set the current file pointer index
    * @return the file pointer index that was set
    * @throws IOException if the specified offset is not within the file, or if
    * an error occurs
    */
   public long Seek(long offset) {
       try {
           // Offsets are absolute from the start; seeking past the end is allowed by FileStream
           // and a later read returns 0.
           return reader.Seek(offset, SeekOrigin.Begin);
       } catch(System.IO.IOException e) {
           throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
       }
   }

   /// <summary>
   /// Returns the count actually read, which may be less than data.Length, and 0 at the end of the
   /// file.
   /// </summary>
   public int Read(sbyte[] data) {
       byte[] bData = new byte[data.Length];
       int length = reader.Read(bData, 0, bData.Length);
       for(int i=0;i<length;i++) {
           data[i] = (sbyte)bData[i];
       }
       return length;
   }

   /// <summary>
   /// Fills the whole array or throws EOFException; if it throws, data keeps its old contents.
   /// </summary>
   public void ReadFully(sbyte[] data) {
       byte[] bData = new byte[data.Length];
       int currentReadCount = 0;
       int fullLength = data.Length;
       while(currentReadCount < fullLength) {
           int lastReadCount;
           try {
               lastReadCount = reader.Read(bData, currentReadCount, fullLength - currentReadCount);
           } catch (System.IO.IOException e) {
               throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
           }
           // A zero-byte read means the end of the file came before the array was full.
           if (lastReadCount <= 0) {
               throw new EOFException();
           }
           currentReadCount += lastReadCount;
       }

       for(int i=0;i<fullLength;i++) {
           data[i] = (sbyte)bData[i];
       }
   }

   public void Close() {
       try {
           reader.Close();
       } catch (System.IO.IOException e) {
           throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
       }
   }

   public void Dispose() {
       try {
           reader.Dispose();
       } catch (System.IO.IOException e) {
           throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
       }
   }
}

}
