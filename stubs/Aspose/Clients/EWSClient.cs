// Stand-in for Aspose.Email's Exchange Web Services client (Aspose.Email.Clients.Exchange and
// .Exchange.WebService), with OAuthNetworkCredential and the Contact that GetMailboxes returns.
// No Exchange server can be had, so the "server" is a local folder named by the environment
// variable WELNELIX_EWS_STORE:
//   - every subfolder of the store is one mailbox, named by its SMTP address (bob@example.com);
//   - inside a mailbox, folders are subfolders and messages are .eml files; the mailbox folder
//     itself is the root (RootUri, also reached as "msgfolderroot"), and the well-known folders
//     Inbox, Deleted Items, Drafts, Sent Items, Outbox, Journal, Calendar, Contacts, Notes and
//     Tasks are made when the mailbox info is read;
//   - a password sign-in succeeds only when the user name (or user@domain when a domain is given)
//     names a mailbox, case ignored, and the password equals the text of that mailbox's file
//     ".password"; an OAuthNetworkCredential succeeds only when its token equals the text of a
//     mailbox's file ".token" (one trailing line break ignored). Anything else throws, as a
//     refused sign-in would; so does a missing store.
//   - ImpersonateUser and GetMailboxInfo(address) need a mailbox of that name in the store.
// Folder URIs are "ews:<mailbox>/<folder path>". Folder names are split at '/' and '\' alike.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Mapi;
using Aspose.Email.PersonalInfo;

namespace Aspose.Email.Clients
{
    public class OAuthNetworkCredential : NetworkCredential
    {
        public OAuthNetworkCredential(string accessToken)
        {
            AccessToken = accessToken;
        }

        internal string AccessToken { get; }
    }
}

namespace Aspose.Email.PersonalInfo
{
    public class Contact
    {
        public string DisplayName { get; set; }
        public List<MailAddress> EmailAddresses { get; } = new List<MailAddress>();
    }
}

namespace Aspose.Email.Clients.Exchange
{
    public enum ExchangeFolderType { Appointment, Contact }

