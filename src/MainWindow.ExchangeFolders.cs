/*
 * Connects to Exchange Web Services and makes sure the destination mailbox folder exists, and
 * separately writes a message's attachments to disk. ConnectAndEnsureFolder disposes the previous
 * client and silently acquires an OAuth token through the MSAL application. It then builds a new
 * EWS client, optionally impersonates another mailbox, and maps the source folder path onto a
 * well-known mailbox folder or a subfolder beneath one, creating that subfolder when FolderExists
 * finds none; the result returns through the ref folderInfo. It replaces the shared Client,
 * oauthCredential and mailboxInfo fields, so any later use of them sees the connection made by the
 * latest call. SaveAttachments does not depend on it: it writes each MAPI attachment under
 * exportBasePath and sets the shared attachmentsSaved flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Microsoft.Identity.Client;

namespace WelneLix
{
    public partial class MainWindow: Form
    {
        // Create or check destination mailbox folders...
        #region ConnectAndEnsureFolder
        void ConnectAndEnsureFolder(int matchType, string impersonationAddress, ref ExchangeFolderInfo folderInfo, string sourceFolder, string destinationFolder, bool regional_date_format_en_us, bool regional_date_format_en_uk, bool regional_date_format_en_it, bool en_150_preproccess, bool en_140_preproccess, bool en_130_preproccess)
        {            
            // Every handler in this method only rethrows, so any failure in token acquisition,
            // mailbox lookup or folder lookup and creation leaves the method and reaches the
            // caller.
            try
            {
                // The previous client is disposed before a new one is built on each call; any
                // exception here is ignored, including the NullReferenceException raised when no
                // client exists yet.
                try
                {
                    Client.Dispose();
                }
                catch
                {                    
                }

	            // The single .default scope asks Exchange Online for the permissions already
	            // granted to the application.
	            string[] scopes = new string[] { "https://outlook.office365.com/.default" };
	            // Result blocks the calling thread until MSAL has read its cached accounts; a
	            // failure arrives wrapped in an AggregateException.
	            var accounts = authApplication.GetAccountsAsync().Result;
	            // Force refresh makes every connection request a new token rather than reuse a
	            // cached one; if no account is cached, FirstOrDefault passes null and the silent
	            // call throws, which the outer catch passes to the caller.
	            var result = authApplication.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result;
	            // Only the access token string is carried forward into the credential built on the
	            // next line.
	            var authHeader = result.AccessToken;
	            oauthCredential = new Aspose.Email.Clients.OAuthNetworkCredential(authHeader);
	            // defaultTenantId is passed where GetEWSClient takes the address of the service to
	            // connect to.
	            if (oauthCredential != null) Client = EWSClient.GetEWSClient(defaultTenantId, oauthCredential);
                else  Client = EWSClient.GetEWSClient(defaultTenantId, credentialsTextBox.Text, passwordTextBox.Text);
                // Folder paths built below use "\\" after conversion, so the client splits them
                // at "\\", not at "/".
                Client.UseSlashAsFolderSeparator = false;
                // The signed-in account's mailbox info supplies the well-known folder URIs, such
                // as Inbox, Calendar and Root, that every branch below uses as parents.
                mailboxInfo = Client.GetMailboxInfo(credentialsTextBox.Text);

                // Impersonation runs only when all-mailboxes mode is checked and matchType is 11
                // or 23; otherwise mailboxInfo stays that of the account named in
                // credentialsTextBox.
                if (allMailboxesCheckBox.Checked && (matchType == 11 || matchType == 23))
                {                    
                    // An impersonation address equal to this fixed literal is skipped, which
                    // leaves mailboxInfo on the signed-in account.
                    if (impersonationAddress != "+ vbclsReadMapiPSTMSG.cstr_Untitled")
                    {
                        try
                        {                            
                            try
                            {
                                // A failed impersonation is ignored and the mailbox info lookup
                                // still runs for that address; if that also fails, the error
                                // goes to the caller.
                                Client.ImpersonateUser(ItemChoice.SmtpAddress, impersonationAddress);
                            }
                            catch (Exception)
                            {                                
                            }

                            // On success, mailboxInfo now describes the target mailbox, so every
                            // folder below is found or created there rather than in the signed-in
                            // account.
                            mailboxInfo = Client.GetMailboxInfo(impersonationAddress);
                        }
                        catch
                        {                            
                            throw;
                        }
                    }
                }


                ExchangeFolderInfo _exchangeFolderInfo1 = new ExchangeFolderInfo();
                try
                {
                    // dpath keeps the original slash-separated source path for prefix matching.
                    // destinationFolder is reset to the same path, so the value the caller passed
                    // in is replaced.
                    string dpath = sourceFolder;
                    destinationFolder = sourceFolder;
                    // The well-known-folder mapping runs only when compressCheckBox is checked and
                    // matchType is 11 or 24; in every other case the else branch nests the source
                    // path under localRootPath.
                    if (compressCheckBox.Checked && (matchType == 11 || matchType == 24))
                    {
                        // Default labels a source path may begin with. The branches below match
                        // each label case-insensitively with a trailing slash, so
                        // "personal_inbox/Work" counts as an inbox path.
                        string deleted = "Personal_DeletedItems";
                        string inbox = "Personal_Inbox";
                        string outbox = "Personal_Outbox";
                        string drafts = "Personal_Draft";
                        string sent = "Personal_SentItems";
                        string calendar = "Personal_Calendar";
                        string contacts = "Personal_Contacts";
                        if (normalizeNamesCheckBox.Checked)
                        {
                            // SetFolderLabels takes every label by ref and may replace any of
                            // them, which changes the prefixes the branches below look for.
                            SetFolderLabels(ref deleted, ref inbox, ref outbox, ref drafts, ref sent, ref calendar, ref contacts);
                        }
                        try
                        {
                            string sourceFolder1 = string.Empty;
                            if (normalizeNamesCheckBox.Checked)
                            {
                                // SwapFileExtension may rewrite destinationFolder through its ref
                                // parameter, and it also returns a string that is checked just
                                // below.
                                sourceFolder1 = SwapFileExtension(ref destinationFolder);
                            }
                            // destinationFolder1 holds the path as it stands after any rewrite and
                            // drives the suffix tests. Those tests take the first matching
                            // well-known folder and use it directly, creating nothing; for
                            // example, "Archive/Personal_Calendar" resolves to CalendarUri. A path
                            // that ends in none of them falls through to the prefix matching.
                            string destinationFolder1 = destinationFolder;
                            // A non-empty return from SwapFileExtension replaces
                            // destinationFolder, which is read later only by the root-folder
                            // fallback.
                            if(sourceFolder1.Length > 0)
                                destinationFolder = sourceFolder1;
                            // The left side is lowercased and so is each literal, so names like
                            // "Personal_Inbox" or "\\sent items" map to their well-known folder.
                            if (destinationFolder1.ToLower().EndsWith("personal_notes"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.NotesUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_tasks"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.TasksUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_inbox"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.InboxUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_deleteditems"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.DeletedItemsUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_draft"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.DraftsUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_sentitems") || destinationFolder1.ToLower().EndsWith("\\sent items"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.SentItemsUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_outbox"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.OutboxUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_journal"))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.JournalUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_calendar") && !(destinationFolder1.ToLower().EndsWith("\\birthdays")))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.CalendarUri);
                            else if (destinationFolder1.ToLower().EndsWith("personal_contacts") && !(destinationFolder1.ToLower().EndsWith("\\suggested contact")))
                                folderInfo = Client.GetFolderInfo(mailboxInfo.ContactsUri);
                            else
                            {
                                // The prefix branches are tried in this order and the first match
                                // wins. Each one strips its prefix, turns the remaining slashes
                                // into backslashes, and finds or creates that subfolder path under
                                // the matching well-known folder.
                                if (dpath.IndexOf(WellKnownFolders.FileToConvertPath + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Replace removes every occurrence of the prefix in the path,
                                    // not only the first one.
                                    dpath = dpath.Replace(WellKnownFolders.FileToConvertPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    // The code relies on FolderExists leaving folderInfo null when
                                    // the subfolder is missing; that null is what triggers
                                    // creation on the next line.
                                    Client.FolderExists(mailboxInfo.NotesUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.NotesUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.TaskPath + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    dpath = dpath.Replace(WellKnownFolders.TaskPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    // Same find-or-create pattern, anchored at the Tasks folder
                                    // instead of Notes.
                                    Client.FolderExists(mailboxInfo.TasksUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.TasksUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.InboxPath + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf(inbox + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // The label prefix is removed before the well-known folder prefix, so a path
                                    // carrying both loses both.
                                    if (dpath.IndexOf(inbox + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Worked example with the default label:
                                        // "Personal_Inbox/Projects/Alpha" loses "Personal_Inbox/"
                                        // here, leaving "Projects/Alpha". That becomes
                                        // "Projects\Alpha" and is found or created under InboxUri.
                                        dpath = dpath.Replace(inbox + "/", "");
                                    }
                                    dpath = dpath.Replace(WellKnownFolders.InboxPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    Client.FolderExists(mailboxInfo.InboxUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.InboxUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.DeletedItemsPath + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf(deleted + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Deleted items use the same two-prefix stripping as the inbox
                                    // branch, with the deleted label and
                                    // WellKnownFolders.DeletedItemsPath.
                                    if (dpath.IndexOf(deleted + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        dpath = dpath.Replace(deleted + "/", "");
                                    }
                                    dpath = dpath.Replace(WellKnownFolders.DeletedItemsPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    Client.FolderExists(mailboxInfo.DeletedItemsUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.DeletedItemsUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.DraftsPath + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf(drafts + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    if (dpath.IndexOf(drafts + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        dpath = dpath.Replace(drafts + "/", "");
                                    }
                                    dpath = dpath.Replace(WellKnownFolders.DraftsPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    // With the default label, "Personal_Draft/Old/Notes" becomes
                                    // "Old\Notes" and is looked up under DraftsUri.
                                    Client.FolderExists(mailboxInfo.DraftsUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.DraftsUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.SentItemsPath + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf("sent items" + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf(sent + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // The branch is also entered on a "sent items/" prefix, but
                                    // only the label and WellKnownFolders.SentItemsPath prefixes
                                    // are stripped below, so a "sent items/" segment stays in the
                                    // folder path.
                                    if (dpath.IndexOf(sent + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        dpath = dpath.Replace(sent + "/", "");
                                    }
                                    dpath = dpath.Replace(WellKnownFolders.SentItemsPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    Client.FolderExists(mailboxInfo.SentItemsUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.SentItemsUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.OutboxPath + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Outbox and Journal match only their WellKnownFolders prefix;
                                    // no label prefix is checked for either of them.
                                    dpath = dpath.Replace(WellKnownFolders.OutboxPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    Client.FolderExists(mailboxInfo.OutboxUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.OutboxUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.JournalPath + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    dpath = dpath.Replace(WellKnownFolders.JournalPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    Client.FolderExists(mailboxInfo.JournalUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                        folderInfo = Client.CreateFolder(mailboxInfo.JournalUri, folder);
                                }
                                else if (dpath.IndexOf(WellKnownFolders.CalendarPath + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf(calendar + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // Unlike the branches above, the calendar label is removed
                                    // only at its first occurrence, by index and length. With the
                                    // default "Personal_Calendar", that removes 17 characters plus
                                    // 1 for the slash.
                                    int index = dpath.IndexOf(calendar + "/", StringComparison.OrdinalIgnoreCase);
                                    if (index != -1)
                                    {
                                        dpath = dpath.Remove(index, calendar.Length + 1);
                                    }
                                    index = dpath.IndexOf(WellKnownFolders.CalendarPath + "/", StringComparison.OrdinalIgnoreCase);
                                    if (index != -1)
                                    {
                                        // The fixed 9 removes nine characters at the match, not
                                        // the length of WellKnownFolders.CalendarPath plus the slash; the
                                        // Replace on the next line then removes any remaining
                                        // occurrence.
                                        dpath = dpath.Remove(index, 9);
                                    }
                                    dpath = dpath.Replace(WellKnownFolders.CalendarPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    // When the subfolder is missing, it is created below with
                                    // ExchangeFolderType.Appointment, so it becomes a calendar
                                    // folder rather than a mail folder.
                                    Client.FolderExists(mailboxInfo.CalendarUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                    {
                                        // Slash separation, already off, is set off for this
                                        // CreateFolder call and turned on after it; no later
                                        // folder lookup in this call follows.
                                        Client.UseSlashAsFolderSeparator = false;
                                        folderInfo = Client.CreateFolder(mailboxInfo.CalendarUri, folder, ExchangeFolderType.Appointment);
                                        // The shared Client keeps slash separation on after this
                                        // method returns; the next call to this method builds a
                                        // new client and switches it off again.
                                        Client.UseSlashAsFolderSeparator = true;
                                    }
                                }
                                else if (dpath.IndexOf(WellKnownFolders.ContactsPath + "/", StringComparison.OrdinalIgnoreCase) != -1 || dpath.IndexOf(contacts + "/", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // The contacts label is removed by index, as in the calendar
                                    // branch; the default "Personal_Contacts" plus its slash is 18
                                    // characters.
                                    int index = dpath.IndexOf(contacts + "/", StringComparison.OrdinalIgnoreCase);
                                    if (index != -1)
                                    {
                                        dpath = dpath.Remove(index, contacts.Length + 1);
                                    }
                                    index = dpath.IndexOf(WellKnownFolders.ContactsPath + "/", StringComparison.OrdinalIgnoreCase);
                                    if (index != -1)
                                    {
                                        dpath = dpath.Remove(index, 9);
                                    }
                                    dpath = dpath.Replace(WellKnownFolders.ContactsPath + "/", "");
                                    string folder = dpath.Replace("/", @"\");
                                    Client.FolderExists(mailboxInfo.ContactsUri, folder, out folderInfo);
                                    if (folderInfo == null)
                                    {
                                        // As in the calendar branch, slash separation is switched
                                        // off for the typed CreateFolder and turned on right
                                        // after.
                                        Client.UseSlashAsFolderSeparator = false;
                                        // ExchangeFolderType.Contact makes the new folder a
                                        // contacts folder, so contact items can be stored in it.
                                        folderInfo = Client.CreateFolder(mailboxInfo.ContactsUri, folder, ExchangeFolderType.Contact);
                                        Client.UseSlashAsFolderSeparator = true;
                                    }
                                }
                                else
                                {
                                    // A path matching no prefix is placed directly under the
                                    // mailbox root; for example, "Archive/Old" becomes
                                    // "Archive\Old" beneath RootUri.
                                    string folder = dpath.Replace("/", @"\");
                                    try
                                    {
                                        Client.FolderExists(mailboxInfo.RootUri, folder, out folderInfo);
                                        if (folderInfo == null)
                                            folderInfo = Client.CreateFolder(mailboxInfo.RootUri, folder);
                                    }
                                    catch
                                    {
                                        // If the lookup or creation with the converted path
                                        // throws, it retries once with destinationFolder, meaning
                                        // the source path or the SwapFileExtension result, without
                                        // slash conversion. A second failure goes to the caller.
                                        Client.FolderExists(mailboxInfo.RootUri, destinationFolder, out folderInfo);
                                        if (folderInfo == null)
                                            folderInfo = Client.CreateFolder(mailboxInfo.RootUri, destinationFolder);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                    else
                    {
                        // Outside the mapping mode, the whole source path is nested under
                        // localRootPath; for example, localRootPath "Import" and "Inbox/Work" give
                        // "Import\Inbox\Work".
                        string destFolder = dpath.Replace("/", @"\");
                        string sPath = localRootPath + @"\" + destFolder;
                        string Path = string.Empty;
                        // If the log checkbox is hidden, or visible and checked, the parent is
                        // RootUri. If it is visible and unchecked, the literal "msgfolderroot" is
                        // passed as the parent in place of a URI.
                        if (showLogCheckBox.Visible)
                        {
                            if (showLogCheckBox.Checked)
                            {
                                Path = mailboxInfo.RootUri;
                            }
                            else
                            {
                                Path = "msgfolderroot";
                            }
                        }
                        else
                        {
                            Path = mailboxInfo.RootUri;
                        }
                        // Find-or-create again: an existing folder is reused, so repeated calls
                        // for the same path do not add duplicate folders.
                        Client.FolderExists(Path, sPath, out folderInfo);
                        if (folderInfo == null)
                        {
                            folderInfo = Client.CreateFolder(Path, sPath);
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
            catch
            {                
                throw;
            }
        }
        #endregion


        #region SaveAttachments
        /// <summary>
        /// Saves every attachment of msg under exportBasePath/sourceFileName/attment/f_name, skipping
        /// attachments whose file already exists; all errors are swallowed per attachment.
        /// </summary>
        void SaveAttachments(MapiMessage msg, string f_name, string sourceFileName)
        {
            // The outer catch swallows anything left, so no exception from this method reaches its
            // caller.
            try
            {                
                try
                { 
                    // f_name is turned into a single directory name. Each character Windows
                    // forbids in file names, plus tab and line feed, becomes an underscore; for
                    // example, "Re: Q?" becomes "Re_ Q_". An empty name is left as is, so
                    // attachments then go straight into the attment folder.
                    if(f_name.Length > 0)
                    { 
                        f_name = f_name.Replace(':', '_');
                        f_name = f_name.Replace('*', '_');
                        f_name = f_name.Replace('?', '_');
                        f_name = f_name.Replace('>', '_');
                        f_name = f_name.Replace('<', '_');
                        f_name = f_name.Replace('|', '_');
                        f_name = f_name.Replace('"', '_');
                        f_name = f_name.Replace('\\', '_');
                        f_name = f_name.Replace('/', '_');
                        // tab (9) and line feed (10) are replaced as well
                        f_name = f_name.Replace(((char)9), '_');
                        f_name = f_name.Replace(((char)10), '_');

                    }
                }
                catch
                {
                }

                string attach_name = string.Empty;
                foreach (MapiAttachment ma in msg.Attachments)
                {
                    try
                    {
                        // The file name prefers LongFileName, then DisplayName, then FileName; the
                        // first one that is not null wins, even if it is empty.
                        string disp_name = string.Empty;
                        if (ma.LongFileName != null)
                            disp_name = ma.LongFileName;
                        else if (ma.DisplayName != null)
                            disp_name = ma.DisplayName;
                        else if (ma.FileName != null)
                            disp_name = ma.FileName;

                        // Forward and back slashes are mixed in this path; Windows path APIs
                        // accept either.
                        string folderName = exportBasePath + "/" + sourceFileName + "\\attment\\" + f_name;
                        try
                        {
                            if (!(Directory.Exists(folderName)))
                            {
                                Directory.CreateDirectory(folderName);
                            }
                        }
                        catch
                        {
                            // If the per-message folder cannot be created, attachments go into a
                            // shared attment\Clone folder instead. If that also fails, the
                            // per-attachment catch skips the attachment.
                            folderName = exportBasePath + "/" + sourceFileName + "/" + "attment\\Clone";
                            if (!(Directory.Exists(folderName)))
                            {
                                Directory.CreateDirectory(folderName);
                            }
                        }
                        string sfile_path = folderName + "/" + disp_name;
                        // The folder's full path is normalized to end in exactly one separator, so
                        // the prefix test below cannot match a sibling folder whose name merely
                        // begins the same way.
                        string folderFullPath = System.IO.Path.GetFullPath(folderName).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
                        // GetFullPath resolves ".." segments, so an attachment named "..\..\x.txt"
                        // resolves outside the folder and is skipped instead of being written
                        // elsewhere.
                        if (!System.IO.Path.GetFullPath(sfile_path).StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase))
                            continue;
                        // Existing files are not overwritten. When two attachments share a name,
                        // or the method runs twice for the same message, only the first copy is
                        // kept.
                        if (!File.Exists(sfile_path))
                        {
                            ma.Save(sfile_path);
                            // This method only sets the shared attachmentsSaved flag to true and
                            // never clears it.
                            attachmentsSaved = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
