// Stand-in for Chilkat's Imap on MailKit. UnlockComponent always refuses (no key is valid here);
// the members behind it do real IMAP work and report failure as false, as Chilkat's do.
using System;
using StubSupport;

namespace Chilkat
{
    public class Imap
    {
        readonly ImapSession session = new ImapSession();

        public bool Ssl { get; set; }
        public int Port { get; set; } = 143;

        public string SeparatorChar { get { return session.Delimiter; } }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool Connect(string domainName)
        {
            return Try(() => session.Connect(domainName, Port, Ssl));
        }

        public bool Login(string login, string password)
        {
            return Try(() => session.Login(login, password));
        }

        public bool CreateMailbox(string mailbox)
        {
            return Try(() => session.Create(mailbox));
        }

        public bool AppendMime(string mailbox, string mimeText)
        {
            return Try(() => session.Append(mailbox, MimeKit.MimeMessage.Load(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(mimeText)))));
        }

        public bool Disconnect()
        {
            return Try(session.Disconnect);
        }

        static bool Try(Action action)
        {
            try { action(); return true; }
            catch (Exception) { return false; }
        }
    }
}
