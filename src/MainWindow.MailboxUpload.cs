/*
 * Uploads each source mailbox file in srcMboxFiles by passing it to ReadFolderStructure, together
 * with a target folder path and at most one connected IMAP client. The route depends on
 * outputKind, createIndexCheckBox, authOptionCheckBox and clientKind. When the anonymous option is
 * on, each file's first folder segment is first mapped to a display name, and that name selects
 * the imapUser/imapPassword pair used for the upload. For each file the target path is built from
 * outputPathTextBox plus the file's name, and where the client allows it the folder is created on
 * the server. The client is stored in a shared field (chilkatImap, asposeImapClient or
 * mailBeeImap) and closed after the file. imapUser, imapPassword, folderCreated and the output
 * path text carry over from one file to the next. After the loop a summary is built from
 * cancelRequested, compressCheckBox and outputKind and written to the log, the controls are reset,
 * and the summary is shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Clients.Imap;
using MailBee.ImapMail;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Works through the files in list order and stops early in several ways. A failed licence
        /// unlock, a failed folder creation on the authOption path, or any exception raised while
        /// handling a file shows a message, calls ResetControls and returns, so no summary is
        /// shown. cancelRequested, checked at the start of the two IMAP paths, breaks out of the
        /// loop, and the summary is still produced with the cancelled text.
        /// </summary>
        private void RunMailboxUpload()
        {
            // Anything that escapes the inner handlers, including from the summary code after the
            // loop, ends in the catch at the bottom, which shows the exception message and resets
            // the controls.
            try
            {
                string lastLoggedFolder = string.Empty;
                String folderName, strLog;
                // lastLoggedFolder remembers the last folder announced in the log, so the mapping lines
                // are written once per change of target rather than once per file.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (anonymousCheckBox.Checked && anonymousCheckBox.Visible)
                    {
                        ReportProgressStatus(-1);
                        try
                        {
                            String strFolderName = string.Empty;
                            String path = srcMboxFiles[i].ToString();
                            // Strips the source directory and its following separator, then keeps
                            // only the first folder segment. For example, C:\src\Alice\Inbox.mbox
                            // with strSourceDirectory C:\src becomes Alice\Inbox.mbox; IndexOf
                            // gives 5, so path is Alice. If the file path is shorter than the
                            // directory plus one, Substring throws; the empty catch below then
                            // lets the file go on to upload with whatever credentials are already
                            // set.
                            path = path.Substring(strSourceDirectory.Length + 1);

                            int index = path.IndexOf('\\');

                            if (index != -1)
                            {
                                path = path.Substring(0, index);
                            }

                            // An empty segment arises when the remainder starts with a backslash.
                            // The continue skips this file entirely, so nothing is uploaded for
                            // it.
                            if (path == "")
                            {
                                continue;
                            }

                            // sourceMailboxNames and displayItems are parallel lists; the match is
                            // case-insensitive and the first match wins. With no match
                            // strFolderName stays empty.
                            for (int j = 0; j < sourceMailboxNames.Count; j++)
                            {
                                try
                                {
                                    String folder = sourceMailboxNames[j];
                                    if (path.ToLower().Equals(folder.ToLower()))
                                    {
                                        strFolderName = displayItems[j];
                                        break;
                                    }
                                }
                                catch { }
                            }
                            // When the mapped display name equals the string at 7974, the file is
                            // skipped. Otherwise a credential entry is looked up for that name.
                            if (strFolderName != StringLookup.GetString(7974))
                            {
                                try
                                {
                                    Boolean boolFound = false;
                                    // batchEmailIds and batchPasswords are used here as parallel
                                    // lists holding the user name and password for each mapped
                                    // entry; index j must be valid in both or the catch below
                                    // swallows the error and the previous credentials stay in
                                    // force.
                                    for (int j = 0; j < batchEmailIds.Count; j++)
                                    {
                                        if (strFolderName == batchEmailIds[j])
                                        {
                                            boolFound = true;
                                            imapUser = batchEmailIds[j];
                                            imapPassword = batchPasswords[j];
                                            break;
                                        }
                                    }

                                    // With no credential entry for the mapped name, the file is
                                    // skipped. This also covers an empty strFolderName, unless an
                                    // empty entry exists in batchEmailIds.
                                    if (!boolFound)
                                    {
                                        continue;
                                    }

                                    if (strFolderName != lastLoggedFolder)
                                    {
                                        // An empty name still updates lastLoggedFolder, but
                                        // nothing is written to the log for it.
                                        if (strFolderName.Length > 0)
                                        {
                                            try
                                            {
                                                var commonText = string.Empty;
                                                // Writes two log lines: the source folder segment,
                                                // then the account it maps to, each after a
                                                // looked-up label and separator.
                                                commonText = StringLookup.GetString(28992) + StringLookup.GetString(20657) + path;
                                                txtLogMessage(commonText);
                                                commonText = StringLookup.GetString(29021) + StringLookup.GetString(20657) + strFolderName;
                                                txtLogMessage(commonText);
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        lastLoggedFolder = strFolderName;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch
                        {
                        }
                    }

                    try
                    {
                        // Index route: it runs only when outputKind is 13 or 28 and the index
                        // option is checked. No server connection is opened, and
                        // ReadFolderStructure receives null for all three client arguments.
                        if ((outputKind == 13 || outputKind == 28) && createIndexCheckBox.Checked)
                        {
                            string folderPath = string.Empty;

                            // With compression on, folderPath stays empty, and the block below
                            // empties it again.
                            if (!compressCheckBox.Checked)
                                folderPath = outputPathTextBox.Text.ToString();

                            string originalName = string.Empty;

                            // originalName is the text after the last backslash, with the string
                            // at 28171 removed. For C:\src\Alice\Inbox.mbox, lastSlashIndex is 12,
                            // so originalName starts as Inbox.mbox. A path with no backslash
                            // leaves originalName empty.
                            int lastSlashIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                            if (lastSlashIndex != -1)
                            {
                                originalName = srcMboxFiles[i].ToString().Substring(lastSlashIndex + 1);
                                originalName = originalName.Replace(StringLookup.GetString(28171), "");

                            }


                            try
                            {
                                if(compressCheckBox.Checked == false)
                                {
                                    // On this route outputKind is 13 or 28, so this check always
                                    // passes.
                                    if (outputKind != 29)
                                    {
                                        // folderCreated is set on the authOption path once a
                                        // prefixed parent folder has been made. When it is set,
                                        // the name's occurrences of the string at 2069 are
                                        // replaced by the string at 7544, and 2069 is used as the
                                        // separator. Otherwise the string at 7541 is used.
                                        if (folderCreated)
                                        {
                                            originalName = originalName.Replace(StringLookup.GetString(2069), StringLookup.GetString(7544));
                                            folderPath = folderPath + StringLookup.GetString(2069) + originalName;
                                        }
                                        else
                                            folderPath = folderPath + StringLookup.GetString(7541) + originalName;
                                    }
                                }
                                else
                                {
                                    folderPath = string.Empty;
                                }
                            }
                            catch
                            {

                            }


                            // currentMboxFile is set before every ReadFolderStructure call in this
                            // method.
                            currentMboxFile = srcMboxFiles[i].ToString();
                            ReadFolderStructure(21, null, folderPath, srcMboxFiles[i].ToString(), "", exchangeFolder, null, null, null);


                        }
                        else if (authOptionCheckBox.Checked)
                        {
                            // A new Chilkat.Imap object is created and unlocked for every file on
                            // this route.
                            Chilkat.Imap imap;
                            Boolean success;
                            Boolean success2;

                            try
                            {
                                imap = new Chilkat.Imap();

                                success = imap.UnlockComponent(StringLookup.GetString(25651));
                                // A failed unlock ends the whole run and resets the controls, as
                                // the login-failure path below does.
                                if (success == false)
                                {
                                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                                    DialogResult result;
                                    result = MessageBox.Show(StringLookup.GetString(25706), messageBoxCaption, buttons, MessageBoxIcon.Error);
                                    ResetControls();
                                    return;
                                }
                            }
                            catch
                            {
                                MessageBoxButtons buttons = MessageBoxButtons.OK;
                                DialogResult result;
                                result = MessageBox.Show(StringLookup.GetString(25706), messageBoxCaption, buttons, MessageBoxIcon.Error);
                                ResetControls();
                                return;
                            }

                            // SSL is always on and the port comes from imapPort. If Connect fails,
                            // nothing else happens for this file and the loop moves on; a failed
                            // Login likewise falls through without a message.
                            imap.Ssl = true;
                            imap.Port = imapPort;

                            success = imap.Connect(host);

                            success2 = true;
                            if (success == true)
                            {
                                success2 = imap.Login(imapUser, imapPassword);
                                if (success2)
                                {
                                    // The cancel check comes after login, so a cancelled run still
                                    // connects once more before the loop ends.
                                    if (cancelRequested)
                                        break;

                                    string originalName = string.Empty;

                                    int lastSlashIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                                    if (lastSlashIndex != -1)
                                    {
                                        originalName = srcMboxFiles[i].ToString().Substring(lastSlashIndex + 1);
                                        originalName = originalName.Replace(StringLookup.GetString(28171), "");

                                    }

                                    // Unlike the index route, the base path here is always the
                                    // output text, even with compression on; the compression case
                                    // then empties it below.
                                    String folderPath = outputPathTextBox.Text.ToString();

                                    try
                                    {
                                        if(compressCheckBox.Checked == false)
                                        {
                                            if (outputKind != 29)
                                            {
                                                // The first attempt creates output path + string
                                                // 24856 + name. If that fails, the output path
                                                // prefixed with the string at 27760 is created as a
                                                // parent. On success, that parent is written back to
                                                // the output box and folderCreated is set, and the
                                                // child is created under it using the 2069
                                                // separator. Later files, and the other routes, then
                                                // start from the prefixed path.
                                                folderPath = folderPath + StringLookup.GetString(24856) + originalName;
                                                success2 = imap.CreateMailbox(folderPath);
                                                if (!success2)
                                                {
                                                    folderPath = StringLookup.GetString(27760) + outputPathTextBox.Text.ToString();
                                                    success2 = imap.CreateMailbox(folderPath);
                                                    if (success2)
                                                    {
                                                        SetOutputPathText(folderPath);
                                                        folderCreated = true;
                                                        folderPath = folderPath + StringLookup.GetString(2069) + originalName;
                                                        success2 = imap.CreateMailbox(folderPath);
                                                    }
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // With compression, the upload goes to an empty path.
                                            // success2 still holds the Login result, so the upload
                                            // goes ahead.
                                            folderPath = string.Empty;
                                        }
                                    }
                                    catch
                                    {

                                    }

                                    // success2 is true when the last folder creation succeeded. It
                                    // is also true when no creation was attempted (compression on,
                                    // or outputKind 29), because it still holds the Login result.
                                    if (success2 == true)
                                    {
                                        // The connected client is kept in chilkatImap, presumably
                                        // for use while ReadFolderStructure runs. The file is then
                                        // passed in as the eighth argument, and the connection is
                                        // closed afterwards. Disconnect errors are ignored.
                                        chilkatImap = imap;
                                        currentMboxFile = srcMboxFiles[i].ToString();
                                        ReadFolderStructure(21, null, folderPath, srcMboxFiles[i].ToString(), "", exchangeFolder, null, imap, null);

                                        try
                                        {
                                            success = imap.Disconnect();
                                        }
                                        catch
                                        {
                                        }


                                    }
                                    else
                                    {
                                        // A failed folder creation ends the whole run. The message
                                        // shown depends on outputKind; for 13/28 and for 15 a
                                        // looked-up process target is also started. Any other
                                        // outputKind gets no message but still resets and returns.
                                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                                        if ((outputKind == 13) || (outputKind == 28))
                                        {
                                            strLog = StringLookup.GetString(26271);
                                            MessageBox.Show(strLog, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                                            System.Diagnostics.Process.Start(StringLookup.GetString(26737));
                                        }
                                        else if (outputKind == 15)
                                        {
                                            MessageBox.Show(StringLookup.GetString(26836), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                                            System.Diagnostics.Process.Start(StringLookup.GetString(27342));
                                        }
                                        else if ((outputKind == 29) || (outputKind == 30) || (outputKind == 27))
                                        {
                                            MessageBox.Show(StringLookup.GetString(27463), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                                        }
                                        ResetControls();

                                        return;

                                    }
                                }
                            }
                        }
                        else
                        {
                            // Default route: clientKind 0 uses the Aspose ImapClient; any other
                            // value uses the MailBee Imap.
                            String folderPath = outputPathTextBox.Text.ToString();

                            ImapClient imapClient = null;
                            // This Imap instance is made even when clientKind is 0, and is still
                            // passed as the last argument to ReadFolderStructure. When clientKind
                            // is not 0, it is replaced at the connect step.
                            Imap imap = new Imap();

                            // On this route the cancel check runs before any connection is opened.
                            if (cancelRequested)
                                break;

                            string originalName = string.Empty;

                            int lastSlashIndex = srcMboxFiles[i].ToString().LastIndexOf('\\');
                            if (lastSlashIndex != -1)
                            {
                                originalName = srcMboxFiles[i].ToString().Substring(lastSlashIndex + 1);
                                originalName = originalName.Replace(StringLookup.GetString(28171), "");
                            }

                            if (clientKind == 0)
                            {
                                // The constructor takes host, port and credentials; no explicit
                                // connect or login call is made here.
                                imapClient = new ImapClient(host, imapPort, imapUser, imapPassword);
                                imapClient.Timeout = 400000;

                                try
                                {
                                    if (compressCheckBox.Checked == false)
                                    {
                                        if (outputKind != 29)
                                        {
                                            if (folderCreated)
                                            {
                                                originalName = originalName.Replace(StringLookup.GetString(2069), StringLookup.GetString(7544));
                                                folderPath = folderPath + StringLookup.GetString(2069) + originalName;
                                            }
                                            else
                                                folderPath = folderPath + StringLookup.GetString(24856) + originalName;
                                        }

                                        // The folder is created only if it does not exist. Any
                                        // error in naming or creation is swallowed, so the upload
                                        // still runs against the computed path.
                                        if (!imapClient.ExistFolder(folderPath))
                                        {
                                            imapClient.CreateFolder(folderPath);
                                        }
                                    }
                                    else
                                    {
                                        folderPath = string.Empty;
                                    }
                                }
                                catch
                                {

                                }

                                // asposeImapClient holds this client alongside the imapClient
                                // argument passed to ReadFolderStructure.
                                asposeImapClient = imapClient;
                            }
                            else
                            {
                                try
                                {
                                    imap = new Imap();
                                    // If Connect or Login returns false, nothing in this block
                                    // runs. folderPath then stays the plain output path, and the
                                    // file is still handed to ReadFolderStructure with this
                                    // unconnected client.
                                    if (imap.Connect(host, imapPort))
                                    {

                                        if (imap.Login(imapUser, imapPassword))
                                        {


                                            if (compressCheckBox.Checked == false)
                                            {
                                                if (outputKind != 29)
                                                {
                                                    if (folderCreated)
                                                    {
                                                        originalName = originalName.Replace(StringLookup.GetString(2069), StringLookup.GetString(7544));
                                                        folderPath = folderPath + StringLookup.GetString(2069) + originalName;
                                                    }
                                                    else
                                                        folderPath = folderPath + StringLookup.GetString(24856) + originalName;
                                                }
                                                // The folder list is requested with folderPath as
                                                // the filter, and an empty result is taken to mean
                                                // the folder is absent, so it is created.
                                                FolderCollection fc = imap.DownloadFolders(false, null, folderPath);
                                                if (fc.Count == 0)
                                                {
                                                    imap.CreateFolder(folderPath);
                                                }
                                            }
                                            else
                                            {
                                                folderPath = string.Empty;
                                            }

                                            // mailBeeImap is assigned only after a successful
                                            // login.
                                            mailBeeImap = imap;

                                            try
                                            {
                                                if (enableImapLog)
                                                {
                                                    // Session logging is turned on only when
                                                    // enableImapLog is set. The log file sits under the
                                                    // installation path, and MaxSize is set to 5242880,
                                                    // which is 5 × 1024 × 1024.
                                                    imap.Log.Enabled = true;
                                                    imap.Log.Filename = strInstallationPath + StringLookup.GetString(29062);
                                                    imap.Log.MaxSize = 5242880;
                                                }

                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }

                            currentMboxFile = srcMboxFiles[i].ToString();

                            // Exactly one client argument is meaningful here: imapClient when
                            // clientKind is 0, otherwise the MailBee imap.
                            ReadFolderStructure(21, null, folderPath, srcMboxFiles[i].ToString(), "", exchangeFolder, imapClient, null, imap);

                            try
                            {
                                // The cleanup call is chosen by clientKind to match the client
                                // used above. Errors from Dispose or Disconnect are ignored.
                                if (clientKind == 0)
                                    imapClient.Dispose();
                                else
                                {
                                    imap.Disconnect();
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while handling a single file ends the whole run. The
                        // remaining files are not processed and no summary is shown.
                        MessageBox.Show(ex.Message);
                        ResetControls();
                        return;
                    }
                }

                // folderName is the trimmed output text. It may already carry the prefix written
                // back on the authOption path.
                folderName = outputPathTextBox.Text.Trim();
                if (compressCheckBox.Checked)
                {
                    // With compression, folderName is replaced by a fixed looked-up name. strLog
                    // starts with one of two texts chosen by cancelRequested, then gets a suffix
                    // chosen by outputKind. An outputKind outside the six listed values gets no
                    // suffix.
                    folderName = StringLookup.GetString(29079);
                    if (cancelRequested)
                        strLog = StringLookup.GetString(28361);
                    else
                        strLog = StringLookup.GetString(28400);
                    if (outputKind == 13)
                        strLog += StringLookup.GetString(29116) + folderName;
                    else if (outputKind == 28)
                        strLog += StringLookup.GetString(29280) + folderName;
                    else if (outputKind == 15)
                        strLog += StringLookup.GetString(29448) + folderName;
                    else if (outputKind == 29)
                        strLog += StringLookup.GetString(29612) + folderName;
                    else if (outputKind == 30)
                        strLog += StringLookup.GetString(29784) + folderName;
                    else if (outputKind == 27)
                        strLog += StringLookup.GetString(29968) + folderName;
                }
                else
                {
                    if (cancelRequested)
                        strLog = StringLookup.GetString(28361);
                    else
                        strLog = StringLookup.GetString(28400);

                    if (outputKind == 13) strLog += StringLookup.GetString(30120) + folderName;
                    else if (outputKind == 28) strLog += StringLookup.GetString(30252) + folderName;
                    else if (outputKind == 15) strLog += StringLookup.GetString(30388) + folderName;
                    else if (outputKind == 29) strLog += StringLookup.GetString(30520) + folderName;
                    else if (outputKind == 30) strLog += StringLookup.GetString(30660) + folderName;
                    else if (outputKind == 27) strLog += StringLookup.GetString(30812) + folderName;
                }

                try
                {
                    // An outputKind outside the six listed values leaves logMessage empty, and an
                    // empty line is logged.
                    string logMessage = string.Empty;
                    if (outputKind == 13) logMessage = StringLookup.GetString(30931) + folderName;
                    else if (outputKind == 28) logMessage = StringLookup.GetString(30962) + folderName;
                    else if (outputKind == 15) logMessage = StringLookup.GetString(30997) + folderName;
                    else if (outputKind == 29) logMessage = StringLookup.GetString(31028) + folderName;
                    else if (outputKind == 30) logMessage = StringLookup.GetString(31067) + folderName;
                    else if (outputKind == 27) logMessage = StringLookup.GetString(31118) + folderName;
                    txtLogMessage(logMessage);

                    try
                    {
                        // Searches this subfolder of exportBasePath recursively for files matching
                        // the pattern at 3188. A log line is written only when at least one file
                        // is found; a missing folder throws, and the empty catch ignores it.
                        String[] pdfFiles = Directory.GetFiles(exportBasePath + StringLookup.GetString(31147), StringLookup.GetString(3188), SearchOption.AllDirectories);
                        if (pdfFiles.Length > 0)
                        {
                            logMessage = string.Concat(StringLookup.GetString(31172), exportBasePath + StringLookup.GetString(31147));
                            txtLogMessage(logMessage);
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // The same check runs for a second subfolder, with its own label and path.
                        String[] pdfFiles = Directory.GetFiles(exportBasePath + StringLookup.GetString(31304), StringLookup.GetString(3188), SearchOption.AllDirectories);
                        if (pdfFiles.Length > 0)
                        {
                            logMessage = string.Concat(StringLookup.GetString(31319), exportBasePath + StringLookup.GetString(31304));
                            txtLogMessage(logMessage);
                        }
                    }
                    catch
                    {
                    }
                    // The closing log line differs between cancelled and completed runs.
                    if (cancelRequested)
                        txtLogMessage(string.Concat(new string[] { StringLookup.GetString(28575) }));
                    else
                        txtLogMessage(string.Concat(new string[] { StringLookup.GetString(28630) }));
                }
                catch
                {
                }

                // Controls are reset before the summary box, so they are already reset while the
                // summary is shown.
                ResetControls();

                TopMostMessageBox.Show(strLog, messageBoxCaption);

                // When outlookNotInstalled is set, a second message follows the summary.
                if (outlookNotInstalled)
                {
                    strLog = StringLookup.GetString(28715);
                    TopMostMessageBox.Show(strLog, messageBoxCaption);
                }
                var instPath = strInstallationPath + StringLookup.GetString(5857);
                // A looked-up program is started with this installation-path file as its argument,
                // but only if the file exists.
                if (System.IO.File.Exists(instPath))
                {
                    System.Diagnostics.Process.Start(StringLookup.GetString(28967), instPath);
                }
            }
            catch (Exception ex)
            {
                // This path shows only the exception message and resets the controls; no summary
                // or log lines follow.
                MessageBox.Show(ex.Message);
                ResetControls();
            }
        }
    }
}
