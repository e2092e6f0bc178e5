/*
 * Packs a directory tree into a zip file, unpacks a zip from a path or a byte array into a
 * directory, and copies directory trees. Pack walks the tree recursively through zip, and entry
 * names are made relative to the source directory. Both Unpack overloads share the same loop. Each
 * entry is first checked with IsEntryInsideDir, then its directory is created, and its data is
 * streamed out in 2048-byte chunks. The overloads differ in how they report success and failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

public static class IcZipPack
{
    /// <summary>      
    /// 将目录压缩为zip文件      
    /// </summary>      
    /// <param name="srcFile">要压缩的目录</param>     
    /// <param name="dstZip">压缩文件(带路径)</param>      
    public static void Pack(string srcFile, string dstZip)
    {
        //如果是目录，则在后面要跟"/",表示文件夹
        if (srcFile[srcFile.Length - 1] != Path.DirectorySeparatorChar)
        {
            // The trailing separator matters: zip cuts entry names after the last separator of
            // this string, so they come out relative to the directory's contents.
            srcFile += Path.DirectorySeparatorChar;
        }

        ZipOutputStream zipInStream = new ZipOutputStream(File.Create(dstZip));

        // Level 6 is a middle setting on SharpZipLib's 0 to 9 scale.
        zipInStream.SetLevel(6);

        zip(srcFile, zipInStream, srcFile);

        // Finish writes the zip's central directory, so the archive is only complete after this
        // call.
        zipInStream.Finish();
        zipInStream.Close();
    }

    /// <summary>
    /// 从压缩包中提取文件，缓存大小2048
    /// </summary>
    /// <param name="TargetFile">压缩包路径</param>
    /// <param name="fileDir">提取到目录</param>
    public static string Unpack(string TargetFile, string fileDir)
    {
        // On success this returns " ", or the name of the last root-level file extracted. On
        // failure it returns a string starting with "1; ".
        string debugPath = " ";
        try
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));
            ZipEntry theEntry;
            string rootDir = fileDir;
            string curFile = " ";

            while ((theEntry = s.GetNextEntry()) != null)
            {
                // Entries whose resolved path would fall outside fileDir are skipped, not
                // extracted.
                if (!IsEntryInsideDir(fileDir, theEntry.Name.Replace("\\", "/")))
                {
                    continue;
                }
                //theEntry.Name是包括目录和文件的  
                string NameFilt = theEntry.Name.Replace("\\", "/");
                // This becomes the first directory level with its slash. For example, "a/b/c.txt"
                // has directory "a/b", which gives curFile "a/".
                curFile = Path.GetDirectoryName(NameFilt);
                int FindeDir = curFile.IndexOf('/');
                if (FindeDir >= 0)
                {
                    curFile = curFile.Substring(0, FindeDir + 1);
                }
                string directoryName = Path.GetDirectoryName(NameFilt);
                string fileName = Path.GetFileName(NameFilt);

                // Each file entry gets its directory created under fileDir before the file is
                // written.
                if (directoryName != String.Empty)
                {
                    rootDir = string.Format("{0}/{1}", fileDir, directoryName);
                    if (!Directory.Exists(rootDir))
                    {
                        Directory.CreateDirectory(rootDir);
                    }
                }
                else if (directoryName == String.Empty && fileName != String.Empty)
                {
                    rootDir = fileDir;
                    if (!Directory.Exists(string.Format("{0}/", fileDir)))
                    {
                        Directory.CreateDirectory(string.Format("{0}/", fileDir));
                    }
                    // Records the root-level file name for the return value.
                    debugPath = fileName;
                }
                else if (directoryName != " " && fileName != String.Empty && directoryName.IndexOf('/') > 0)
                {
                    rootDir = string.Format("{0}/{1}", fileDir, directoryName);
                }

                // This only matches a single-level directory, where no slash was found. There it
                // yields the same path as above.
                if (directoryName == curFile)
                {
                    rootDir = string.Format("{0}/{1}", fileDir, curFile); ;
                }
                // Directory entries such as "a/" have an empty file name, so they only create
                // folders.
                if (fileName != String.Empty)
                {
                    string fullFile = string.Format("{0}/{1}", rootDir, fileName);
                    FileStream streamWriter = File.Create(fullFile);

                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        // ZipInputStream.Read returns 0 at the end of the current entry, which
                        // ends the copy.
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
                }
            }

            s.Close();

            return debugPath;
        }
        catch (Exception e)
        {
            // Exceptions are turned into a return string and not rethrown, so callers must inspect
            // the text.
            return ("1; " + e.Message);
        }
    }

    /// <summary>      
    /// 从byte压缩包流中提取文件, 返回null表示正确, 其他是错误信息      
    /// </summary>      
    /// <param name="srcBytes">压缩包流</param>
    /// <param name="fileDir">目标文件夹</param>
    public static string Unpack(byte[] srcBytes, string fileDir)
    {
        //调试用文件路径
        string DebugPath = null;

        string curFile = " ";
        try
        {
            MemoryStream stream = new MemoryStream(srcBytes);
            ZipInputStream s = new ZipInputStream(stream);
            ZipEntry theEntry;
            string rootDir = fileDir;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                if (!IsEntryInsideDir(fileDir, theEntry.Name.Replace("\\", "/")))
                {
                    continue;
                }
                //theEntry.Name是包括目录和文件的 
                string NameFilt = theEntry.Name.Replace("\\", "/");
                curFile = Path.GetDirectoryName(NameFilt);
                int FindeDir = curFile.IndexOf('/');
                if (FindeDir >= 0)
                {
                    curFile = curFile.Substring(0, FindeDir + 1);
                }
                string directoryName = Path.GetDirectoryName(NameFilt);
                string fileName = Path.GetFileName(NameFilt);

                // Comparing against " " rather than empty means this branch is taken for nearly
                // every entry. For a root-level name, directoryName is empty and rootDir becomes
                // fileDir followed by a slash.
                if (directoryName != " ")
                {
                    rootDir = string.Format("{0}/{1}", fileDir, directoryName);
                    if (!Directory.Exists(rootDir))
                    {
                        Directory.CreateDirectory(rootDir);
                    }
                }
                else if (directoryName == " " && fileName != String.Empty)
                {
                    rootDir = fileDir;
                }
                else if (directoryName != " " && fileName != String.Empty && directoryName.IndexOf('/') > 0)
                {
                    rootDir = string.Format("{0}/{1}", fileDir, directoryName);
                }

                // Same single-level case as in the file-path overload, producing the same path.
                if (directoryName == curFile)
                {
                    rootDir = string.Format("{0}/{1}", fileDir, curFile);
                }

                if (fileName != String.Empty)
                {
                    string fullFile = string.Format("{0}/{1}", rootDir, fileName);

                    FileStream streamWriter = File.Create(fullFile);

                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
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
                }
            }
            s.Close();

            return DebugPath;
        }
        catch (Exception e)
        {
            // Every failure, including a failure partway through the archive, is reported as the
            // message text. Files already written are left in place.
            DebugPath = e.Message;
            return DebugPath;
        }
    }

    private static bool IsEntryInsideDir(string fileDir, string entryName)
    {
        // An empty or null fileDir resolves to the current directory.
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(fileDir) ? "." : fileDir);
        if (basePath[basePath.Length - 1] != Path.DirectorySeparatorChar)
        {
            // The trailing separator prevents a sibling such as "/out2" from passing a prefix
            // check against "/out".
            basePath += Path.DirectorySeparatorChar;
        }
        // GetFullPath collapses ".." segments, and Path.Combine returns a rooted entry name
        // unchanged. So for base "/out/", "../x" resolves to "/x" and fails the check.
        string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
        // An ordinal comparison makes the check case-sensitive.
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    private static void zip(string strFile, ZipOutputStream s, string staticFile)
    {
        // Needed because Directory.GetFileSystemEntries returns subdirectory paths without a
        // trailing separator.
        if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
        {
            strFile += Path.DirectorySeparatorChar;
        }

        Crc32 crc = new Crc32();
        string[] filenames = Directory.GetFileSystemEntries(strFile);
        foreach (string file in filenames)
        {
            if (Directory.Exists(file))
            {
                zip(file, s, staticFile);
            }

            else
            {
                FileStream fs = File.OpenRead(file);

                // The whole file is read into memory so the CRC can be set before PutNextEntry.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                // staticFile ends with a separator, so this cuts its full length. For example,
                // "/src/" with "/src/a/b.txt" gives "a/b.txt".
                string tempfile = file.Substring(staticFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                ZipEntry entry = new ZipEntry(tempfile);

                entry.DateTime = DateTime.Now;

                entry.Size = fs.Length;

                fs.Close();
                crc.Reset();
                crc.Update(buffer);
                // Size and CRC are set ahead of writing, so the entry header carries them.
                entry.Crc = crc.Value;
                s.PutNextEntry(entry);

                s.Write(buffer, 0, buffer.Length);
            }
        }

    }

    //复制文件夹    
    public static void CopyDir(string src, string dst)
    {
        try
        {
            // Each recursive call passes dst plus a name without a separator, so it is appended
            // here on entry.
            if (dst[dst.Length - 1] != Path.DirectorySeparatorChar)
            {
                dst += Path.DirectorySeparatorChar;
            }
            if (!Directory.Exists(dst)) Directory.CreateDirectory(dst);
            string[] file = Directory.GetFileSystemEntries(src);
            foreach (string element in file)
            {
                if (Directory.Exists(element))
                {
                    string strTemp = Path.GetFileName(element);
                    // Subfolders named ".svn" and everything beneath them are not copied.
                    if (strTemp != ".svn")
                    {
                        CopyDir(element, dst + strTemp);
                    }
                }
                else
                {
                    // 拷贝文件
                    File.Copy(element, dst + Path.GetFileName(element), true);
                }
            }
        }
        catch (Exception)
        {
            // A bare throw rethrows with the original stack trace, so callers see the same
            // exception as without the try.
            throw;
        }
    }
}
