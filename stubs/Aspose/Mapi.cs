// Stand-in for Aspose.Email.Mapi: MapiMessage wraps a MimeKit.MimeMessage (Save writes an Outlook MSG through MsgKit),
// its attachments are the message's non-body MIME parts; MapiContact and MapiCalendar are plain holders of the fields the program reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType { PlainText, Html, Rtf }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
    }

    public class MapiProperty
    {
        private readonly string value;
        internal MapiProperty(string v) { value = v; }
        public string GetString() { return value; }
    }

    public abstract class MapiMessageItemBase
    {
        public virtual string Subject { get; set; }
        public virtual string Body { get; set; }
        public virtual string BodyHtml { get; set; }
        public virtual BodyContentType BodyType { get; set; }
        public virtual MapiAttachmentCollection Attachments { get; } = new MapiAttachmentCollection();
    }

    public class MapiMessage : MapiMessageItemBase
    {
        private readonly MimeMessage mime;

        private MapiMessage(MimeMessage m) { mime = m; }

        internal MimeMessage ToMime() { return mime; }

        internal static MapiMessage FromMime(MimeMessage m) { return m == null ? null : new MapiMessage(m); }

        public static MapiMessage FromMailMessage(MailMessage message) { return FromMime(message.ToMime()); }

        public MailMessage ToMailMessage() { return MailMessage.FromMime(mime); }

        public void Save(string path)
        {
            MailboxAddress from = mime.From.Mailboxes.FirstOrDefault();
            using (var email = new MsgKit.Email(new MsgKit.Sender(from?.Address, from?.Name), mime.Subject))
            {
                foreach (MailboxAddress m in mime.To.Mailboxes)
                    email.Recipients.AddTo(m.Address, m.Name);
                foreach (MailboxAddress m in mime.Cc.Mailboxes)
                    email.Recipients.AddCc(m.Address, m.Name);
                email.BodyText = mime.TextBody;
                email.BodyHtml = mime.HtmlBody;
                email.SentOn = mime.Date.UtcDateTime;
                foreach (MapiAttachment a in Attachments)
                {
                    var stream = new MemoryStream();
                    Attachment.WriteContent(a.entity, stream);
                    stream.Position = 0;
                    email.Attachments.Add(stream, a.LongFileName);
                }
                email.Save(path);
            }
        }

        /// <summary>
        /// Subject, Body, BodyHtml and BodyType override only the getter, so a set goes to the base
        /// class's backing field and the value read back stays the one from the MIME message; in
        /// Aspose.Email these setters change the message.
        /// </summary>
        public override string Subject { get { return mime.Subject ?? string.Empty; } }

        public override string Body { get { return mime.TextBody ?? string.Empty; } }

        public override string BodyHtml { get { return mime.HtmlBody ?? string.Empty; } }

        public override BodyContentType BodyType { get { return mime.HtmlBody != null ? BodyContentType.Html : BodyContentType.PlainText; } }

        public string DisplayTo
        {
            get { return string.Join("; ", mime.To.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name)); }
        }

        public DateTime DeliveryTime { get { return mime.Date.DateTime; } }

        /// <summary>
        /// Each get builds a new list from the body parts, so Add or Remove on it leaves the
        /// message unchanged, unlike Aspose.Email, where Attachments is the message's own
        /// collection.
        /// </summary>
        public override MapiAttachmentCollection Attachments
        {
            get
            {
                var list = new MapiAttachmentCollection();
                foreach (MimeEntity e in mime.BodyParts)
                {
                    if (e is TextPart t && !t.IsAttachment && (t.IsPlain || t.IsHtml))
                        continue;
                    list.Add(new MapiAttachment(e));
                }
                return list;
            }
        }
    }

    public class MapiAttachmentCollection : List<MapiAttachment>
    {
    }

    public class MapiAttachment
    {
        internal readonly MimeEntity entity;

        internal MapiAttachment(MimeEntity e)
        {
            entity = e;
            LongFileName = e.ContentDisposition?.FileName ?? e.ContentType.Name;
            if (LongFileName == null && e is MessagePart mp)
                LongFileName = (mp.Message?.Subject ?? "message") + ".eml";
            // Only the content ID is stored, and only under the Unicode tag, so looking up
            // PR_ATTACH_CONTENT_ID or any other tag through the Dictionary indexer throws
            // KeyNotFoundException; Aspose.Email fills the collection with the attachment's MAPI
            // properties.
            if (e.ContentId != null)
                Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W] = new MapiProperty(e.ContentId);
        }

        public string LongFileName { get; }

        public string FileName { get { return LongFileName; } }

        public string DisplayName { get { return LongFileName; } }

        public string Extension
        {
            get
            {
                string ext = LongFileName == null ? "" : Path.GetExtension(LongFileName);
                return ext.Length == 0 ? null : ext.Substring(1);
            }
        }

        public string MimeTag { get { return entity.ContentType.MimeType; } }

        public Dictionary<long, MapiProperty> Properties { get; } = new Dictionary<long, MapiProperty>();

        public void Save(string path)
        {
            using (var stream = File.Create(path))
                Attachment.WriteContent(entity, stream);
        }
    }

    public class MapiContact : MapiMessageItemBase
    {
        public MapiContactNameInfo NameInfo { get; set; } = new MapiContactNameInfo();
        public MapiContactProfessionalInfo ProfessionalInfo { get; set; } = new MapiContactProfessionalInfo();
        public MapiContactPhysicalAddresses PhysicalAddresses { get; set; } = new MapiContactPhysicalAddresses();
        public MapiContactTelephones Telephones { get; set; } = new MapiContactTelephones();
        public MapiContactElectronicAddresses ElectronicAddresses { get; set; } = new MapiContactElectronicAddresses();
        public MapiContactPersonalInfo PersonalInfo { get; set; } = new MapiContactPersonalInfo();
    }

    public class MapiContactNameInfo
    {
        public string DisplayNamePrefix { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string Generation { get; set; }
    }

    public class MapiContactProfessionalInfo
    {
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
        public string Title { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class MapiContactPhysicalAddresses
    {
        public MapiContactPhysicalAddress WorkAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress HomeAddress { get; set; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactTelephones
    {
        public string BusinessTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddresses
    {
        public MapiContactElectronicAddress Email1 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress BusinessFax { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress HomeFax { get; set; } = new MapiContactElectronicAddress();
    }

    public class MapiContactPersonalInfo
    {
        public string Gender { get; set; }
        public string Notes { get; set; }
    }

    public class MapiCalendar : MapiMessageItemBase
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsAllDay { get; set; }
        public bool ReminderSet { get; set; }
        public string ReminderFileParameter { get; set; }
        public string Billing { get; set; }
        public string[] Categories { get; set; }
        public string Location { get; set; }
        public string Mileage { get; set; }
    }
}
