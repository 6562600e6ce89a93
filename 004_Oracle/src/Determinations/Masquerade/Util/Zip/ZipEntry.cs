namespace Oracle.Determinations.Masquerade.Util.Zip {

/// <summary>
/// Name and size of an entry; the offset and compressed size are filled only for entries built
/// internally.
/// </summary>
public class ZipEntry {
   private string m_Name;
   private int m_Size;
   private int m_Offset;
   private int m_CompressedSize;

   public ZipEntry (string name) {
       m_Name = name;
       m_Size = 0;
   }

   /// <summary>
   /// localOffset is the position of the entry's local header in the archive.
   /// </summary>
   internal ZipEntry (string name, int size, int compressedSize, int localOffset) {
       m_Name = name;
       m_Size = size;
       m_CompressedSize = compressedSize;
       m_Offset = localOffset;
   }

   /// <summary>
   /// Gets the name of the entry.
   /// </summary>
   /// <returns>the name of the file in a zip entry</returns>
   public string GetName () {
       return m_Name;
   }

   /// <summary>
   /// Gets the size of the entry in bytes.
   /// </summary>
   /// <returns>the size of the file in bytes</returns>
   public int GetSize () {
       return m_Size;
   }

   internal int Offset {
       get { return m_Offset; }
   }

   internal int CompressedSize {
       get { return m_CompressedSize; }
   }
}

}
