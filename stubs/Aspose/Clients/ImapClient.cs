// Stand-in for Aspose.Email's IMAP client (Aspose.Email.Clients.Imap) on MailKit: the client built
// with host, port, user and password connects and signs in at its first call, as the caller
// expects; folders and uploads are real IMAP commands on the server.
using System;
using Aspose.Email.Mapi;
using StubSupport;

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        public string Name { get; internal set; }
    }

    public class ImapClient : IDisposable
    {
        readonly string host, user, password;
        readonly int port;
        readonly ImapSession session = new ImapSession();

        public ImapClient(string host, int port, string username, string password)
        {
            this.host = host;
            this.port = port;
            this.user = username;
            this.password = password;
        }

        public int Timeout { get { return session.Timeout; } set { session.Timeout = value; } }

        ImapSession Open()
        {
            if (!session.IsConnected)
            {
                session.Connect(host, port, false);
                session.Login(user, password);
            }
            return session;
        }

        public string Delimiter { get { return Open().Delimiter; } }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            if (Open().Find(folderName) == null)
                throw new InvalidOperationException("Folder not found: " + folderName);
            return new ImapFolderInfo { Name = folderName };
        }

        public bool ExistFolder(string folderName)
        {
            return Open().Find(folderName) != null;
        }

        public void CreateFolder(string folderName)
        {
            Open().Create(folderName);
        }

        public string AppendMessage(string folderName, MailMessage message)
        {
            return Open().Append(folderName, message.ToMime());
        }

        public string AppendMessage(string folderName, MapiMessage message)
        {
            return Open().Append(folderName, message.ToMime());
        }

        public void Dispose()
        {
            session.Dispose();
        }
    }
}

namespace Aspose.Email.Clients.Pop3
{
    // src only names this namespace in a using directive; no POP3 member is called.
    internal static class Pop3Namespace { }
}
