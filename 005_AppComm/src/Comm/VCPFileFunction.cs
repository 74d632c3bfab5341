/*
 * Packs files into one archive file and reads them back. Each record is the name in
 * Encoding.Default bytes, a zero byte, a length written by ByteUtils.ObjectToBytes, then the
 * payload compressed by ByteUtils.CompressData; records follow one another with no header or
 * count. The writers build this layout, and the readers walk it record by record: they collect
 * name bytes up to the zero, read four length bytes, then read or seek past the payload.
 * ReplaceFile rewrites an archive through a .bak copy to change, add or drop one record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using ClientUtil.Comm;

namespace AppComm.Comm
{
    public class VCPFileFunction
    {
        /// <summary>
        /// Packs only the top-level files of srcPath, in the order Directory.GetFiles returns them,
        /// with no Global record. Returns false only when the directory does not exist.
        /// </summary>
        public static bool EncrypDir(String srcPath, String destFile)
        {
            if (!Directory.Exists(srcPath)) return false;
            var srcFiles = Directory.GetFiles(srcPath);
            return EncrypDir(srcFiles.ToList(), destFile, null);
        }

        /// <summary>
        /// Overwrites destFile with one record per source file, optionally preceded by a record
        /// named Global holding globalCfg. Records are keyed by file name alone, so two paths with
        /// the same file name give duplicate records, and the readers only find the first.
        /// Exceptions propagate, and the output stream is closed either way.
        /// </summary>
        public static bool EncrypDir(List<String> srcFiles, String destFile, byte[] globalCfg)
        {
            if (File.Exists(destFile)) File.Delete(destFile);
            FileStream fs = null;
            try
            {
                fs = new FileStream(destFile, FileMode.CreateNew, FileAccess.Write);
                byte[] data;
                byte[] bnames;
                uint length;

                if (globalCfg != null)
                {
                    data = ByteUtils.CompressData(globalCfg);
                    // A source file named Global would share this record's name, and the readers
                    // match whichever comes first.
                    bnames = Encoding.Default.GetBytes("Global");
                    fs.Write(bnames, 0, bnames.Length);
                    // The zero byte ends the name, so a name whose encoded bytes contain zero
                    // cannot be read back correctly.
                    fs.WriteByte(0);
                    length = (uint)data.Length;
                    // Readers take the length as exactly four bytes, so the layout relies on
                    // ObjectToBytes giving four bytes for a uint.
                    bnames = ByteUtils.ObjectToBytes(length);
                    fs.Write(bnames, 0, bnames.Length);
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }

                foreach (var item in srcFiles)
                {
                    String keyname = Path.GetFileName(item);
                    FileStream filestream = new FileStream(item, FileMode.Open, FileAccess.Read);
                    byte[] filedata = new byte[filestream.Length];
                    filestream.Read(filedata, 0, filedata.Length);
                    filestream.Close();

                    byte[] filedata2;
                    // Strips a leading UTF-8 byte order mark before compressing. The check needs
                    // more than three bytes, so a file of exactly the three mark bytes is stored
                    // unchanged. Example: a 10-byte file starting with EF BB BF is stored as its
                    // last 7 bytes.
                    if (filedata.Length > 3 && filedata[0] == 0xef && filedata[1] == 0xbb && filedata[2] == 0xbf)
                    {
                        filedata2 = new byte[filedata.Length - 3];
                        Array.Copy(filedata, 3, filedata2, 0, filedata2.Length);
                    }
                    else
                    {
                        filedata2 = filedata;
                    }

                    data = ByteUtils.CompressData(filedata2);
                    bnames = Encoding.Default.GetBytes(keyname);
                    fs.Write(bnames, 0, bnames.Length);
                    fs.WriteByte(0);
                    length = (uint)data.Length;
                    bnames = ByteUtils.ObjectToBytes(length);
                    fs.Write(bnames, 0, bnames.Length);
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
            }
            finally
            {
                if (fs != null) fs.Close();
            }
            return true;
        }

        /// <summary>
        /// Writes a one-record archive holding content under filename, overwriting destFile.
        /// </summary>
        public static bool EncrypContent(String filename, String content, String destFile)
        {
            if (File.Exists(destFile)) File.Delete(destFile);
            FileStream fs = null;
            try
            {
                fs = new FileStream(destFile, FileMode.CreateNew, FileAccess.Write);
                byte[] filedata = Encoding.UTF8.GetBytes(content);
                byte[] filedata2;
                // Encoding.UTF8.GetBytes adds no byte order mark, so this only strips one when
                // content itself starts with U+FEFF.
                if (filedata.Length > 3 && filedata[0] == 0xef && filedata[1] == 0xbb && filedata[2] == 0xbf)
                {
                    filedata2 = new byte[filedata.Length - 3];
                    Array.Copy(filedata, 3, filedata2, 0, filedata2.Length);
                }
                else
                {
                    filedata2 = filedata;
                }
                var data = ByteUtils.CompressData(filedata2);
                var bnames = Encoding.Default.GetBytes(filename);
                fs.Write(bnames, 0, bnames.Length);
                fs.WriteByte(0);
                uint length = (uint)data.Length;
                bnames = ByteUtils.ObjectToBytes(length);
                fs.Write(bnames, 0, bnames.Length);
                fs.Write(data, 0, data.Length);
                fs.Flush();
            }
            finally
            {
                if (fs != null) fs.Close();
            }
            return true;
        }

        /// <summary>
        /// Finds the first record whose name matches filename ignoring case, decompresses it and
        /// writes it into destPath under the name as stored, replacing any existing file. Example:
        /// asking for a.xml when the archive holds A.XML writes destPath\A.XML. Returns false when
        /// no record matches.
        /// </summary>
        public static bool RestoreFile(string datafile, String destPath, String filename)
        {
            FileStream fs = new FileStream(datafile, FileMode.Open, FileAccess.Read);
            try
            {
                int result = fs.ReadByte();
                StringBuilder sb = new StringBuilder();
                // ReadByte returns -1 at end of stream, which ends the scan; trailing bytes with
                // no zero terminator are ignored.
                while (result >= 0)
                {
                    if (result == 0)
                    {
                        // Each byte was appended as a char from 0 to 255, so casting the chars
                        // back to bytes recovers the raw name bytes before decoding.
                        string name = Encoding.Default.GetString(sb.ToString().Select(c => (byte)c).ToArray());
                        byte[] olength = new byte[4];

                        for (int j = 0; j < 4; j++)
                            olength[j] = (byte)fs.ReadByte();

                        uint ulength = (uint)ByteUtils.BytesToObject(olength, typeof(uint));
                        if (!filename.Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            // Non-matching payloads are skipped by seeking past their stored
                            // length without reading them.
                            fs.Seek(ulength, SeekOrigin.Current);
                        }
                        else
                        {
                            byte[] data = new byte[ulength];
                            fs.Read(data, 0, data.Length);
                            var bytes = ByteUtils.DeCompressData(data);

                            string destFilePath = Path.Combine(destPath, name);
                            if (File.Exists(destFilePath)) File.Delete(destFilePath);

                            FileStream fs2 = null;
                            try
                            {
                                fs2 = new FileStream(destFilePath, FileMode.CreateNew, FileAccess.Write);
                                fs2.Write(bytes, 0, bytes.Length);
                                fs2.Flush();
                            }
                            finally
                            {
                                if (fs2 != null) fs2.Close();
                            }

                            // Stops at the first match, so later records with the same name are
                            // never reached.
                            return true;
                        }
                        result = fs.ReadByte();
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.Append((char)result);
                        result = fs.ReadByte();
                    }
                }
            }
            finally
            {
                fs.Close();
            }
            return false;
        }

        /// <summary>
        /// Runs the same scan as RestoreFile but returns the decompressed bytes of the first
        /// case-insensitive match instead of writing them, or null when none matches.
        /// </summary>
        public static byte[] GetFileStream(string datafile, String filename)
        {
            FileStream fs = new FileStream(datafile, FileMode.Open, FileAccess.Read);
            try
            {
                int result = fs.ReadByte();
                StringBuilder sb = new StringBuilder();
                while (result >= 0)
                {
                    if (result == 0)
                    {
                        string name = Encoding.Default.GetString(sb.ToString().Select(c => (byte)c).ToArray());
                        byte[] olength = new byte[4];

                        for (int j = 0; j < 4; j++)
                            olength[j] = (byte)fs.ReadByte();

                        uint ulength = (uint)ByteUtils.BytesToObject(olength, typeof(uint));
                        if (!filename.Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            fs.Seek(ulength, SeekOrigin.Current);
                        }
                        else
                        {
                            byte[] data = new byte[ulength];
                            fs.Read(data, 0, data.Length);
                            return ByteUtils.DeCompressData(data);
                        }
                        result = fs.ReadByte();
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.Append((char)result);
                        result = fs.ReadByte();
                    }
                }
            }
            finally
            {
                fs.Close();
            }
            return null;
        }

        /// <summary>
        /// Decodes every record as an image and returns them keyed by lower-cased name, so lookups
        /// must use lower case, and a later record with the same name replaces an earlier one.
        /// Records that fail to decode are logged at debug level and skipped.
        /// </summary>
        public static DictionaryEx<string, Image> ReadImageDataFile(string datafile)
        {
            var logger = ClientUtil.LogUtil.LogFactory.GetLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "VCPFileFunction");

            var dy = new DictionaryEx<string, Image>();
            FileStream fs = new FileStream(datafile, FileMode.Open, FileAccess.Read);
            try
            {
                int result = fs.ReadByte();
                StringBuilder sb = new StringBuilder();
                while (result >= 0)
                {
                    if (result == 0)
                    {
                        string name = Encoding.Default.GetString(sb.ToString().Select(c => (byte)c).ToArray());
                        byte[] olength = new byte[4];

                        for (int j = 0; j < 4; j++)
                            olength[j] = (byte)fs.ReadByte();

                        uint ulength = (uint)ByteUtils.BytesToObject(olength, typeof(uint));
                        byte[] data = new byte[ulength];
                        fs.Read(data, 0, data.Length);
                        var bytes = ByteUtils.DeCompressData(data);

                        try
                        {
                            // The stream is not disposed because an Image from Image.FromStream
                            // needs its stream open for the image's lifetime.
                            MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length);
                            Image image = Image.FromStream(ms);
                            dy[name.ToLower()] = image;
                        }
                        catch (Exception ex)
                        {
                            logger.Debug(ex.ToString());
                        }

                        result = fs.ReadByte();
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.Append((char)result);
                        result = fs.ReadByte();
                    }
                }
            }
            finally
            {
                fs.Close();
            }

            return dy;
        }

        /// <summary>
        /// Lists every record name in file order, including Global and any duplicates, skipping
        /// payloads by seeking.
        /// </summary>
        public static List<string> ReadFileNames(string datafile)
        {
            FileStream fs = new FileStream(datafile, FileMode.Open, FileAccess.Read);
            List<string> names = new List<string>();
            try
            {
                int result = fs.ReadByte();
                StringBuilder sb = new StringBuilder();
                while (result >= 0)
                {
                    if (result == 0)
                    {
                        string name = Encoding.Default.GetString(sb.ToString().Select(c => (byte)c).ToArray());
                        names.Add(name);

                        byte[] olength = new byte[4];

                        for (int j = 0; j < 4; j++)
                            olength[j] = (byte)fs.ReadByte();

                        uint ulength = (uint)ByteUtils.BytesToObject(olength, typeof(uint));
                        fs.Seek(ulength, SeekOrigin.Current);
                        result = fs.ReadByte();
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.Append((char)result);
                        result = fs.ReadByte();
                    }
                }
            }
            finally
            {
                fs.Close();
            }
            return names;
        }

        /// <summary>
        /// Rewrites the archive with filename's record replaced by data, appended when absent, or
        /// removed when data is null. The old archive is first renamed to datafile.bak and copied
        /// record by record into a new datafile. The backup is deleted only after the copy
        /// completes, so an exception leaves the .bak file beside the partial new archive. Returns
        /// false only when datafile does not exist.
        /// </summary>
        public static bool ReplaceFile(string datafile, string filename, byte[] data)
        {
            if (!File.Exists(datafile)) return false;
            var tmpfile = datafile + ".bak";
            // A .bak left from an earlier run is removed first because File.Move fails when the
            // target exists.
            if (File.Exists(tmpfile)) File.Delete(tmpfile);
            File.Move(datafile, tmpfile);

            FileStream fs = null;
            FileStream fs2 = null;
            try
            {
                byte[] data2 = null;
                if (data != null)
                {
                    // Applies the same byte order mark stripping as the pack methods to the
                    // replacement data.
                    if (data.Length > 3 && data[0] == 0xef && data[1] == 0xbb && data[2] == 0xbf)
                    {
                        data2 = new byte[data.Length - 3];
                        Array.Copy(data, 3, data2, 0, data2.Length);
                    }
                    else
                    {
                        data2 = data;
                    }
                }
                fs = new FileStream(tmpfile, FileMode.Open, FileAccess.Read);
                fs2 = new FileStream(datafile, FileMode.CreateNew, FileAccess.Write);
                int result = fs.ReadByte();
                StringBuilder sb = new StringBuilder();
                
                // Set when a matching record was replaced or dropped; when it stays false and data
                // is given, the record is appended at the end.
                bool hasRow = false;

                while (result >= 0)
                {
                    if (result == 0)
                    {
                        string name = Encoding.Default.GetString(sb.ToString().Select(c => (byte)c).ToArray());
                        // In delete mode, with null data, every record whose name matches ignoring
                        // case is left out, name and payload alike.
                        bool isDelete = data2 == null && name.Equals(filename, StringComparison.OrdinalIgnoreCase);
                        // The name is re-encoded from its decoded text rather than copied as raw
                        // bytes.
                        var bnames = Encoding.Default.GetBytes(name);
                        if (!isDelete)
                        {
                            fs2.Write(bnames, 0, bnames.Length);
                            fs2.WriteByte(0);
                        }

                        byte[] olength = new byte[4];

                        for (int j = 0; j < 4; j++)
                            olength[j] = (byte)fs.ReadByte();

                        uint ulength = (uint)ByteUtils.BytesToObject(olength, typeof(uint));
                        byte[] entity = null;
                        if (isDelete)
                        {
                            entity = new byte[ulength];
                            // The payload is read only to move past it; none of it is written.
                            fs.Read(entity, 0, entity.Length);
                            hasRow = true;
                        }
                        else if (!filename.Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            // Other records are copied unchanged with their original length bytes
                            // and compressed payload.
                            if (!isDelete) fs2.Write(olength, 0, olength.Length);
                            entity = new byte[ulength];
                            fs.Read(entity, 0, entity.Length);
                            if (!isDelete) fs2.Write(entity, 0, entity.Length);
                        }
                        else
                        {
                            // Each matching record, not just the first, gets the new compressed
                            // data while keeping its stored name casing. Example: replacing a.xml
                            // in an archive holding A.XML writes a new A.XML record in the same
                            // position.
                            entity = ByteUtils.CompressData(data2);
                            uint length = (uint)entity.Length;
                            bnames = ByteUtils.ObjectToBytes(length);
                            fs2.Write(bnames, 0, bnames.Length);
                            fs2.Write(entity, 0, entity.Length);
                            // The old payload is skipped after the new one is written, so the next
                            // name read starts at the right place.
                            fs.Seek(ulength, SeekOrigin.Current);
                            hasRow = true;
                        }

                        fs2.Flush();

                        result = fs.ReadByte();
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.Append((char)result);
                        result = fs.ReadByte();
                    }
                }

                // Only reached with no match; the new record uses filename as given and goes after
                // all existing ones.
                if (!hasRow && data != null)
                {
                    var bnames = Encoding.Default.GetBytes(filename);
                    fs2.Write(bnames, 0, bnames.Length);
                    fs2.WriteByte(0);
                    var entity = ByteUtils.CompressData(data2);
                    uint length = (uint)entity.Length;
                    bnames = ByteUtils.ObjectToBytes(length);
                    fs2.Write(bnames, 0, bnames.Length);
                    fs2.Write(entity, 0, entity.Length);
                }
            }
            finally
            {
                if (fs != null) fs.Close();
                if (fs2 != null) fs2.Close();
            }

            // Deleting the backup last means it survives any exception thrown above.
            File.Delete(tmpfile);
            return true;
        }
    }
}
