/*
 * Imports mail files into Exchange through an EWS client, one file at a time, and then reports the
 * outcome to the user. Each file gets a destination folder: a per-file folder or the mailbox's own
 * root folder in the mailbox already chosen, or, when every mailbox is migrated, in the mailbox
 * whose address is matched from the file's first subfolder and impersonated. The messages are then
 * copied by ReadFolderStructure into the exchangeFolder field, which the loop fills just before
 * that call. UploadMboxFiles and UploadMboxFilesWithRetry share this flow and its fields
 * (srcMboxFiles, Client, mailboxInfo, cancelRequested), and differ in how they handle a failed
 * impersonation and in the mode number they pass on. SetFolderLabels picks the report column
 * labels by formatIndex.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Timers;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mime;
using Aspose.Email.Clients.Pop3;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Runs the whole import over srcMboxFiles and, when an impersonation fails, waits and
        /// tries it once more before giving up on that file. Client must already be connected, and
        /// in single-mailbox mode mailboxInfo must already hold the target mailbox, because both
        /// are used here without being set first. The method shows its own errors, resets the
        /// controls and returns, and it throws nothing to its caller.
        /// </summary>
        private void UploadMboxFilesWithRetry()
        {
            try
            {
                // Used only by the prefix scan in the all-mailboxes, compressed branch. For a
                // source directory "C:\Mail" it is 7, so that scan starts looking for a separator
                // at the backslash that follows the directory.
                int sourceDirLength = strSourceDirectory.Length;
                bool SameMailbox = true;
                string strPrevSubDirectory = string.Empty;
                string strCurrentSubDirectory = string.Empty;
                // Cancellation is checked here only at the start of each file, so a file already
                // handed to ReadFolderStructure is not interrupted by this loop. After a break,
                // the completion steps below still run and report a cancelled migration.
                for (int t = 0; t < srcMboxFiles.Count; t++)
                {
                    try
                    {
                        if (cancelRequested == true)
                            break;
                        string SubfolderName = string.Empty;
                        // Takes the file name after the last backslash and drops every ".mail" in
                        // it, not only a trailing one. For example, "C:\Mail\jsmith\Inbox.mail"
                        // gives "Inbox". A path with no backslash leaves SubfolderName empty, and
                        // lastFileName keeps the previous file's value.
                        int i = srcMboxFiles[t].ToString().LastIndexOf('\\');
                        if (i != -1)
                        {
                            SubfolderName = srcMboxFiles[t].ToString().Substring(i + 1);
                            SubfolderName = SubfolderName.Replace(".mail", "");
                            lastFileName = SubfolderName;
                        }
                        // The per-file Exchange folder name is the output box text, an underscore
                        // and the cleaned file name. Output "Import" and file "Inbox.mail" give
                        // "Import_Inbox", and a path with no backslash gives "Import_".
                        string folderName = outputPathTextBox.Text.ToString() + "_" + SubfolderName;
                        localRootPath = folderName;
                        // Single-mailbox mode. Every file goes to the mailbox already in
                        // mailboxInfo, and no user is impersonated.
                        if (!allMailboxesCheckBox.Checked)
                        {
                            IEWSClient client = Client;

                            string destinationFolder = string.Empty;
                            // The parent is the mailbox root URI when the log check box is hidden
                            // or checked. Only a visible, unchecked box makes the literal
                            // "DestinationFolder" the parent passed to the EWS calls below.
                            if (showLogCheckBox.Visible == false)
                            {
                                destinationFolder = mailboxInfo.RootUri;
                            }
                            else
                            {
                                if (showLogCheckBox.Checked)
                                {
                                    destinationFolder = mailboxInfo.RootUri;
                                }
                                else
                                {
                                    destinationFolder = "DestinationFolder";
                                }
                            }

                            // When compression is checked, every file's messages go straight into
                            // the destination folder itself and folderName is not used. Otherwise
                            // a new child folder named folderName is created for each file.
                            if (compressCheckBox.Checked)
                            {
                                exchangeFolder = client.GetFolderInfo(destinationFolder);
                            }
                            else
                            {
                                // Unlike the all-mailboxes branch, this branch does not check for
                                // an existing folder first, so a folder name that already exists
                                // is passed straight to CreateFolder. Any exception it raises ends
                                // the whole run through the per-file catch.
                                exchangeFolder = client.CreateFolder(destinationFolder, folderName);
                            }
                        }
                        else
                        {
                            if (allMailboxesCheckBox.Checked)
                            {
                                try
                                {
                                    string strServerName = string.Empty;
                                    string strSourceFile = srcMboxFiles[t].ToString();
                                    // Keeps only the first path segment below the source
                                    // directory, which names the mailbox. For example,
                                    // "C:\Mail\jsmith\Inbox.mail" under "C:\Mail" gives
                                    // "jsmith\Inbox.mail", and then "jsmith". Each file path must
                                    // start with strSourceDirectory plus one separator. A shorter
                                    // path makes Substring throw, and that exception is rethrown
                                    // below and ends the run.
                                    strSourceFile = strSourceFile.Substring(strSourceDirectory.Length + 1);
                                    int iSubFolder = strSourceFile.IndexOf('\\');
                                    if (iSubFolder != -1)
                                    {
                                        // A file that lies directly in the source directory has no
                                        // further backslash, so its whole name is kept, extension
                                        // included. For example, "jsmith.mail" still matches the
                                        // contact "jsmith", because the file name starts with it.
                                        strSourceFile = strSourceFile.Substring(0, iSubFolder);
                                    }
                                    for (int j = 0; j < sourceMailboxNames.Count; j++)
                                    {
                                        try
                                        {
                                            // The match works both ways: the folder name may start
                                            // with the contact name, or the contact name may start
                                            // with the folder name, ignoring case. For example,
                                            // folder "jsmith" matches contact "jsmith.old", and
                                            // folder "jsmith2" matches contact "jsmith". The first
                                            // hit wins, so the order of sourceMailboxNames decides
                                            // between close names. Any exception from this test
                                            // only skips that contact.
                                            if (strSourceFile.IndexOf(sourceMailboxNames[j], 0, strSourceFile.Length, StringComparison.OrdinalIgnoreCase) == 0 || sourceMailboxNames[j].IndexOf(strSourceFile, 0, strSourceFile.Length, StringComparison.OrdinalIgnoreCase) == 0)
                                            {
                                                // displayItems is read at the same index as
                                                // sourceMailboxNames, so the two lists must stay aligned.
                                                // An item reads "name   (address)" or, when picked,
                                                // "name  ( 'address' )"; the address alone is used
                                                // for impersonation and mailbox lookup.
                                                strServerName = displayItems[j].Substring(displayItems[j].LastIndexOf('(') + 1).TrimEnd(')').Trim(' ', '\'');
                                                break;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }//end of for loop
                                    // A file whose folder matched no contact is skipped here, with
                                    // no log line and no folder created, and the loop moves on.
                                    if (strServerName != "")
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // Impersonating by SMTP address makes the client's
                                                // later calls, including the folder calls and the
                                                // copy, act on that user's mailbox. lastSavedPath
                                                // records the address that is now in use.
                                                Client.ImpersonateUser(ItemChoice.SmtpAddress, strServerName);
                                                lastSavedPath = strServerName;
                                            }
                                            catch (Exception exc)
                                            {
                                                // Only a "job in progress" error, or a throttling
                                                // error while outputKind equals 24, goes to
                                                // WaitBeforeRetry. Every other failure waits a fixed 5000
                                                // ms before the single retry.
                                                if (exc.Message.IndexOf("The request failed. Operation cannot be performed as another job is in progress") != -1 || (exc.Message.IndexOf("Failed due to throttling error") != -1 && outputKind == 24))
                                                {
                                                    // The two matched messages are the only errors that
                                                    // get the longer wait. The throttling case counts
                                                    // only when outputKind is 24.
                                                    WaitBeforeRetry();
                                                }
                                                else
                                                {
                                                    Thread.Sleep(5000);
                                                }
                                                // This second attempt has no catch of its own. If it
                                                // fails, the outer catch below skips the file, so
                                                // each file gets at most two impersonation attempts.
                                                Client.ImpersonateUser(ItemChoice.SmtpAddress, strServerName);
                                                lastSavedPath = strServerName;
                                            }
                                            // mailboxInfo is replaced with the impersonated
                                            // mailbox, so the RootUri read below points into that
                                            // mailbox. The field keeps this value after the loop
                                            // ends.
                                            ExchangeMailboxInfo newMailBoxInfo = Client.GetMailboxInfo(strServerName);
                                            mailboxInfo = newMailBoxInfo;
                                            string currentServerName = strServerName;
                                            // The two log lines are written only when the address
                                            // differs from the previous file's address. Files
                                            // "jsmith\Inbox.mail" and "jsmith\Sent.mail" in a row
                                            // log once. An order of a, b, a logs three times.
                                            if (currentServerName != strPrevSubDirectory)
                                            {
                                                if (currentServerName.Length > 0)
                                                {
                                                    try
                                                    {
                                                        string strAssociateSubfolder = string.Empty;
                                                        strAssociateSubfolder = "Imported" + ": " + strSourceFile;
                                                        fnLogData(strAssociateSubfolder);
                                                        strAssociateSubfolder = "Exchange Online with Primary SMTP" + ": " + currentServerName;
                                                        fnLogData(strAssociateSubfolder);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                strCurrentSubDirectory = strSourceFile;
                                                strPrevSubDirectory = currentServerName;
                                            }
                                        }
                                        catch (Exception exceptionError)
                                        {   // End of Try (ImpersonateUser)
                                            // Any failure in the retry, the mailbox lookup or this
                                            // block skips only the current file. The continue
                                            // moves to the next file without creating a folder and
                                            // without showing a message.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }// end of if Server Name is not blank
                                    IEWSClient client = Client;
                                    string destinationFolder = string.Empty;
                                    if (showLogCheckBox.Visible == false)
                                    {
                                        destinationFolder = mailboxInfo.RootUri;
                                    }
                                    else
                                    {
                                        if (showLogCheckBox.Checked)
                                        {
                                            destinationFolder = mailboxInfo.RootUri;
                                        }
                                        else
                                        {
                                            destinationFolder = "DestinationFolder";
                                        }
                                    }

                                    // In compressed mode every file of this mailbox lands in the
                                    // same destination folder, which GetFolderInfo fetches below.
                                    if (compressCheckBox.Checked)
                                    {
                                        try
                                        {
                                            SubfolderName = string.Empty;
                                            string strMaxFolderName = string.Empty;
                                            for (int i1 = 0; i1 < srcMboxFiles.Count; i1++)
                                            {
                                                int j1 = srcMboxFiles[i1].ToString().IndexOf('\\', sourceDirLength);
                                                if (j1 != -1)
                                                {
                                                    SubfolderName = srcMboxFiles[i1].ToString().Substring(j1 + 1);
                                                    if (i1 > 0)
                                                    {
                                                        if (SubfolderName.IndexOf(strMaxFolderName, 0) != 0)
                                                        {
                                                            SameMailbox = false;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strMaxFolderName = SubfolderName;
                                                        j1 = strMaxFolderName.IndexOf(".mail", 0);
                                                        if (j1 != -1)
                                                        {
                                                            strMaxFolderName = strMaxFolderName.Substring(0, j1);
                                                        }
                                                    }
                                                }
                                            }//end of for loop

                                        }
                                        catch
                                        {
                                        }
                                        // Any exception from GetFolderInfo is rethrown by the
                                        // catch around this branch, and the per-file catch then
                                        // ends the run.
                                        exchangeFolder = client.GetFolderInfo(destinationFolder);
                                    }
                                    else
                                    {
                                        // FolderExists fills the exchangeFolder field through its
                                        // out argument. An existing folder with this name is
                                        // reused, so a second run into the same mailbox adds to
                                        // it, and CreateFolder runs only when no folder is found.
                                        client.FolderExists(destinationFolder, folderName, out exchangeFolder);
                                        if (exchangeFolder == null)
                                            exchangeFolder = client.CreateFolder(destinationFolder, folderName);
                                    }
                                }
                                catch
                                {
                                    throw;
                                }
                            }
                        }
                        // The path of the file being copied is stored in a field before the copy
                        // starts, so it is set at the time ReadFolderStructure runs.
                        currentMboxFile = srcMboxFiles[t].ToString();
                        // This never runs after a failed folder call in either branch, because
                        // those throw to the per-file catch first. The first argument is
                        // 11 here and 24 in UploadMboxFiles, and that is the only difference in
                        // their calls.
                        ReadFolderStructure(11, null, "", srcMboxFiles[t].ToString(), "", exchangeFolder, null, null, null);
                    }
                    catch (Exception exc)
                    {
                        // Any failure in one file stops the whole migration. The user sees the
                        // error, the controls are reset, and the completion steps below are
                        // skipped, including the currentStorage disposal and the success message.
                        MessageBox.Show(exc.Message);
                        ResetControls();
                        return;
                    }
                    continue;
                }//end of for (t = 0; t < srcMboxFiles.Count; t++)

                // currentStorage is disposed once, after all files have been handled or after a
                // cancel, and never inside the loop.
                if (currentStorage != null)
                    currentStorage.Dispose();
                string strMessage;
                if (cancelRequested)
                    strMessage = "Migration has been successfully cancelled.";
                else
                    strMessage = "Migration has been successfully completed.";

                string strSourcePath = outputPathTextBox.Text.Trim();
                // When compression is checked, the path is cleared, so the message and the log
                // line end with "under " and no path follows.
                if (compressCheckBox.Checked)
                    strSourcePath = string.Empty;
                strMessage = strMessage + "\r\n You can see your imported messages under " + strSourcePath;
                // A failure while logging is ignored, so the controls are still reset and the user
                // still sees the result.
                try
                {
                    string log = "You can see your imported messages under " + strSourcePath;
                    fnLogData(log);
                    if (cancelRequested)
                        fnLogData("Migration has been successfully cancelled.");
                    else
                        fnLogData("Migration has been successfully completed.");
                }
                catch
                {
                }
                // The controls are reset before the modal message box opens, so the form is
                // already back in its idle state while the message is shown.
                ResetControls();
                TopMostMessageBox.Show(strMessage, messageBoxCaption);
                // The log opens below unless the user answers No to this prompt.
                DialogResult dr = DialogResult.Yes;
                // The user is asked only when outlookNotInstalled is set. In every other case dr
                // stays Yes, and the log opens without a prompt.
                if (outlookNotInstalled)
                {
                    strMessage = "Do you want to view migration report?";
                    dr = TopMostMessageBox.Show(strMessage, messageBoxCaption, MessageBoxButtons.YesNo);
                }
                // The report is looked for in the installation path and opened in Notepad only
                // when that file exists. When it is missing, nothing more happens.
                string fileToStart = strInstallationPath + "\\LatestMBOX_Migrator.log";
                if (dr == DialogResult.Yes && File.Exists(fileToStart))
                    Process.Start("Notepad.exe", fileToStart);
            }
            catch (Exception exc)
            {
                // Catches failures outside the per-file handler, such as in the completion steps.
                // It shows the message and resets the controls in the same way.
                MessageBox.Show(exc.Message);
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// Runs the same import as UploadMboxFilesWithRetry, with two changes. A failed
        /// impersonation is not waited on or retried, and ReadFolderStructure gets 24 in place of
        /// 11. This method does not set lastSavedPath.
        /// </summary>
        private void UploadMboxFiles()
        {
            try
            {
                int sourceDirLength = strSourceDirectory.Length;
                bool SameMailbox = true;
                string strPrevSubDirectory = string.Empty;
                string strCurrentSubDirectory = string.Empty;
                for (int t = 0; t < srcMboxFiles.Count; t++)
                {
                    try
                    {
                        if (cancelRequested == true)
                            break;
                        string SubfolderName = string.Empty;
                        int i = srcMboxFiles[t].ToString().LastIndexOf('\\');
                        if (i != -1)
                        {
                            SubfolderName = srcMboxFiles[t].ToString().Substring(i + 1);
                            SubfolderName = SubfolderName.Replace(".mail", "");
                            lastFileName = SubfolderName;
                        }
                        string folderName = outputPathTextBox.Text.ToString() + "_" + SubfolderName;
                        localRootPath = folderName;
                        // Same single-mailbox path as in UploadMboxFilesWithRetry. The folder
                        // parent depends on the log check box, and compression decides between the
                        // parent folder and a new per-file folder.
                        if (!allMailboxesCheckBox.Checked)
                        {
                            IEWSClient client = Client;

                            string destinationFolder = string.Empty;
                            if (showLogCheckBox.Visible == false)
                            {
                                destinationFolder = mailboxInfo.RootUri;
                            }
                            else
                            {
                                if (showLogCheckBox.Checked)
                                {
                                    destinationFolder = mailboxInfo.RootUri;
                                }
                                else
                                {
                                    destinationFolder = "DestinationFolder";
                                }
                            }

                            if (compressCheckBox.Checked)
                            {
                                exchangeFolder = client.GetFolderInfo(destinationFolder);
                            }
                            else
                            {
                                exchangeFolder = client.CreateFolder(destinationFolder, folderName);
                            }
                        }
                        else
                        {
                            if (allMailboxesCheckBox.Checked)
                            {
                                try
                                {
                                    string strServerName = string.Empty;
                                    string strSourceFile = srcMboxFiles[t].ToString();
                                    // The file path must begin with strSourceDirectory and one
                                    // separator. For example, "C:\Mail\ann\Inbox.mail" gives the
                                    // mailbox segment "ann".
                                    strSourceFile = strSourceFile.Substring(strSourceDirectory.Length + 1);
                                    int iSubFolder = strSourceFile.IndexOf('\\');
                                    if (iSubFolder != -1)
                                    {
                                        strSourceFile = strSourceFile.Substring(0, iSubFolder);
                                    }
                                    for (int j = 0; j < sourceMailboxNames.Count; j++)
                                    {
                                        try
                                        {
                                            // Same two-way, case-insensitive prefix match as in
                                            // UploadMboxFilesWithRetry. The first matching contact
                                            // wins, and a contact whose test throws is skipped.
                                            if (strSourceFile.IndexOf(sourceMailboxNames[j], 0, strSourceFile.Length, StringComparison.OrdinalIgnoreCase) == 0 || sourceMailboxNames[j].IndexOf(strSourceFile, 0, strSourceFile.Length, StringComparison.OrdinalIgnoreCase) == 0)
                                            {
                                                strServerName = displayItems[j].Substring(displayItems[j].LastIndexOf('(') + 1).TrimEnd(')').Trim(' ', '\'');
                                                break;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }//end of for loop
                                    // A folder that matches no contact is skipped with no log
                                    // line.
                                    if (strServerName != "")
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // A failed impersonation is ignored here, without a
                                                // wait or a second attempt. The mailbox lookup below
                                                // then runs on the client as it stands, and a
                                                // failure there skips the file.
                                                Client.ImpersonateUser(ItemChoice.SmtpAddress, strServerName);
                                            }
                                            catch (Exception exc)
                                            {

                                            }
                                            // Replacing mailboxInfo points the RootUri used below
                                            // at the matched mailbox.
                                            ExchangeMailboxInfo newMailBoxInfo = Client.GetMailboxInfo(strServerName);
                                            mailboxInfo = newMailBoxInfo;
                                            string currentServerName = strServerName;
                                            if (currentServerName != strPrevSubDirectory)
                                            {
                                                if (currentServerName.Length > 0)
                                                {
                                                    try
                                                    {
                                                        string strAssociateSubfolder = string.Empty;
                                                        strAssociateSubfolder = "Imported" + ": " + strSourceFile;
                                                        fnLogData(strAssociateSubfolder);
                                                        strAssociateSubfolder = "Exchange Online with Primary SMTP" + ": " + currentServerName;
                                                        fnLogData(strAssociateSubfolder);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                strCurrentSubDirectory = strSourceFile;
                                                strPrevSubDirectory = currentServerName;
                                            }
                                        }
                                        catch (Exception exceptionError)
                                        {   // End of Try (ImpersonateUser)
                                            // The file is skipped and the loop goes on to the next
                                            // one, with no message to the user.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }// end of if Server Name is not blank
                                    IEWSClient client = Client;
                                    string destinationFolder = string.Empty;
                                    if (showLogCheckBox.Visible == false)
                                    {
                                        destinationFolder = mailboxInfo.RootUri;
                                    }
                                    else
                                    {
                                        if (showLogCheckBox.Checked)
                                        {
                                            destinationFolder = mailboxInfo.RootUri;
                                        }
                                        else
                                        {
                                            destinationFolder = "DestinationFolder";
                                        }
                                    }

                                    // In compressed mode all files of the mailbox share the
                                    // destination folder, so no per-file folder is created.
                                    if (compressCheckBox.Checked)
                                    {
                                        try
                                        {
                                            SubfolderName = string.Empty;
                                            string strMaxFolderName = string.Empty;
                                            for (int i1 = 0; i1 < srcMboxFiles.Count; i1++)
                                            {
                                                int j1 = srcMboxFiles[i1].ToString().IndexOf('\\', sourceDirLength);
                                                if (j1 != -1)
                                                {
                                                    SubfolderName = srcMboxFiles[i1].ToString().Substring(j1 + 1);
                                                    if (i1 > 0)
                                                    {
                                                        if (SubfolderName.IndexOf(strMaxFolderName, 0) != 0)
                                                        {
                                                            SameMailbox = false;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strMaxFolderName = SubfolderName;
                                                        j1 = strMaxFolderName.IndexOf(".mail", 0);
                                                        if (j1 != -1)
                                                        {
                                                            strMaxFolderName = strMaxFolderName.Substring(0, j1);
                                                        }
                                                    }
                                                }
                                            }//end of for loop

                                        }
                                        catch
                                        {
                                        }
                                        exchangeFolder = client.GetFolderInfo(destinationFolder);
                                    }
                                    else
                                    {
                                        // An existing folder with the same name is reused through
                                        // the out argument, and a new one is created only when
                                        // none exists.
                                        client.FolderExists(destinationFolder, folderName, out exchangeFolder);
                                        if (exchangeFolder == null)
                                            exchangeFolder = client.CreateFolder(destinationFolder, folderName);
                                    }
                                }
                                catch
                                {
                                    throw;
                                }
                            }
                        }
                        currentMboxFile = srcMboxFiles[t].ToString();
                        // The mode number 24 is the only difference from the call in
                        // UploadMboxFilesWithRetry.
                        ReadFolderStructure(24, null, "", srcMboxFiles[t].ToString(), "", exchangeFolder, null, null, null);
                    }
                    catch (Exception exc)
                    {
                        // A failure in any file ends the run here, and the completion message and
                        // the storage disposal below are skipped.
                        MessageBox.Show(exc.Message);
                        ResetControls();
                        return;
                    }
                    continue;
                }//end of for (t = 0; t < srcMboxFiles.Count; t++)

                // Disposed once, after the loop finishes or is cancelled.
                if (currentStorage != null)
                    currentStorage.Dispose();
                string strMessage;
                if (cancelRequested)
                    strMessage = "Migration has been successfully cancelled.";
                else
                    strMessage = "Migration has been successfully completed.";

                // With compression checked, the path shown to the user is empty.
                string strSourcePath = outputPathTextBox.Text.Trim();
                if (compressCheckBox.Checked)
                    strSourcePath = string.Empty;
                strMessage = strMessage + "\r\n You can see your imported messages under " + strSourcePath;
                try
                {
                    string log = "You can see your imported messages under " + strSourcePath;
                    fnLogData(log);
                    if (cancelRequested)
                        fnLogData("Migration has been successfully cancelled.");
                    else
                        fnLogData("Migration has been successfully completed.");
                }
                catch
                {
                }
                ResetControls();
                TopMostMessageBox.Show(strMessage, messageBoxCaption);
                DialogResult dr = DialogResult.Yes;
                // The prompt appears only when outlookNotInstalled is set. Otherwise the log opens
                // straight away if the file exists.
                if (outlookNotInstalled)
                {
                    strMessage = "Do you want to view migration report?";
                    dr = TopMostMessageBox.Show(strMessage, messageBoxCaption, MessageBoxButtons.YesNo);
                }
                string fileToStart = strInstallationPath + "\\LatestMBOX_Migrator.log";
                if (dr == DialogResult.Yes && File.Exists(fileToStart))
                    Process.Start("Notepad.exe", fileToStart);
            }
            catch (Exception exc)
            {
                // Handles errors outside the per-file catch, shows the message and resets the
                // controls.
                MessageBox.Show(exc.Message);
                ResetControls();
                return;
            }
        }


        /// <summary>
        /// Fills the report column labels according to formatIndex, from 1 to 9. Any other value
        /// leaves every ref argument unchanged. strDate is set only for 1, so for the other values
        /// it keeps the caller's value.
        /// </summary>
        private void SetFolderLabels(ref string strSubject, ref string strFrom, ref string strTo, ref string strCc, ref string strDate, ref string strSize, ref string strError)
        {
            // formatIndex is a field that is read here and not changed. Each branch writes only
            // the labels it sets and leaves the rest as the caller passed them.
            if (formatIndex == 1)
            {
                strSubject = "Subject";
                strFrom = "From";
                strTo = "To";
                strCc = "Cc";
                strDate = "Date";
                strSize = "Size";
                strError = "Error";
            }
            else if (formatIndex == 2)
            {
                // Values 2 and 4 set the same labels except the size label.
                strSubject = "Onderwerp";
                strFrom = "Van";
                strTo = "Aan";
                strCc = "CC";
                strSize = "Grootte";
                strError = "Fout";
            }
            else if (formatIndex == 3)
            {
                // Values 3, 5 and 6 share the size label "Taille".
                strSubject = "Objet";
                strFrom = "De";
                strTo = "Pour";
                strCc = "CC";
                strSize = "Taille";
                strError = "Erreur";
            }
            else if (formatIndex == 4)
            {
                strSubject = "Onderwerp";
                strFrom = "Van";
                strTo = "Aan";
                strCc = "CC";
                strSize = "Afmeting";
                strError = "Fout";
            }
            else if (formatIndex == 5)
            {
                // Values 5 and 6 share the error label "Fehler".
                strSubject = "Betreff";
                strFrom = "Senden von";
                strTo = "Zu";
                strCc = "CC";
                strSize = "Taille";
                strError = "Fehler";
            }
            else if (formatIndex == 6)
            {
                strSubject = "Assunto";
                strFrom = "De";
                strTo = "Para";
                strCc = "CC";
                strSize = "Taille";
                strError = "Fehler";
            }
            else if (formatIndex == 7)
            {
                // Values 4 and 7 share the size label "Afmeting".
                strSubject = "Tema";
                strFrom = "Från";
                strTo = "Till";
                strCc = "CC";
                strSize = "Afmeting";
                strError = "Fel";
            }
            else if (formatIndex == 8)
            {
                strSubject = "Predmet";
                strFrom = "Uredu od strane";
                strTo = "Name";
                strCc = "CC";
                strSize = "Dimenzije";
                strError = "Greška";
            }
            else if (formatIndex == 9)
            {
                // The last value handled. Any formatIndex above 9 or below 1 leaves all seven
                // labels unchanged.
                strSubject = "主题";
                strFrom = "发件人";
                strTo = "发送至";
                strCc = "抄送";
                strSize = "尺寸";
                strError = "错误";
            }
        }
    }
}
