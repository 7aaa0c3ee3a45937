/*
 * Writes every file and subfolder under a source folder into one ZIP64 archive on a single
 * FileStream. The first loop writes one entry per path in enumeration order: a local header with
 * CRC, sizes and name, then the raw bytes. It also records where each header began; an entry that
 * fails is cut off the stream with its offset. The second loop walks the paths the first one wrote
 * to write matching central directory records, pairing each with its saved offset by position. The ZIP64 end record, its locator and the classic end record
 * then point back at the central directory's start and length.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;


namespace WelneLix
{
    public partial class MainWindow
    : System.Windows.Forms.Form
    {
        
    private void CreateZipArchive(string sourceFolder, string zipFilePath)
    {
        // Any exception outside the per-entry handlers, such as a missing source folder or an
        // output path that cannot be created, ends the method silently.
        try
        {
            // Holds the stream position of every local header in write order; the second loop
            // reads it back by index, and its Count becomes the entry total in the end records.
            List<long> l = new List<long>();
            List<string> done = new List<string>();
            // AllDirectories returns both files and folders at every depth; an empty folder gives
            // an empty array, and the archive then holds only end records whose directory offset
            // and size are both 0.
            string[] ent = System.IO.Directory.GetFileSystemEntries(sourceFolder, "*", System.IO.SearchOption.AllDirectories);
            FileStream fs = File.Create(zipFilePath);
            // The first ten bytes of every local header are the signature, version needed, general
            // flags and compression method, and all entries share them.
            byte[] sig = new byte[] { 80, 75, 3, 4, 45, 0, 0, 8, 0, 0 };
            foreach(string en in ent)
            {
                long off = fs.Position;
                try
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(en);
                    string fname = string.Empty;
                    string entt = en;
                    // sourceFolder must not end in a separator, or the first character of every
                    // name is lost; e.g. with C:\data the path C:\data\sub\a.txt becomes sub\a.txt
                    // here and sub/a.txt below.
                    fname = entt.Remove(0, sourceFolder.Length+1);
                    fname = fname.Replace(@"\",@"/");
                    // A trailing slash is how a ZIP reader tells a folder entry from an empty
                    // file.
                    if((fi.Attributes & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory) fname = fname + "/";
                    //add local file header
                    // The offset is taken before any header byte is written, so it points at the
                    // signature, which is what the central record must store.
                    l.Add(off);
                    fs.Write (sig, 0, 10);
                    // fixed MS-DOS date and time
                    try
                    {
                        byte[] datebytes = new byte[] { 35, 62, 167, 76 };
                        fs.Write(datebytes, 0, 4);
                    }
                    catch(Exception e2)
                    {
                        DialogResult res = MessageBox.Show(e2.Message);
                    }
                    int size = 0;
                    // write crc
                    try
                    {
                        if ((fi.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
                        {
                            string enn = en;
                            byte[] b = System.IO.File.ReadAllBytes(enn);
                            UInt32 m_Crc32 = Resources.CRC32.Compute(b);
                            byte[] sigbyt = new byte[4];
                            sigbyt[3] = (byte)((m_Crc32 >> 24) & 0xff);
                            sigbyt[2] = (byte)((m_Crc32 >> 16) & 0xff);
                            sigbyt[1] = (byte)((m_Crc32 >> 8) & 0xff);
                            sigbyt[0] = (byte)(m_Crc32 & 0xff);
                            fs.Write(sigbyt, 0, 4);
                            size = b.Length;
                        }
                        else
                        {
                            byte[] bt = new byte[4];
                            fs.Write(bt, 0, 4);
                        }
                    }
                    catch { throw; }
                    // Setting both 32-bit size fields to all ones tells readers to take the real
                    // sizes from the ZIP64 extra field after the name.
                    byte[] sd = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                    fs.Write(sd, 0, 8);
                    // Describe the size of the entry, file name and extra
                    string entryName = fname;
                    short filenameLength = (short)System.Text.Encoding.UTF8.GetBytes(entryName).Length;
                    byte blockHeader;

                    // The name length is the UTF-8 byte count, not the character count, and is
                    // written as two little-endian bytes; e.g. 300 is written as 0x2C then 0x01.
                    blockHeader = (byte)filenameLength;
                    fs.WriteByte(blockHeader);
                    blockHeader = (byte)(filenameLength >> 8);
                    fs.WriteByte(blockHeader);
                    // The extra field length is 20: the 4-byte ZIP64 header plus the 8-byte
                    // uncompressed and compressed sizes.
                    byte[] pon = new byte[] { 0x14, 0x00 };
                    fs.Write(pon, 0, 2);
                    byte[] bytarr = System.Text.Encoding.UTF8.GetBytes (entryName);
                    fs.Write(bytarr, 0, bytarr.Length);

                    // The ZIP64 extra field header has ID 1 and a data length of 16, which covers
                    // the two 8-byte sizes written next.
                    byte[] zipunc = new byte[] { 0x01, 0x00, 0x10, 0x00 };
                    
                    fs.Write (zipunc,0,4);
                    byte[] sizeBytes = new byte[4];
                    // Each 8-byte size is the int in little-endian order followed by four zero
                    // bytes. Stored data keeps both sizes equal, so 70000 gives 70 11 01 00 00 00
                    // 00 00 twice.
                    sizeBytes[3] = (byte)((size >> 24) & 0xff);
                    sizeBytes[2] = (byte)((size >> 16) & 0xff);
                    sizeBytes[1] = (byte)((size >> 8) & 0xff);
                    sizeBytes[0] = (byte)(size & 0xff);
                    fs.Write(sizeBytes, 0, 4);
                    byte[] im4 = new byte[] { 0, 0, 0, 0 };
                    fs.Write(im4, 0, 4);
                    fs.Write(sizeBytes, 0, 4);
                    fs.Write(im4, 0, 4);
                    // The raw bytes follow straight after the extra field, so the next entry's
                    // header starts at the position the loop records next.
                    if((fi.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
                    {
                        string enn = en;
                        byte[] bt = System.IO.File.ReadAllBytes(enn);
                        fs.Write(bt, 0, bt.Length);
                    }
                    done.Add(en);
                }
                catch
                {
                    // A failed entry leaves neither bytes nor an offset behind.
                    fs.SetLength(off);
                    l.Remove(off);
                }
            }
            // This is the start of the central directory, which the ZIP64 end record stores later.
            long off1 = fs.Position;
            // The central record begins with the signature, version made by, version needed, flags
            // and method; the flags and method match the local header.
            byte[] sct = new byte[] { 80, 75, 1, 2, 45, 0, 0x0A, 0, 0, 8, 0, 0 };
            int j = 0;
            // This loop visits the entries the first one wrote, in its order, so that index j
            // lines up with the offsets saved in l.
            foreach (string en in done)
            {
                long pos = fs.Position;
                try
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(en);
                    string fname = string.Empty;
                    string entt = en;
                    fname = entt.Remove(0, sourceFolder.Length + 1);
                    fname = fname.Replace(@"\", @"/");
                    if ((fi.Attributes & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory) fname = fname + "/";
                    // Every field up to the name mirrors the local header, so readers find the
                    // same date, CRC and sizes in both places.
                    fs.Write(sct, 0, 12);
                    // fixed MS-DOS date and time
                    try
                    {
                        byte[] datebytes = new byte[] { 35, 62, 167, 76 };
                        fs.Write(datebytes, 0, 4);
                    }
                    catch (Exception e2)
                    {
                        DialogResult res = MessageBox.Show(e2.Message);
                    }
                    int size = 0;
                    // write crc
                    try
                    {
                        if ((fi.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
                        {
                            string enn = en;
                            byte[] b = System.IO.File.ReadAllBytes(enn);
                            UInt32 m_Crc32 = Resources.CRC32.Compute(b);
                            byte[] sigbyt = new byte[4];
                            sigbyt[3] = (byte)((m_Crc32 >> 24) & 0xff);
                            sigbyt[2] = (byte)((m_Crc32 >> 16) & 0xff);
                            sigbyt[1] = (byte)((m_Crc32 >> 8) & 0xff);
                            sigbyt[0] = (byte)(m_Crc32 & 0xff);
                            fs.Write(sigbyt, 0, 4);
                            size = b.Length;
                        }
                        else
                        {
                            byte[] bt = new byte[4];
                            fs.Write(bt, 0, 4);
                        }
                    }
                    catch { throw; }
                    byte[] sd = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                    fs.Write(sd, 0, 8);
                    // Describe the size of the entry, file name and extra
                    string entryName = fname;
                    short filenameLength = (short)System.Text.Encoding.UTF8.GetBytes(entryName).Length;
                    byte blockHeader;

                    blockHeader = (byte)filenameLength;
                    fs.WriteByte(blockHeader);
                    blockHeader = (byte)(filenameLength >> 8);
                    fs.WriteByte(blockHeader);
                    // The extra length is 28: the 4-byte ZIP64 header, two 8-byte sizes and the
                    // 8-byte local header offset.
                    byte[] pon = new byte[] { 0x1C, 0x00 };
                    fs.Write(pon, 0, 2);
                    // These eight zero bytes cover the comment length, disk start, internal
                    // attributes and the low half of the external attributes.
                    byte[] commentDiskAndAttributes = new byte[8];
                    fs.Write(commentDiskAndAttributes, 0, 8);
                    // The last four bytes set the 32-bit local header offset to all ones, which
                    // sends readers to the ZIP64 offset in the extra field.
                    byte[] poy = new byte[] { 0xED, 0x41, 0xFF, 0xFF, 0xFF, 0xFF };
                    fs.Write(poy, 0, 6);
                    byte[] bytarr = System.Text.Encoding.UTF8.GetBytes(entryName);
                    fs.Write(bytarr, 0, bytarr.Length);

                    byte[] zipunc = new byte[] { 0x01, 0x00, 0x18, 0x00 };

                    fs.Write(zipunc, 0, 4);
                    byte[] sizeBytes = new byte[4];
                    sizeBytes[3] = (byte)((size >> 24) & 0xff);
                    sizeBytes[2] = (byte)((size >> 16) & 0xff);
                    sizeBytes[1] = (byte)((size >> 8) & 0xff);
                    sizeBytes[0] = (byte)(size & 0xff);
                    fs.Write(sizeBytes, 0, 4);
                    byte[] im4 = new byte[] { 0, 0, 0, 0 };
                    fs.Write(im4, 0, 4);
                    fs.Write(sizeBytes, 0, 4);
                    fs.Write(im4, 0, 4);
                    byte[] im8 = new byte[8];
                    // This is the saved local header offset for the entry, split into 8
                    // little-endian bytes.
                    im8[7] = (byte)((l[j] >> 56) & 0xffL);
                    im8[6] = (byte)((l[j] >> 48) & 0xffL);
                    im8[5] = (byte)((l[j] >> 40) & 0xffL);
                    im8[4] = (byte)((l[j] >> 32) & 0xffL);
                    im8[3] = (byte)((l[j] >> 24) & 0xffL);
                    im8[2] = (byte)((l[j] >> 16) & 0xffL);
                    im8[1] = (byte)((l[j] >> 8) & 0xffL);
                    im8[0] = (byte)(l[j] & 0xffL);
                    fs.Write(im8,0, 8);
                    j++;

                }
                catch
                {
                    // A record that fails is cut off, and its entry leaves the count.
                    fs.SetLength(pos);
                    l.RemoveAt(j);
                }
            }
            // off2 marks the end of the central directory and the start of the ZIP64 end record.
            // off2 minus off1 is the directory size, and off2 itself goes into the locator.
            long off2 = fs.Position;
            // The record size 44 counts the bytes after the size field: 2+2+4+4+8+8+8+8.
            byte[] sor = new byte[] { 80, 75, 6, 6, 44, 0, 0, 0, 0, 0, 0, 0, 45, 0, 0x0A, 0 };
            try
            {
                fs.Write(sor, 0, sor.Length);
            }
            catch { }
            // These eight zeros are this disk's number and the number of the disk holding the
            // central directory, both 0 in a single-file archive.
            byte[] luk = new byte[8];
            fs.Write(luk, 0, 8);
            byte[] luk2 = new byte[4];
            // The entry count is written twice, once for this disk and once in total; each is 8
            // bytes, the 4-byte count followed by four zeros from luk.
            luk2[3] = (byte)((l.Count >> 24) & 0xff);
            luk2[2] = (byte)((l.Count >> 16) & 0xff);
            luk2[1] = (byte)((l.Count >> 8) & 0xff);
            luk2[0] = (byte)(l.Count & 0xff);
            fs.Write(luk2, 0, 4);
            fs.Write(luk, 0, 4);
            fs.Write(luk2, 0, 4);
            fs.Write(luk, 0, 4);
            byte[] luk8 = new byte[8];
            // This is the central directory size; e.g. off1 1000 and off2 1560 give 560.
            luk8[7] = (byte)(((off2 - off1) >> 56) & 0xffL);
            luk8[6] = (byte)(((off2 - off1) >> 48) & 0xffL);
            luk8[5] = (byte)(((off2 - off1) >> 40) & 0xffL);
            luk8[4] = (byte)(((off2 - off1) >> 32) & 0xffL);
            luk8[3] = (byte)(((off2 - off1) >> 24) & 0xffL);
            luk8[2] = (byte)(((off2 - off1) >> 16) & 0xffL);
            luk8[1] = (byte)(((off2 - off1) >> 8) & 0xffL);
            luk8[0] = (byte)((off2 - off1) & 0xffL);
            fs.Write(luk8, 0, 8);
            byte[] offsetBytes = new byte[8];
            offsetBytes[7] = (byte)((off1 >> 56) & 0xffL);
            offsetBytes[6] = (byte)((off1 >> 48) & 0xffL);
            offsetBytes[5] = (byte)((off1 >> 40) & 0xffL);
            offsetBytes[4] = (byte)((off1 >> 32) & 0xffL);
            offsetBytes[3] = (byte)((off1 >> 24) & 0xffL);
            offsetBytes[2] = (byte)((off1 >> 16) & 0xffL);
            offsetBytes[1] = (byte)((off1 >> 8) & 0xffL);
            offsetBytes[0] = (byte)(off1 & 0xffL);
            fs.Write(offsetBytes, 0, 8);
            // The ZIP64 locator holds its signature, the disk of the ZIP64 end record (0), that
            // record's offset off2 and the total disk count.
            byte[] zip64LocatorSignature = new byte[] { 80, 75, 6, 7 };
            try
            {
                fs.Write(zip64LocatorSignature, 0, zip64LocatorSignature.Length);
            }
            catch { }
            fs.Write(luk, 0, 4);
            // offsetBytes can be overwritten with off2 here because its earlier contents were already
            // written.
            offsetBytes[7] = (byte)((off2 >> 56) & 0xffL);
            offsetBytes[6] = (byte)((off2 >> 48) & 0xffL);
            offsetBytes[5] = (byte)((off2 >> 40) & 0xffL);
            offsetBytes[4] = (byte)((off2 >> 32) & 0xffL);
            offsetBytes[3] = (byte)((off2 >> 24) & 0xffL);
            offsetBytes[2] = (byte)((off2 >> 16) & 0xffL);
            offsetBytes[1] = (byte)((off2 >> 8) & 0xffL);
            offsetBytes[0] = (byte)(off2 & 0xffL);
            fs.Write(offsetBytes, 0, 8);
            // The total disk count of 1 is written as a 4-byte little-endian value: one byte of 1,
            // then three zeros.
            fs.WriteByte((byte)0x01);
            fs.Write(luk, 0, 3);
            byte[] endRecordSignature = new byte[] { 80, 75, 5, 6 };
            try
            {
                fs.Write(endRecordSignature, 0, endRecordSignature.Length);
            }
            catch { }
            // Sixteen bytes of all ones fill the disk numbers, entry counts, directory size and
            // offset, which tells readers to use the ZIP64 values. The final two zeros give an
            // empty comment.
            byte[] thw = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x00,0x00 };
            try
            {
                fs.Write(thw, 0, thw.Length);
            }
            catch { }
            // Closing flushes the buffered bytes; it runs only when nothing above reached the
            // outer catch.
            fs.Close();
        }
        catch
        {}
    }
    }
}
