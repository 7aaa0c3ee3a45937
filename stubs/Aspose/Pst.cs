// Stand-in for Aspose.Email.Storage.Pst: no served package writes PST, so a "PST" is a store file of this stand-in's own
// design: a header string, then records appended as they happen (N = display name, F = folder, M = message as MIME bytes).
// FromFile reads the records back and keeps appending; Dispose closes the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    /// <summary>
    /// Only Inbox and Contacts are defined in this stub, while Aspose's StandardIpmFolder has many
    /// more standard folders, such as Calendar, Tasks and Deleted Items.
    /// </summary>
    public enum StandardIpmFolder { Inbox, Contacts }

    public class PersonalStorage : IDisposable
    {
        private const string Header = "WelneLix stand-in store 1";
        private FileStream file;
        private BinaryWriter writer;
        internal readonly List<FolderInfo> folders = new List<FolderInfo>();

        private PersonalStorage(FileStream fs)
        {
            file = fs;
            if (fs.CanWrite)
                writer = new BinaryWriter(fs, Encoding.UTF8, true);
            Store = new MessageStore(this);
            RootFolder = new FolderInfo(this, null, string.Empty, string.Empty, -1);
            folders.Add(RootFolder);
        }

        public FolderInfo RootFolder { get; }

        public MessageStore Store { get; }

        /// <summary>
        /// This stub ignores the version argument and writes only its own header, while Aspose
        /// creates a real PST file in the format that is asked for.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            var storage = new PersonalStorage(new FileStream(path, FileMode.Create, FileAccess.ReadWrite));
            storage.writer.Write(Header);
            storage.writer.Flush();
            return storage;
        }

        public static PersonalStorage FromFile(string path, bool writable)
        {
            var fs = new FileStream(path, FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read);
            var storage = new PersonalStorage(fs);
            try
            {
                var reader = new BinaryReader(fs, Encoding.UTF8, true);
                if (reader.ReadString() != Header)
                    throw new InvalidDataException("Not a store file of this stand-in: " + path);
                while (fs.Position < fs.Length)
                {
                    byte kind = reader.ReadByte();
                    if (kind == (byte)'N')
                        storage.Store.DisplayName = reader.ReadString();
                    else if (kind == (byte)'F')
                    {
                        FolderInfo parent = storage.folders[reader.ReadInt32()];
                        string name = reader.ReadString();
                        string containerClass = reader.ReadString();
                        var folder = new FolderInfo(storage, parent, name, containerClass, reader.ReadInt32());
                        parent.subFolders.Add(folder);
                        storage.folders.Add(folder);
                    }
                    else if (kind == (byte)'M')
                    {
                        FolderInfo folder = storage.folders[reader.ReadInt32()];
                        int length = reader.ReadInt32();
                        folder.messages.Add(new MessageInfo(fs.Position, length));
                        fs.Seek(length, SeekOrigin.Current);
                    }
                    else
                        throw new InvalidDataException("Damaged store file: " + path);
                }
            }
            catch
            {
                fs.Dispose();
                throw;
            }
            return storage;
        }

        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder type)
        {
            return RootFolder.Add(name, type == StandardIpmFolder.Contacts ? "IPF.Contact" : "IPF.Note", (int)type);
        }

        public FolderInfo GetPredefinedFolder(StandardIpmFolder type)
        {
            foreach (FolderInfo folder in folders)
                if (folder.predefined == (int)type)
                    return folder;
            return CreatePredefinedFolder(type.ToString(), type);
        }

        public MapiMessage ExtractMessage(MessageInfo info)
        {
            var data = new byte[info.length];
            file.Seek(info.offset, SeekOrigin.Begin);
            int read = 0;
            while (read < data.Length)
            {
                int n = file.Read(data, read, data.Length - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            // This stub rebuilds the message only from the stored MIME bytes, so properties that
            // MIME does not carry are lost, while Aspose reads the MAPI properties stored in the
            // PST.
            return MapiMessage.FromMime(MimeMessage.Load(new MemoryStream(data)));
        }

        internal void WriteRecord(char kind, Action<BinaryWriter> body)
        {
            if (writer == null)
                throw new InvalidOperationException("The store was opened read-only.");
            file.Seek(0, SeekOrigin.End);
            writer.Write((byte)kind);
            body(writer);
            writer.Flush();
        }

        public void Dispose()
        {
            writer?.Dispose();
            writer = null;
            file?.Dispose();
            file = null;
        }
    }

    public class MessageStore
    {
        private readonly PersonalStorage storage;

        internal MessageStore(PersonalStorage s) { storage = s; }

        public string DisplayName { get; internal set; }

        public void ChangeDisplayName(string name)
        {
            storage.WriteRecord('N', w => w.Write(name));
            DisplayName = name;
        }
    }

    public class MessageInfo
    {
        internal readonly long offset;
        internal readonly int length;

        internal MessageInfo(long offset, int length)
        {
            this.offset = offset;
            this.length = length;
        }

        /// <summary>
        /// In this stub this value is the message's byte offset in the store file, printed in
        /// decimal, and not a MAPI entry ID as in Aspose.
        /// </summary>
        public string EntryIdString { get { return offset.ToString(); } }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly FolderInfo parent;
        internal readonly int predefined;
        internal readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        internal readonly List<MessageInfo> messages = new List<MessageInfo>();

        internal FolderInfo(PersonalStorage storage, FolderInfo parent, string name, string containerClass, int predefined)
        {
            this.storage = storage;
            this.parent = parent;
            DisplayName = name;
            ContainerClass = containerClass;
            this.predefined = predefined;
        }

        public string DisplayName { get; }

        public string ContainerClass { get; }

        public string RetrieveFullPath()
        {
            return parent == null ? string.Empty : parent.RetrieveFullPath() + "\\" + DisplayName;
        }

        public FolderInfo GetSubFolder(string name)
        {
            return subFolders.Find(f => string.Equals(f.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        }

        public List<FolderInfo> GetSubFolders() { return new List<FolderInfo>(subFolders); }

        public FolderInfo AddSubFolder(string name) { return Add(name, "IPF.Note", -1); }

        public FolderInfo AddSubFolder(string name, string containerClass) { return Add(name, containerClass, -1); }

        internal FolderInfo Add(string name, string containerClass, int predefinedType)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A folder needs a name.");
            if (GetSubFolder(name) != null)
                throw new InvalidOperationException("The folder already exists: " + name);
            var folder = new FolderInfo(storage, this, name, containerClass ?? string.Empty, predefinedType);
            int parentId = storage.folders.IndexOf(this);
            storage.WriteRecord('F', w => { w.Write(parentId); w.Write(name); w.Write(folder.ContainerClass); w.Write(predefinedType); });
            subFolders.Add(folder);
            storage.folders.Add(folder);
            return folder;
        }

        public string AddMessage(MapiMessage message)
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                message.ToMime().WriteTo(ms);
                data = ms.ToArray();
            }
            long offset = 0;
            int folderId = storage.folders.IndexOf(this);
            storage.WriteRecord('M', w => { w.Write(folderId); w.Write(data.Length); w.Flush(); offset = w.BaseStream.Position; w.Write(data); });
            var info = new MessageInfo(offset, data.Length);
            messages.Add(info);
            return info.EntryIdString;
        }

        public List<MessageInfo> GetContents() { return new List<MessageInfo>(messages); }
    }
}
