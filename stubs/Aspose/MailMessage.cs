// Stand-in for Aspose.Email's MailMessage, MailAddress, Attachment and SaveOptions: a MailMessage wraps a
// MimeKit.MimeMessage and reads its fields from it; saving writes the MIME message (EML, MHTML), EMLX framing
// (byte count, MIME message, property list) or the HTML body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        private readonly MimeMessage mime;

        private MailMessage(MimeMessage m) { mime = m; }

        internal MimeMessage ToMime() { return mime; }

        internal static MailMessage FromMime(MimeMessage m) { return m == null ? null : new MailMessage(m); }

        /// <summary>
        /// Subject, From, To, CC and Date are read-only here and are read from the wrapped MIME
        /// message, whereas in Aspose.Email they can be set as well.
        /// </summary>
        public string Subject { get { return mime.Subject ?? string.Empty; } }

        public MailAddressCollection From { get { return MailAddressCollection.Of(mime.From); } }

        public MailAddressCollection To { get { return MailAddressCollection.Of(mime.To); } }

        public MailAddressCollection CC { get { return MailAddressCollection.Of(mime.Cc); } }

        public DateTime Date { get { return mime.Date.DateTime; } }

        /// <summary>
        /// Each get builds a new list from the MIME attachments, so adding to it or removing from
        /// it leaves the message unchanged, unlike Aspose.Email, where Attachments is the message's
        /// own collection.
        /// </summary>
        public AttachmentCollection Attachments
        {
            get
            {
                var list = new AttachmentCollection();
                foreach (MimeEntity e in mime.Attachments)
                    list.Add(new Attachment(e));
                return list;
            }
        }

        public void Save(string path, SaveOptions options)
        {
            if (options.Kind == "html")
                File.WriteAllText(path, mime.HtmlBody ?? "<html><body><pre>" + WebUtility.HtmlEncode(mime.TextBody ?? "") + "</pre></body></html>");
            else if (options.Kind == "emlx")
            {
                using (var body = new MemoryStream())
                using (var file = File.Create(path))
                {
                    mime.WriteTo(FormatOptions.Default, body);
                    byte[] head = System.Text.Encoding.ASCII.GetBytes(body.Length + "\n");
                    byte[] plist = System.Text.Encoding.ASCII.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">\n<dict>\n\t<key>flags</key>\n\t<integer>0</integer>\n</dict>\n</plist>\n");
                    file.Write(head, 0, head.Length);
                    body.WriteTo(file);
                    file.Write(plist, 0, plist.Length);
                }
            }
            else
                mime.WriteTo(path);
        }
    }

    public class SaveOptions
    {
        internal readonly string Kind;
        private SaveOptions(string kind) { Kind = kind; }
        public static SaveOptions DefaultEml { get { return new SaveOptions("eml"); } }
        public static SaveOptions DefaultEmlx { get { return new SaveOptions("emlx"); } }
        public static SaveOptions DefaultMhtml { get { return new SaveOptions("mhtml"); } }
        public static SaveOptions DefaultHtml { get { return new SaveOptions("html"); } }
    }

    public class MailAddress
    {
        public MailAddress(string address) : this(address, null) { }

        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName ?? string.Empty;
        }

        public string Address { get; }

        public string DisplayName { get; }

        public string User { get { int at = Address.LastIndexOf('@'); return at < 0 ? Address : Address.Substring(0, at); } }

        public override string ToString()
        {
            return DisplayName.Length == 0 ? Address : "\"" + DisplayName + "\" <" + Address + ">";
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        internal static MailAddressCollection Of(InternetAddressList list)
        {
            var result = new MailAddressCollection();
            foreach (MailboxAddress m in list.Mailboxes)
                result.Add(new MailAddress(m.Address, m.Name));
            return result;
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(a => a.ToString()));
        }
    }

    public class AttachmentCollection : List<Attachment>
    {
    }

    public class Attachment
    {
        private readonly MimeEntity entity;

        internal Attachment(MimeEntity e) { entity = e; }

        public string Name
        {
            get
            {
                string name = entity.ContentDisposition?.FileName ?? entity.ContentType.Name;
                if (name == null && entity is MessagePart mp)
                    name = (mp.Message?.Subject ?? "message") + ".eml";
                return name;
            }
        }

        public Aspose.Email.Mime.ContentType ContentType { get { return new Aspose.Email.Mime.ContentType(entity.ContentType.MimeType); } }

        public void Save(string path)
        {
            using (var stream = File.Create(path))
                WriteContent(entity, stream);
        }

        internal static void WriteContent(MimeEntity e, Stream stream)
        {
            if (e is MimePart part)
                part.Content?.DecodeTo(stream);
            else if (e is MessagePart mp)
                mp.Message.WriteTo(stream);
            else
                e.WriteTo(stream, true);
        }
    }
}

namespace Aspose.Email.Mime
{
    public class ContentType
    {
        public ContentType(string mediaType) { MediaType = mediaType; }

        public string MediaType { get; }
    }
}
