// Stand-in for MailBee.NET's IMAP component (MailBee.ImapMail), the message it uploads (MailBee.Mime) and its global licence key, on
// MailKit. The key in src is a placeholder and no key is checked here, so the Imap refuses to
// start: Connect throws as MailBee's licence failure would. The members behind it are real IMAP
// calls on MailKit (they fail while there is no connection).
using System;
using StubSupport;

namespace MailBee
{
    public static class Global
    {
        public static string LicenseKey { get; set; }
    }
}

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MimeKit.MimeMessage Mime { get; private set; }

        public bool LoadMessage(string filename)
        {
            Mime = MimeKit.MimeMessage.Load(filename);
            return true;
        }
    }
}

namespace MailBee.ImapMail
{
    public class FolderCollection
    {
        internal FolderCollection(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public class Logger
    {
        public bool Enabled { get; set; }
        public string Filename { get; set; }
        public long MaxSize { get; set; }
    }

    public class Imap
    {
        readonly ImapSession session = new ImapSession();

        public Logger Log { get; } = new Logger();

        public bool Connect(string serverName, int port)
        {
            throw new InvalidOperationException("MailBee.NET IMAP: the license key is not valid (MailBee.Global.LicenseKey).");
        }

        public bool Login(string accountName, string password)
        {
            session.Login(accountName, password);
            return true;
        }

        public string GetFolderDelimiter()
        {
            return session.Delimiter;
        }

        public bool SelectFolder(string folderName)
        {
            session.Select(folderName);
            return true;
        }

        public FolderCollection DownloadFolders(bool subscribedOnly, string parentFolderName, string folderName)
        {
            return new FolderCollection(session.CountFolders(subscribedOnly, folderName));
        }

        public bool CreateFolder(string folderName)
        {
            session.Create(folderName);
            return true;
        }

        public bool UploadMessage(MailBee.Mime.MailMessage msg, string folderName)
        {
            session.Append(folderName, msg.Mime);
            return true;
        }

        public bool Disconnect()
        {
            session.Disconnect();
            return true;
        }
    }
}
