// Stand-in for Chilkat's Tar on SharpZipLib. UnlockComponent always refuses; the members behind it
// really write a gzip-compressed tar: AddDirRoot adds a folder with everything below it, kept under
// the folder's own name, and WriteTarGz writes the archive.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace Chilkat
{
    public class Tar
    {
        readonly List<string> roots = new List<string>();

        public string WriteFormat { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool AddDirRoot(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                return false;
            roots.Add(dirPath.TrimEnd('\\', '/'));
            return true;
        }

        public bool WriteTarGz(string tarGzPath)
        {
            try
            {
                using (TarOutputStream tar = new TarOutputStream(new GZipOutputStream(File.Create(tarGzPath)), System.Text.Encoding.UTF8))
                    foreach (string root in roots)
                    {
                        string parent = root.Substring(0, Math.Max(0, Math.Max(root.LastIndexOf('\\'), root.LastIndexOf('/')) + 1));
                        Add(tar, parent, root, true);
                        foreach (string d in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
                            Add(tar, parent, d, true);
                        foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                            Add(tar, parent, f, false);
                    }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static void Add(TarOutputStream tar, string parent, string path, bool isDir)
        {
            TarEntry entry = TarEntry.CreateTarEntry(path.Substring(parent.Length).Replace('\\', '/') + (isDir ? "/" : ""));
            entry.TarHeader.TypeFlag = isDir ? TarHeader.LF_DIR : TarHeader.LF_NORMAL;
            entry.TarHeader.Mode = isDir ? Convert.ToInt32("755", 8) : Convert.ToInt32("644", 8);
            entry.Size = isDir ? 0 : new FileInfo(path).Length;
            tar.PutNextEntry(entry);
            if (!isDir)
                using (FileStream s = File.OpenRead(path))
                    s.CopyTo(tar);
            tar.CloseEntry();
        }
    }
}