    public class ExchangeFolderInfo
    {
        public string Uri { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class ExchangeMailboxInfo
    {
        public string RootUri { get; internal set; }
        public string InboxUri { get; internal set; }
        public string DeletedItemsUri { get; internal set; }
        public string DraftsUri { get; internal set; }
        public string SentItemsUri { get; internal set; }
        public string OutboxUri { get; internal set; }
        public string JournalUri { get; internal set; }
        public string CalendarUri { get; internal set; }
        public string ContactsUri { get; internal set; }
        public string NotesUri { get; internal set; }
        public string TasksUri { get; internal set; }
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice { SmtpAddress }

    public interface IEWSClient : IDisposable
    {
        bool UseSlashAsFolderSeparator { get; set; }
        ExchangeMailboxInfo GetMailboxInfo();
        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);
        void ImpersonateUser(ItemChoice choice, string address);
        Contact[] GetMailboxes();
        ExchangeFolderInfo GetFolderInfo(string folderUri);
        bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folder);
        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName);
        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName, ExchangeFolderType folderType);
        string AppendMessage(string folderUri, MailMessage message);
        string AppendMessage(string folderUri, MapiMessage message);
    }

    public static class EWSClient
    {
        /// <summary>
        /// Every overload in this stub ignores mailboxUri and reads the local folder store instead,
        /// whereas the real client connects to the Exchange server at that address.
        /// </summary>
        public static IEWSClient GetEWSClient(string mailboxUri, NetworkCredential credentials)
        {
            OAuthNetworkCredential oauth = credentials as OAuthNetworkCredential;
            if (oauth == null)
                return GetEWSClient(mailboxUri, credentials.UserName, credentials.Password, credentials.Domain);
            foreach (string dir in Directory.GetDirectories(StoreClient.Store()))
                if (oauth.AccessToken != null && StoreClient.Secret(dir, ".token") == oauth.AccessToken)
                    return new StoreClient(Path.GetFileName(dir));
            throw new WebException("The request failed with HTTP status 401: Unauthorized.");
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password)
        {
            return GetEWSClient(mailboxUri, username, password, null);
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain)
        {
            foreach (string name in new[] { username, string.IsNullOrEmpty(domain) ? null : username + "@" + domain })
            {
                string dir = StoreClient.MailboxDir(name);
                if (dir != null && password != null && StoreClient.Secret(dir, ".password") == password)
                    return new StoreClient(Path.GetFileName(dir));
            }
            throw new WebException("The request failed with HTTP status 401: Unauthorized.");
        }
    }

    internal class StoreClient : IEWSClient
    {
        const string Scheme = "ews:";
        static readonly string[] WellKnown = { "Inbox", "Deleted Items", "Drafts", "Sent Items", "Outbox", "Journal", "Calendar", "Contacts", "Notes", "Tasks" };
        string current;

        internal StoreClient(string mailbox)
        {
            current = mailbox;
        }

        /// <summary>
        /// This stub only stores the flag: Split always treats both '/' and '\' as separators. The
        /// real client uses this flag to decide whether '/' splits folder names.
        /// </summary>
        public bool UseSlashAsFolderSeparator { get; set; }

        internal static string Store()
        {
            string store = Environment.GetEnvironmentVariable("WELNELIX_EWS_STORE");
            if (string.IsNullOrEmpty(store) || !Directory.Exists(store))
                throw new WebException("Unable to connect to the remote server (WELNELIX_EWS_STORE is not an existing folder).");
            return store;
        }

        internal static string MailboxDir(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return Directory.GetDirectories(Store()).FirstOrDefault(d => string.Equals(Path.GetFileName(d), name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        internal static string Secret(string dir, string file)
        {
            string path = Path.Combine(dir, file);
            if (!File.Exists(path))
                return null;
            string text = File.ReadAllText(path);
            return text.EndsWith("\r\n") ? text.Substring(0, text.Length - 2) : text.EndsWith("\n") ? text.Substring(0, text.Length - 1) : text;
        }

        static string[] Split(string path)
        {
            return path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static string Existing(string mailbox)
        {
            string dir = MailboxDir(mailbox);
            if (dir == null)
                throw new InvalidOperationException("The SMTP address has no mailbox associated with it: " + mailbox);
            return dir;
        }

        // Returns the mailbox name and the folder's path parts for a folder URI.
        (string, string[]) Parse(string uri)
        {
            if (uri == "msgfolderroot")
                return (current, new string[0]);
            if (uri == null || !uri.StartsWith(Scheme))
                throw new InvalidOperationException("The specified folder could not be found in the store: " + uri);
            string rest = uri.Substring(Scheme.Length);
            int slash = rest.IndexOf('/');
            string mailbox = slash < 0 ? rest : rest.Substring(0, slash);
            return (Path.GetFileName(Existing(mailbox)), slash < 0 ? new string[0] : Split(rest.Substring(slash + 1)));
        }

        static string DirOf(string mailbox, string[] parts)
        {
            return Path.Combine(new[] { Existing(mailbox) }.Concat(parts).ToArray());
        }

        static ExchangeFolderInfo Info(string mailbox, string[] parts)
        {
            return new ExchangeFolderInfo { Uri = Scheme + mailbox + "/" + string.Join("/", parts), DisplayName = parts.Length == 0 ? mailbox : parts[parts.Length - 1] };
        }

        public ExchangeMailboxInfo GetMailboxInfo()
        {
            return GetMailboxInfo(current);
        }

        public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
        {
            string dir = Existing(mailboxAddress);
            string name = Path.GetFileName(dir);
            foreach (string f in WellKnown)
                Directory.CreateDirectory(Path.Combine(dir, f));
            Func<string, string> u = f => Info(name, f == null ? new string[0] : new[] { f }).Uri;
            return new ExchangeMailboxInfo
            {
                RootUri = u(null), InboxUri = u("Inbox"), DeletedItemsUri = u("Deleted Items"), DraftsUri = u("Drafts"),
                SentItemsUri = u("Sent Items"), OutboxUri = u("Outbox"), JournalUri = u("Journal"), CalendarUri = u("Calendar"),
                ContactsUri = u("Contacts"), NotesUri = u("Notes"), TasksUri = u("Tasks")
            };
        }

        public void ImpersonateUser(ItemChoice choice, string address)
        {
            current = Path.GetFileName(Existing(address));
        }

        public Contact[] GetMailboxes()
        {
            return Directory.GetDirectories(Store()).Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .Select(n => { Contact c = new Contact { DisplayName = n }; c.EmailAddresses.Add(new MailAddress(n)); return c; }).ToArray();
        }

        public ExchangeFolderInfo GetFolderInfo(string folderUri)
        {
            var (mailbox, parts) = Parse(folderUri);
            if (!Directory.Exists(DirOf(mailbox, parts)))
                throw new InvalidOperationException("The specified folder could not be found in the store: " + folderUri);
            return Info(mailbox, parts);
        }

        public bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folder)
        {
            var (mailbox, parts) = Parse(parentFolderUri);
            parts = parts.Concat(Split(folderName)).ToArray();
            folder = Directory.Exists(DirOf(mailbox, parts)) ? Info(mailbox, parts) : null;
            return folder != null;
        }

        public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName)
        {
            var (mailbox, parts) = Parse(parentFolderUri);
            if (!Directory.Exists(DirOf(mailbox, parts)))
                throw new InvalidOperationException("The specified folder could not be found in the store: " + parentFolderUri);
            parts = parts.Concat(Split(folderName)).ToArray();
            string dir = DirOf(mailbox, parts);
            if (Directory.Exists(dir))
                throw new InvalidOperationException("A folder with the specified name already exists: " + folderName);
            Directory.CreateDirectory(dir);
            return Info(mailbox, parts);
        }

        /// <summary>
        /// This stub ignores the folder type and makes a plain folder. The real client creates a
        /// folder of the given kind, such as a calendar or contacts folder.
        /// </summary>
        public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName, ExchangeFolderType folderType)
        {
            return CreateFolder(parentFolderUri, folderName);
        }

        public string AppendMessage(string folderUri, MailMessage message)
        {
            return Write(folderUri, message.ToMime());
        }

        public string AppendMessage(string folderUri, MapiMessage message)
        {
            return Write(folderUri, message.ToMime());
        }

        string Write(string folderUri, MimeKit.MimeMessage mime)
        {
            var (mailbox, parts) = Parse(folderUri);
            string dir = DirOf(mailbox, parts);
            if (!Directory.Exists(dir))
                throw new InvalidOperationException("The specified folder could not be found in the store: " + folderUri);
            int n = Directory.GetFiles(dir, "*.eml").Length + 1;
            while (File.Exists(Path.Combine(dir, n + ".eml")))
                n++;
            mime.WriteTo(Path.Combine(dir, n + ".eml"));
            return Info(mailbox, parts).Uri.TrimEnd('/') + "/" + n + ".eml";
        }

        public void Dispose()
        {
        }
    }
}
