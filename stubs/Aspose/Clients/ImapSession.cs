// Shared IMAP session on MailKit for the IMAP stand-ins (Aspose.Email's ImapClient, Chilkat's Imap,
// MailBee's Imap). When WELNELIX_IMAP_HOST is set, Connect goes to that host in place of the one it is
// given. A server certificate that cannot be verified is accepted only when the host connected to is
// 127.0.0.1, ::1 or localhost. Folder paths are full names with the server's own separator.
using System;
using System.Net.Security;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace StubSupport
{
    internal sealed class ImapSession : IDisposable
    {
        readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();

        public int Timeout { get { return client.Timeout; } set { client.Timeout = value; } }
        public bool IsConnected { get { return client.IsConnected; } }

        public void Connect(string host, int port, bool ssl)
        {
            host = Environment.GetEnvironmentVariable("WELNELIX_IMAP_HOST") ?? host;
            bool local = host == "127.0.0.1" || host == "::1" || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase);
            client.ServerCertificateValidationCallback = (s, c, ch, e) => e == SslPolicyErrors.None || local;
            client.Connect(host, port, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.Auto);
        }

        public void Login(string user, string password)
        {
            client.Authenticate(user, password);
        }

        public string Delimiter { get { return client.PersonalNamespaces[0].DirectorySeparator.ToString(); } }

        public IMailFolder Find(string path)
        {
            try { return client.GetFolder(path); }
            catch (FolderNotFoundException) { return null; }
        }

        // Creates the missing folders along the path; fails when the last one already exists.
        public IMailFolder Create(string path)
        {
            IMailFolder parent = client.GetFolder(client.PersonalNamespaces[0]);
            char sep = client.PersonalNamespaces[0].DirectorySeparator;
            string[] parts = path.Split(sep);
            string full = string.Empty;
            for (int i = 0; i < parts.Length; i++)
            {
                full = i == 0 ? parts[0] : full + sep + parts[i];
                IMailFolder existing = Find(full);
                if (existing != null && i == parts.Length - 1)
                    throw new InvalidOperationException("Folder already exists: " + path);
                parent = existing ?? parent.Create(parts[i], true);
            }
            return parent;
        }

        public string Append(string path, MimeMessage message)
        {
            IMailFolder folder = Find(path);
            if (folder == null)
                throw new FolderNotFoundException(path);
            UniqueId? uid = folder.Append(new AppendRequest(message, MessageFlags.None));
            return uid.HasValue ? uid.Value.ToString() : string.Empty;
        }

        public void Select(string path)
        {
            IMailFolder folder = Find(path);
            if (folder == null)
                throw new FolderNotFoundException(path);
            folder.Open(FolderAccess.ReadWrite);
        }

        public int CountFolders(bool subscribedOnly, string name)
        {
            int n = 0;
            foreach (IMailFolder f in client.GetFolders(client.PersonalNamespaces[0], StatusItems.None, subscribedOnly))
                if (f.FullName == name)
                    n++;
            return n;
        }

        public void Disconnect()
        {
            if (client.IsConnected)
                client.Disconnect(true);
        }

        public void Dispose()
        {
            Disconnect();
            client.Dispose();
        }
    }
}
