/*
 * Collects each zip entry's bytes in memory and hands the whole entry to ZipWriter when the next
 * entry starts or when Close is called; Close then completes the archive. PutNextEntry must come
 * before the first Write, because Write goes into the current entry's buffer.
 */
namespace Oracle.Determinations.Masquerade.Util.Zip {
using System;
using System.IO;
using Oracle.Determinations.Masquerade.IO;

public class ZipOutputStream {
   private ZipWriter writer;
   private MemoryStream currentFile;
   private String currentFileName;

   public ZipOutputStream(OutputStream stream) {
       this.writer = new ZipWriter(stream.Stream);
   }

   public void Write(sbyte[] data, int offset, int length) {
       byte[] bytes = new byte[length];
       Buffer.BlockCopy(data, offset, bytes, 0, length);
       currentFile.Write(bytes, 0, length);
   }

   public void PutNextEntry(ZipEntry entry) {
       FlushCurrentFile();
       currentFile = new MemoryStream();
       currentFileName = entry.GetName();
   }

   /// <summary>
   /// Writes the pending entry and completes the zip data.
   /// </summary>
   public void Close() {
       FlushCurrentFile();
       writer.Complete();
   }

   private void FlushCurrentFile() {
       if (currentFile != null) {
           byte[] bytes = currentFile.ToArray();
           // Clearing the buffer before adding means a later flush with no new entry adds nothing.
           currentFile = null;
           writer.AddFile(currentFileName, bytes);
       }
   }
}

}
