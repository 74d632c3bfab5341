/*
 * Builds and extracts zip archives with SharpZipLib. ZipFile stores one file as a single entry.
 * ZipDictory opens an archive and hands it to doZipDir, which writes a folder entry and its files
 * with CRC and size, then recurses into subfolders under the growing parent path. UnZip walks an
 * archive's entries, recreating folders and copying file data into a target folder, and skips
 * entries that resolve outside it. Failures are reported as false, except in UnZip, where
 * exceptions propagate after its streams are closed.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using ClientUtil.LogUtil;

namespace ClientUtil.Comm
{
    /// <summary>
    /// ½Ó¿Ú¹¦ÄÜ£ºZip¼°UnZipÑ¹Ëõ¡¢½âÑ¹¡¢ÎÄ¼ş¼Ğ
    /// </summary>
    public class Zip
    {
        /// <summary>
        /// ÎÄ¼şÑ¹Ëõ
        /// </summary>
        /// <param name="filePath">ÎÄ¼ş·¾¶</param>
        /// <param name="fileName">ÎÄ¼şÃû</param>
        /// <param name="zipedFile">Ñ¹Ëõ°üµÄ·¾¶</param>
        /// <returns></returns>
        public static bool ZipFile(string filePath, string fileName, string zipedFile)
        {
            // Level 9 is the strongest compression, and data is copied in 200,000-byte blocks.
            // Returns false when the source file is missing or when a block after the first fails.
            int compressionLevel = 9;               // (Ñ¹Ëõ¼¶±ğ 0(´æ´¢¼¶±ğ)--9(Ñ¹Ëõ¼¶±ğ×î¸ß))
            int blockSize = 2000 * 100;
            // The entry carries only fileName, so the archive holds the file without its folder
            // path.
            string fullName = filePath + "\\" + fileName;

            if (!File.Exists(fullName))
                return false;
            FileStream readFile = new FileStream(fullName, FileMode.Open, FileAccess.Read);
            FileStream fs = File.Create(zipedFile);
            ZipOutputStream s = new ZipOutputStream(fs);
            ZipEntry entry = new ZipEntry(fileName);
            s.PutNextEntry(entry);


            s.SetLevel(compressionLevel);

            byte[] buffer = new byte[blockSize];

            // The first block is written before the loop. size then counts the bytes read so far,
            // and the loop stops when it reaches the file length; a 450,000-byte file is read as
            // 200,000, 200,000 and 50,000 bytes.
            int size = readFile.Read(buffer, 0, buffer.Length);

            s.Write(buffer, 0, size);

            try
            {
                while (size < readFile.Length)
                {
                    int sizeRead = readFile.Read(buffer, 0, buffer.Length);
                    s.Write(buffer, 0, sizeRead);
                    size += sizeRead;   // ¼ÆËãÒÑ¶ÁÈëÁ¿ 
                }
            }
            catch (Exception)
            {
                GC.Collect();
                return false;
            }
            // Finish writes the zip central directory before the streams close.
            s.Finish();
            s.Close();
            readFile.Close();
            GC.Collect();
            return true;
        }
        /// <summary>
        /// ÎÄ¼ş¼ĞÑ¹Ëõ
        /// </summary>
        /// <param name="FolderToZip">±»Ñ¹ËõµÄÎÄ¼ş¼Ğ·¾¶</param>
        /// <param name="s"></param>
        /// <param name="ParentFolderName">ÎÄ¼ş¼Ğ·¾¶</param>
        /// <returns></returns>
        static bool doZipDir(string FolderToZip, ZipOutputStream s, string ParentFolderName)
        {
            // Entries are named under ParentFolderName. Zipping C:\in\logs writes "logs/" and
            // "logs/a.txt", and subfolder x is zipped with parent "logs". res turns false on any
            // exception in this folder, but its subfolders are still visited.
            bool res = true;
            string[] folders, filenames;
            ZipEntry entry = null;
            FileStream fs = null;
            Crc32 crc = new Crc32();

            try
            {
                // The trailing slash marks a directory entry, so empty folders are kept.
                entry = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip) + "/"));
                s.PutNextEntry(entry);
                s.Flush();

                filenames = Directory.GetFiles(FolderToZip);

                foreach (String file in filenames)
                {
                    fs = File.OpenRead(file);
                    // Each file is read whole into memory, so its CRC32 and size can be set on the
                    // entry before PutNextEntry writes the header.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);

                    entry = new ZipEntry(Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip) + "/" + Path.GetFileName(file)));

                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    fs.Close();

                    crc.Reset();
                    crc.Update(buffer);

                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);

                    s.Write(buffer, 0, buffer.Length);
                }
            }
            catch
            {
                res = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                if (entry != null)
                {
                    entry = null;
                }
                GC.Collect();
                GC.Collect(1);
            }

            // Stops at the first subfolder that fails and returns false without visiting the rest.
            folders = Directory.GetDirectories(FolderToZip);
            foreach (String folder in folders)
                if (!doZipDir(folder, s, Path.Combine(ParentFolderName, Path.GetFileName(FolderToZip))))
                {
                    return false;
                }

            return res;
        }
        /// <summary>
        /// Ñ¹ËõÎÄ¼ş¼Ğ
        /// </summary>
        /// <param name="FolderToZip">±»Ñ¹ËõµÄÎÄ¼ş¼Ğ</param>
        /// <param name="ZipedFile">Ñ¹Ëõºó±£´æµÄÎÄ¼ş</param>
        /// <returns></returns>
        public static bool ZipDictory(string FolderToZip, string ZipedFile)
        {
            string Password = "";
            bool res;
            if (!Directory.Exists(FolderToZip))
            {
                return false;
            }
            // Level 6 compression with an empty password. The archive is finished and closed even
            // when doZipDir reports false, so a partial zip can remain.
            ZipOutputStream s = new ZipOutputStream(File.Create(ZipedFile));
            s.SetLevel(6); // Ñ¹Ëõ¼¶±ğ 0-9
            s.Password = Password;

            res = doZipDir(FolderToZip, s, "");

            s.Finish();
            s.Close();

            return res;
        }
        /// <summary>
        /// ½âÑ¹Ëõzip
        /// </summary>
        /// <param name="FileToUpZip"></param>
        /// <param name="ZipedFolder"></param>
        public static void UnZip(string FileToUpZip, string ZipedFolder)
        {
            string Password = "";
            // A missing archive returns silently; the target folder is created when absent.
            if (!File.Exists(FileToUpZip))
            {
                return;
            }

            if (!Directory.Exists(ZipedFolder))
            {
                Directory.CreateDirectory(ZipedFolder);
            }

            // The full target path, with a trailing separator, is the prefix every entry must
            // start with. The separator keeps C:\out from also accepting C:\outside.
            string baseDir = Path.GetFullPath(ZipedFolder);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            ZipInputStream s = null;
            ZipEntry theEntry = null;
            FileStream streamWriter = null;
            try
            {
                s = new ZipInputStream(File.OpenRead(FileToUpZip));
                s.Password = Password;

                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (theEntry.Name != String.Empty)
                    {
                        string strFile = Path.Combine(ZipedFolder, theEntry.Name);
                        string fullPath = Path.GetFullPath(strFile);
                        // Entries resolving outside the target, such as "..\x.txt", are skipped;
                        // the comparison ignores case.
                        if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // Names ending in a slash are directory entries and only create the
                        // folder.
                        if (strFile.EndsWith("/") || strFile.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(strFile);
                        }
                        else
                        {
                            // Parent folders are created first, since an entry can name a file in
                            // a folder that has no entry of its own.
                            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                            streamWriter = File.Create(strFile);
                            int size = 2048;
                            byte[] data = new byte[2048];

                            while (true)
                            {
                                // Read returns only the current entry's data and gives 0 at its
                                // end, which ends the copy loop.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            streamWriter.Close();
                            streamWriter = null;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when an exception propagates, closing any half-written output file and
                // the archive stream.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                    streamWriter = null;
                }
                if (theEntry != null)
                {
                    theEntry = null;
                }
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
        }
    }
}
