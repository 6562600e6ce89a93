/*
 * Reads a ZIP archive held entirely in memory. The constructor drains the source stream into a
 * byte array, finds the end-of-central-directory record and collects one ZipEntry per central
 * directory record. GetNextEntry hands out those entries in order, checks each matching local file
 * header and points m_DataStream at that entry's bytes, either through a DeflateStream or as a
 * plain slice. Read serves bytes from whichever entry GetNextEntry last selected, so GetNextEntry
 * must be called before reading.
 */
using System;
using System.Collections;
using System.IO.Compression;
using System.Text;

using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Masquerade.Util.Zip
{
    public class ZipInputStream : InputStream
    {
        private System.IO.Stream m_DataStream;
        private byte[] zipdata;
        private int nextEntryIndex = 0;

        private ArrayList entries = new ArrayList();

        public ZipInputStream(InputStream inputStream)
        {
            this.actualStream = inputStream.Stream;
            System.IO.MemoryStream msData = new System.IO.MemoryStream();
            int BUFFER = 16384;
            byte[] buffer = new byte[BUFFER];
            int size;
            // Copies the whole source in 16 KB chunks until Read returns 0, so the archive is
            // fully in memory before scanning.
            while ((size = this.actualStream.Read(buffer, 0, BUFFER)) > 0)
            {
                msData.Write(buffer, 0, size);
            }
            zipdata = msData.ToArray();
            ScanCentralDirectory(zipdata);
            nextEntryIndex = 0;
        }

        public override void Close()
        {
            try
            {
                CloseEntry();
                this.actualStream.Close();
            }
            catch (System.IO.IOException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
            }
        }

        public void CloseEntry()
        {
        }

        public ZipEntry GetNextEntry()
        {
            if (nextEntryIndex >= entries.Count) return null;
            ZipEntry entry = (ZipEntry)entries[nextEntryIndex++];

            // A local file header has 30 fixed bytes; an offset that leaves no room for them ends
            // iteration with null.
            if (entry.Offset < 0 || (long)entry.Offset + 30 > zipdata.Length)
                return null;

            byte[] header = new byte[30];
            for (int i = 0; i < 30; i++)
                header[i] = zipdata[entry.Offset + i];

            //
            // make sure we have a zip-entry header            
            //
            bool isZipHeader =
                header[0] == 'P' && header[1] == 'K' && header[2] == 3 && header[3] == 4;
            if (!isZipHeader)
                return null;

            // Header fields are little-endian 16-bit values: name length at 26, extra length at 28
            // and compression method at 8.
            int filenameLength = header[26] + header[27] * 256;
            int extraLength = header[28] + header[29] * 256;
            int compMethod = header[8] + header[9] * 256;

            // The local header's own name and extra lengths are used here because they can differ
            // from the central directory's. For example, offset 100 with name 8 and extra 4 puts
            // the data at 142.
            int dataOffset = entry.Offset + 30 + filenameLength + extraLength;

            // Method 8 is deflate, decoded as a raw deflate stream over exactly CompressedSize
            // bytes; method 0 is stored and sliced by the uncompressed size.
            if (compMethod == 8)
            {
                if (entry.CompressedSize < 0 || (long)dataOffset + entry.CompressedSize > zipdata.Length)
                    return null;
                System.IO.MemoryStream ms = new System.IO.MemoryStream(zipdata, dataOffset, entry.CompressedSize);
                System.IO.Compression.DeflateStream ds = new System.IO.Compression.DeflateStream(ms, CompressionMode.Decompress);
                this.m_DataStream = ds;
            }
            else if (compMethod == 0)
            {
                if (entry.GetSize() < 0 || (long)dataOffset + entry.GetSize() > zipdata.Length)
                    return null;
                System.IO.MemoryStream ms = new System.IO.MemoryStream(zipdata, dataOffset, entry.GetSize());
                this.m_DataStream = ms;
            }
            else
            {
                throw new Exception("Unsupported compression used");
            }

            return entry;
        }

        private bool ReadStream(byte[] buffer, int off, int len)
        {
            while (len > 0)
            {
                int rc = this.actualStream.Read(buffer, off, len);
                if (rc <= 0) return false;
                off += rc;
                len -= rc;
            }
            return true;
        }

        private bool ScanCentralDirectory(byte[] data)
        {
            // Scans backward for the PK 5 6 signature, so the record nearest the end is found
            // first. The central directory offset sits 16 bytes into that record, hence the check
            // for 20 available bytes.
            for (int end = data.Length; end >= 4; end--) // find end-of-dir header
            {
                if (data[end - 4] == 'P' && data[end - 3] == 'K' &&
                    data[end - 2] == 5 && data[end - 1] == 6)
                {
                    int i = end - 4;
                    if (i + 20 > data.Length)
                        continue;
                    int dirOffset = BitConverter.ToInt32(data, i + 16);
                    int recordOffset = dirOffset;
                    // Each central directory record has a 46-byte fixed part followed by name,
                    // extra field and comment. For example, name 8, extra 0 and comment 0 move the
                    // walk to the next record 54 bytes on. A malformed record stops the walk but
                    // keeps the entries already added.
                    while (recordOffset < i)
                    {
                        //
                        // make sure we have an central directory header
                        //
                        if (recordOffset < 0 || recordOffset + 46 > data.Length)
                            break;
                        if (data[recordOffset] != 'P' || data[recordOffset + 1] != 'K' || data[recordOffset + 2] != 1 || data[recordOffset + 3] != 2)
                            break;

                        int flags = data[recordOffset + 8] + data[recordOffset + 9] * 256;
                        int compressedSize = BitConverter.ToInt32(data, recordOffset + 20);
                        int size = BitConverter.ToInt32(data, recordOffset + 24);
                        int nameLen = BitConverter.ToInt16(data, recordOffset + 28);
                        int extraLen = BitConverter.ToInt16(data, recordOffset + 30);
                        int offset = BitConverter.ToInt32(data, recordOffset + 42);
                        if (nameLen < 0 || extraLen < 0 || recordOffset + 46 + nameLen > data.Length)
                            break;
                        string name;
                        // General purpose flag bit 11 marks a UTF-8 name; otherwise the name is
                        // decoded with code page 850.
                        if ((flags & (1 << 11)) != 0)
                            name = Encoding.UTF8.GetString(data, recordOffset + 46, nameLen);
                        else
                            name = CodePagesEncodingProvider.Instance.GetEncoding(850 /*MS-DOS Latin-1*/).GetString(data, recordOffset + 46, nameLen);

                        entries.Add(new ZipEntry(name, size, compressedSize, offset));
                        int commentLen = data[recordOffset + 32] + data[recordOffset + 33] * 256;
                        recordOffset += 46 + nameLen + extraLen + commentLen;
                    }
                    // Returns true once a signature is found, even if no record was read.
                    return true;
                }
            }
            return false;
        }

        public override int Read(sbyte[] b, int off, int len)
        {
            try
            {
                byte[] cbuf = new byte[len];
                int size = m_DataStream.Read(cbuf, 0, len);
                // An empty read for a non-empty request reports the end of the entry as -1.
                if (size == 0 && len != 0)
                {
                    return -1;
                }
                Buffer.BlockCopy(cbuf, 0, b, off, len);
                return size;
            }
            catch (System.IO.IOException e)
            {
                throw new Oracle.Determinations.Masquerade.IO.IOException(e.Message, e);
            }
        }
    }
}
