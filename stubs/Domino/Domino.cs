// Stand-in for the Lotus Notes client's Domino COM classes (a host program): no Notes client is used.
// A database is one XML file of its documents, written when the database is made and on each document Save:
//   <database template="..."><acl><entry name="..." level="ACLLEVEL_READER"/></acl>
//     <document><item name="Subject" type="text|number|datetime|richtext"><value>...</value>
//       <attachment name="a.pdf">base64</attachment></item><folder>Inbox</folder></document></database>
// Relative database paths are taken under the folder in WELNELIX_NOTES_DATA (else the current folder).
// Failures throw COMException, as the client does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Domino
{
    public enum ACLLEVEL { ACLLEVEL_NOACCESS = 0, ACLLEVEL_DEPOSITOR = 1, ACLLEVEL_READER = 2, ACLLEVEL_AUTHOR = 3, ACLLEVEL_EDITOR = 4, ACLLEVEL_DESIGNER = 5, ACLLEVEL_MANAGER = 6 }

    public enum EMBED_TYPE { EMBED_OBJECTLINK = 1452, EMBED_OBJECT = 1453, EMBED_ATTACHMENT = 1454 }

    public class NotesSession
    {
        private bool initialized;

        public void Initialize(string password)
        {
            initialized = true;
        }

        public string NotesVersion
        {
            get { return "Release 9.0.1"; }
        }

        public NotesDatabase GetDatabase(string server, string dbFile, bool createOnFail)
        {
            if (!initialized)
                throw new COMException("Notes session is not initialized");
            string path = NotesDatabase.Resolve(dbFile);
            if (File.Exists(path))
                return NotesDatabase.Load(path);
            return createOnFail ? new NotesDatabase(path, false) : null;
        }
    }

    public class NotesDatabase
    {
        internal readonly List<NotesDocument> documents = new List<NotesDocument>();
        private readonly List<KeyValuePair<string, ACLLEVEL>> acl = new List<KeyValuePair<string, ACLLEVEL>>();
        private string template = "";

        internal NotesDatabase(string path, bool open)
        {
            FilePath = path;
            IsOpen = open;
        }

        public string FilePath { get; private set; }
        public bool IsOpen { get; private set; }

        public NotesDocumentCollection AllDocuments
        {
            get { return new NotesDocumentCollection(documents.ToList()); }
        }

        internal static string Resolve(string dbFile)
        {
            if (Path.IsPathRooted(dbFile))
                return dbFile;
            string dataDir = Environment.GetEnvironmentVariable("WELNELIX_NOTES_DATA");
            return Path.Combine(string.IsNullOrEmpty(dataDir) ? Environment.CurrentDirectory : dataDir, dbFile);
        }

        public NotesDatabase CreateFromTemplate(string server, string dbFile, bool inherit, int maxSize)
        {
            if (!IsOpen)
                throw new COMException("Database " + FilePath + " has not been opened yet");
            string path = Resolve(dbFile);
            if (File.Exists(path))
                throw new COMException("File already exists: " + path);
            NotesDatabase db = new NotesDatabase(path, true);
            db.template = FilePath;
            foreach (NotesDocument doc in documents)
                db.documents.Add(new NotesDocument(db, doc.ToXml()));
            db.Write();
            return db;
        }

        public void GrantAccess(string name, ACLLEVEL level)
        {
            acl.RemoveAll(e => string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase));
            acl.Add(new KeyValuePair<string, ACLLEVEL>(name, level));
            Write();
        }

        public NotesDocument CreateDocument()
        {
            if (!IsOpen)
                throw new COMException("Database " + FilePath + " has not been opened yet");
            return new NotesDocument(this, null);
        }

        internal static NotesDatabase Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            NotesDatabase db = new NotesDatabase(path, true);
            db.template = (string)root.Attribute("template") ?? "";
            foreach (XElement e in root.Elements("acl").Elements("entry"))
                db.acl.Add(new KeyValuePair<string, ACLLEVEL>((string)e.Attribute("name"), (ACLLEVEL)Enum.Parse(typeof(ACLLEVEL), (string)e.Attribute("level"))));
            foreach (XElement d in root.Elements("document"))
                db.documents.Add(new NotesDocument(db, d));
            return db;
        }

        internal void Write()
        {
            XElement root = new XElement("database", new XAttribute("template", template),
                new XElement("acl", acl.Select(e => new XElement("entry", new XAttribute("name", e.Key), new XAttribute("level", e.Value.ToString())))),
                documents.Select(d => d.ToXml()));
            new XDocument(root).Save(FilePath);
        }
    }

    public class NotesDocumentCollection
    {
        private readonly List<NotesDocument> docs;

        internal NotesDocumentCollection(List<NotesDocument> docs)
        {
            this.docs = docs;
        }

        public int Count
        {
            get { return docs.Count; }
        }

        // 1-based, as in Notes; null when out of range.
        public NotesDocument GetNthDocument(int n)
        {
            return n >= 1 && n <= docs.Count ? docs[n - 1] : null;
        }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase db;
        private readonly List<NotesItem> items = new List<NotesItem>();
        private readonly List<string> folders = new List<string>();
        private bool saved;

        internal NotesDocument(NotesDatabase db, XElement xml)
        {
            this.db = db;
            if (xml == null)
                return;
            saved = true;
            foreach (XElement i in xml.Elements("item"))
                items.Add(NotesItem.FromXml(i));
            folders.AddRange(xml.Elements("folder").Select(f => f.Value));
        }

        public NotesItem ReplaceItemValue(string name, object value)
        {
            RemoveItem(name);
            NotesItem item = new NotesItem(name, value);
            items.Add(item);
            return item;
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            RemoveItem(name);
            NotesRichTextItem item = new NotesRichTextItem(name);
            items.Add(item);
            return item;
        }

        public void RemoveItem(string name)
        {
            items.RemoveAll(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public object[] GetItemValue(string name)
        {
            NotesItem item = items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            return item == null ? new object[0] : item.Values;
        }

        public void PutInFolder(string folderName, bool createOnFail)
        {
            if (!folders.Contains(folderName))
                folders.Add(folderName);
            if (saved)
                db.Write();
        }

        public bool Save(bool force, bool createResponse, bool markRead = false)
        {
            if (!saved)
                db.documents.Add(this);
            saved = true;
            db.Write();
            return true;
        }

        internal XElement ToXml()
        {
            return new XElement("document", items.Select(i => i.ToXml()), folders.Select(f => new XElement("folder", f)));
        }
    }

    public class NotesItem
    {
        protected readonly List<object> values = new List<object>();

        internal NotesItem(string name, object value)
        {
            Name = name;
            if (value is Array a)
                values.AddRange(a.Cast<object>());
            else if (value != null)
                values.Add(value);
        }

        public string Name { get; private set; }

        public virtual object[] Values
        {
            get { return values.ToArray(); }
        }

        public string Text
        {
            get { return string.Join(";", Values.Select(Format)); }
        }

        private static string Format(object v)
        {
            if (v is DateTime d)
                return d.ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static string TypeOf(object v)
        {
            if (v is DateTime)
                return "datetime";
            return v is string ? "text" : "number";
        }

        internal virtual XElement ToXml()
        {
            return new XElement("item", new XAttribute("name", Name), new XAttribute("type", values.Count > 0 ? TypeOf(values[0]) : "text"),
                values.Select(v => new XElement("value", Format(v))));
        }

        internal static NotesItem FromXml(XElement x)
        {
            string name = (string)x.Attribute("name");
            string type = (string)x.Attribute("type");
            if (type == "richtext")
                return new NotesRichTextItem(name, x);
            List<object> vals = new List<object>();
            foreach (XElement v in x.Elements("value"))
            {
                if (type == "datetime")
                    vals.Add(DateTime.Parse(v.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
                else if (type == "number")
                    vals.Add(double.Parse(v.Value, CultureInfo.InvariantCulture));
                else
                    vals.Add(v.Value);
            }
            return new NotesItem(name, vals.ToArray());
        }
    }

    public class NotesRichTextItem : NotesItem
    {
        private string text = "";
        private readonly List<NotesEmbeddedObject> embedded = new List<NotesEmbeddedObject>();

        internal NotesRichTextItem(string name) : base(name, null)
        {
        }

        internal NotesRichTextItem(string name, XElement x) : base(name, null)
        {
            text = string.Concat(x.Elements("value").Select(v => v.Value));
            foreach (XElement a in x.Elements("attachment"))
                embedded.Add(new NotesEmbeddedObject((string)a.Attribute("name"), Convert.FromBase64String(a.Value)));
        }

        public override object[] Values
        {
            get { return new object[] { text }; }
        }

        public void AppendText(string s)
        {
            text += s;
        }

        public void AddNewLine(int count)
        {
            for (int i = 0; i < count; i++)
                text += Environment.NewLine;
        }

        // Only attachments are kept: the file's bytes go into the database under its file name.
        public NotesEmbeddedObject EmbedObject(EMBED_TYPE type, string className, string source, string name)
        {
            if (type != EMBED_TYPE.EMBED_ATTACHMENT || !File.Exists(source))
                throw new COMException("Cannot embed " + source);
            NotesEmbeddedObject o = new NotesEmbeddedObject(source.Substring(Math.Max(source.LastIndexOf('\\'), source.LastIndexOf('/')) + 1), File.ReadAllBytes(source));
            embedded.Add(o);
            return o;
        }

        internal override XElement ToXml()
        {
            return new XElement("item", new XAttribute("name", Name), new XAttribute("type", "richtext"), new XElement("value", text),
                embedded.Select(o => new XElement("attachment", new XAttribute("name", o.Name), Convert.ToBase64String(o.data))));
        }
    }

    public class NotesEmbeddedObject
    {
        internal readonly byte[] data;

        internal NotesEmbeddedObject(string name, byte[] data)
        {
            Name = name;
            this.data = data;
        }

        public string Name { get; private set; }
    }
}
