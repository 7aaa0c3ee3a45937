// Stand-in for Chilkat's Zip on System.IO.Compression. UnlockComponent always refuses; the members
// behind it really write the archive: AppendFiles takes "folder\pattern" and records the matching
// files (with their paths below that folder), WriteZipAndClose writes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Chilkat
{
    public class Zip
    {
        string zipPath;
        readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool NewZip(string zipPath)
        {
            this.zipPath = zipPath;
            entries.Clear();
            return true;
        }

        public bool AppendFiles(string filePattern, bool recurse)
        {
            int cut = Math.Max(filePattern.LastIndexOf('\\'), filePattern.LastIndexOf('/'));
            string dir = cut < 0 ? "." : filePattern.Substring(0, cut);
            string mask = filePattern.Substring(cut + 1);
            if (!Directory.Exists(dir))
                return false;
            foreach (string file in Directory.GetFiles(dir, mask, recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                entries.Add(new KeyValuePair<string, string>(file.Substring(dir.Length).TrimStart('\\', '/').Replace('\\', '/'), file));
            return true;
        }

        public bool WriteZipAndClose()
        {
            try
            {
                string self = Path.GetFullPath(zipPath).Replace('\\', '/');
                using (ZipArchive archive = new ZipArchive(File.Create(zipPath), ZipArchiveMode.Create))
                    foreach (KeyValuePair<string, string> e in entries)
                        if (Path.GetFullPath(e.Value).Replace('\\', '/') != self)
                            archive.CreateEntryFromFile(e.Value, e.Key);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
