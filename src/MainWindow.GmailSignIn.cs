/*
 * Validates mail account input, signs in to a mail server, prepares the target folder there and
 * then starts the background upload; it also picks an output location on disk. OnProcessDoWork
 * picks a sign-in routine by outputKind. GmailOption either gets a service object through
 * Resources.Converter or connects with Aspose.Email ImapClient, making up to three attempts on
 * different hosts. A successful sign-in leaves host, imapPort, imapUser and imapPassword in
 * fields, and StartConversionWorker then disables the inputs and starts a thread running
 * RunMailboxUpload. Validation and connection failures that stop the process mostly show a message
 * box and call ResetControls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        // ==================== GmailOption ====================
        public void GmailOption()
        {
            // Kinds 13 and 28 with createIndexCheckBox checked need only the user field and no
            // password, and get their service object from Resources.Converter.CreateGmailService
            // instead of an IMAP login.
            if ((outputKind == 13 || outputKind == 28)
                && createIndexCheckBox.Checked)
            {
                try
                {
                    // Cleared first so that after this branch pendingFiles holds at most the one
                    // account address added below.
                    pendingFiles.Clear();
                    string message;
                    MessageBoxButtons buttons;
                    // A blank or all-space user field stops here. This branch is entered only for
                    // kinds 13 and 28, so one of the two messages is always chosen.
                    if (credentialsTextBox.Text.Trim() == string.Empty)
                    {
                        message = string.Empty;
                        if (outputKind == 13)
                            message = Resources.StringLookup.Get(25049);
                        else if (outputKind == 28)
                            message = Resources.StringLookup.Get(27830);
                        buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message,
                            messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                        // Unchecking anonymousCheckBox and calling ResetControls return the form
                        // to an editable state before leaving without starting a worker.
                        anonymousCheckBox.Checked = false;
                        ResetControls();
                        return;
                    }
                    ReportProgressStatus(-1);
                    string userId = string.Empty;
                    // The folder under strInstallationPath is created first because the same path
                    // is passed as the last argument to CreateGmailService.
                    if (!Directory.Exists(strInstallationPath +
                            Resources.StringLookup.Get(27947)))
                    {
                        Directory.CreateDirectory(strInstallationPath +
                            Resources.StringLookup.Get(27947));
                    }
                    // userId and googleUserCredential are ref parameters. userId starts empty, and
                    // only a non-empty value returned here counts as a sign-in below.
                    gmailService = Resources.Converter.CreateGmailService(
                        lastSetting,
                        exchangeUrl,
                        exchangeUserName,
                        exchangeDomain,
                        credentialsTextBox.Text,
                        strInstallationPath,
                        windowTitle,
                        ref userId,
                        ref googleUserCredential,
                        strInstallationPath +
                        Resources.StringLookup.Get(27947));
                    if (userId.Length > 0)
                    {
                        gmailUserId = userId;
                        string userName = credentialsTextBox.Text;
                        // An entry with no '@' gets the looked-up suffix appended, so an entry abc
                        // becomes abc plus that suffix in both pendingFiles and imapUser. An entry
                        // with '@' is used as typed.
                        if (userName.IndexOf('@') == -1)
                        {
                            pendingFiles.Add(credentialsTextBox.Text +
                                Resources.StringLookup.Get(25793));
                            imapUser = credentialsTextBox.Text +
                                Resources.StringLookup.Get(25793);
                        }
                        else
                        {
                            pendingFiles.Add(credentialsTextBox.Text);
                            imapUser = credentialsTextBox.Text;
                        }
                    }
                }
                catch { }
                // Runs even when CreateGmailService threw or returned an empty userId, because the
                // catch above discards every exception. In that case gmailUserId and imapUser keep
                // their earlier values.
                StartConversionWorker();
            }
            else
            {
                // When EnsureTargetFolder returns true, no credentials are checked and no server
                // is contacted. clientKind is 1 in this mode and 0 in the IMAP mode below.
                if (EnsureTargetFolder())
                {
                    clientKind = 1;
                    // A checked and visible anonymousCheckBox calls ShowProgress with 0 and then 1
                    // instead of starting the upload thread. The same choice is made after a
                    // successful IMAP sign-in.
                    if (anonymousCheckBox.Checked && anonymousCheckBox.Visible)
                    {
                        ShowProgress(0);
                        ShowProgress(1);
                    }
                    else
                    {
                        StartConversionWorker();
                    }
                }
                else
                {
                    // Declared outside the try blocks so each retry and error path can dispose
                    // whichever client was created last.
                    Aspose.Email.Clients.Imap.ImapClient imapClient = null;
                    clientKind = 0;
                    try
                    {
                        string validationMessage;
                        MessageBoxButtons validationButtons;
                        // Both user and password are required. The message depends on outputKind
                        // and stays empty for kinds other than 13, 15, 27, 28, 29 and 30.
                        if (credentialsTextBox.Text.Trim() == string.Empty ||
                            passwordTextBox.Text.Trim() == string.Empty)
                        {
                            validationMessage = string.Empty;
                            if (outputKind == 13)
                                validationMessage = Resources.StringLookup.Get(25049);
                            else if (outputKind == 28)
                                validationMessage = Resources.StringLookup.Get(25239);
                            else if (outputKind == 15)
                                validationMessage = Resources.StringLookup.Get(25144);
                            else if (outputKind == 29)
                                validationMessage = Resources.StringLookup.Get(25338);
                            else if (outputKind == 30)
                                validationMessage = Resources.StringLookup.Get(25441);
                            else if (outputKind == 27)
                                validationMessage = Resources.StringLookup.Get(25556);
                            validationButtons = MessageBoxButtons.OK;
                            MessageBox.Show(validationMessage, messageBoxCaption, validationButtons, MessageBoxIcon.Exclamation);
                            anonymousCheckBox.Checked = false;
                            ResetControls();
                            return;
                        }
                        // folderName starts as the output path text and may gain a looked-up
                        // prefix if the server refuses to create the folder under its own name.
                        string folderName = outputPathTextBox.Text;
                        try
                        {
                            ReportProgressStatus(-1);
                            string domainSuffix = string.Empty;
                            string loginName;
                            // Each kind sets the login suffix, host and port. Kinds 13 and 28
                            // share a suffix and host, 15 has its own, 29 and 30 use no suffix,
                            // and 27 takes host and port from the form. Any other kind leaves host
                            // and imapPort as they were.
                            if (outputKind == 13 || outputKind == 28)
                            {
                                // This is the same looked-up suffix that the index path above
                                // appends to entries without '@'.
                                domainSuffix = Resources.StringLookup.Get(25793);
                                host =
                                    Resources.StringLookup.Get(25814);
                                imapPort = 993;
                            }
                            else if (outputKind == 15)
                            {
                                domainSuffix = Resources.StringLookup.Get(25843);
                                host =
                                    Resources.StringLookup.Get(25864);
                                imapPort = 993;
                            }
                            else if (outputKind == 29)
                            {
                                domainSuffix = "";
                                host =
                                    Resources.StringLookup.Get(25903);
                                imapPort = 993;
                            }
                            else if (outputKind == 30)
                            {
                                domainSuffix = "";
                                host =
                                    Resources.StringLookup.Get(25960);
                                imapPort = 993;
                            }
                            else if (outputKind == 27)
                            {
                                // For kind 27, fileNameTextBox holds the host and domainTextBox
                                // the port, and both must be filled. When both are blank, the host
                                // field is the one reported.
                                if (fileNameTextBox.Text.Trim() == string.Empty ||
                                    domainTextBox.Text.Trim() == string.Empty)
                                {
                                    string missingFieldMessage = string.Empty;
                                    if (fileNameTextBox.Text.Trim() == string.Empty)
                                        missingFieldMessage = Resources.StringLookup.Get(
                                            26023);
                                    else
                                        missingFieldMessage = Resources.StringLookup.Get(
                                            26080);
                                    MessageBoxButtons missingFieldButtons = MessageBoxButtons.OK;
                                    MessageBox.Show(missingFieldMessage, messageBoxCaption, missingFieldButtons, MessageBoxIcon.Exclamation);
                                    anonymousCheckBox.Checked = false;
                                    ResetControls();
                                    return;
                                }
                                domainSuffix = "";
                                host = fileNameTextBox.Text;
                                // A non-numeric port makes TryParse set imapPort to 0, and the
                                // sign-in below is still attempted with it.
                                bool portParsed = int.TryParse(domainTextBox.Text,
                                    out imapPort);
                            }
                            imapUser = credentialsTextBox.Text;
                            imapPassword = passwordTextBox.Text;
                            loginName = imapUser;
                            // The suffix is appended only when the lower-cased, trimmed entry
                            // lacks it. For example, for kind 15 an entry without that suffix
                            // signs in as the entry plus the suffix, and loginName records the
                            // name actually used.
                            if (imapUser.ToLower().Trim().Contains(domainSuffix))
                                imapClient = new Aspose.Email.Clients.Imap.ImapClient(host,
                                    imapPort, loginName, imapPassword);
                            else
                            {
                                imapClient = new Aspose.Email.Clients.Imap.ImapClient(host,
                                    imapPort, loginName + domainSuffix,
                                    imapPassword);
                                loginName = loginName + domainSuffix;
                            }
                            // The first attempt allows 40000 ms; the retries below allow 15000 ms.
                            imapClient.Timeout = 40000;
                            // An exception from this call, from the constructor above or from the
                            // folder steps below sends control to the catch that retries.
                            Aspose.Email.Clients.Imap.ImapFolderInfo inboxInfo = imapClient.GetFolderInfo(
                                Resources.StringLookup.Get(27992));
                            // A missing target folder is created. If the server rejects the name,
                            // the looked-up prefix is added, the new name is written back through
                            // SetOutputPathText, and folderCreated is set. A second failure goes
                            // on to the retry catch.
                            if (!imapClient.ExistFolder(folderName))
                            {
                                try
                                {
                                    imapClient.CreateFolder(folderName);
                                }
                                catch
                                {
                                    folderName = Resources.StringLookup.Get(27760) + folderName;
                                    imapClient.CreateFolder(folderName);
                                    SetOutputPathText(folderName);
                                    folderCreated = true;
                                }
                            }
                            imapClient.Dispose();
                            // imapUser is replaced by the suffixed login only after success, so
                            // the retry paths below sign in with the name as typed.
                            imapUser = loginName;
                        }
                        catch (Exception)
                        {
                            // Kinds 29 and 30 switch to alternate looked-up hosts on port 993 for
                            // the retry. Other kinds retry the same host and port.
                            if (outputKind == 29)
                            {
                                host =
                                    Resources.StringLookup.Get(27773);
                                imapPort = 993;
                            }
                            else if (outputKind == 30)
                            {
                                host =
                                    Resources.StringLookup.Get(26145);
                                imapPort = 993;
                            }
                            try
                            {
                                // Reset from the output path text so each attempt starts from what
                                // that box holds, including a prefix added by an earlier attempt.
                                folderName = outputPathTextBox.Text;
                                // imapClient is null here if the constructor above threw, so it
                                // is disposed only when it was made.
                                if (imapClient != null)
                                    imapClient.Dispose();
                                // Unlike the first attempt, no suffix is appended here. For kinds
                                // 13, 15 and 28, an entry lacking the suffix therefore signs in
                                // with the bare entry.
                                imapClient = new Aspose.Email.Clients.Imap.ImapClient(host,
                                    imapPort,
                                    imapUser, imapPassword);
                                imapClient.Timeout = 15000;
                                Aspose.Email.Clients.Imap.ImapFolderInfo retryInboxInfo = imapClient.GetFolderInfo(
                                    Resources.StringLookup.Get(27992));
                                if (!imapClient.ExistFolder(folderName))
                                {
                                    try
                                    {
                                        imapClient.CreateFolder(folderName);
                                    }
                                    catch
                                    {
                                        folderName = Resources.StringLookup.Get(27760)
                                            + folderName;
                                        imapClient.CreateFolder(folderName);
                                        SetOutputPathText(folderName);
                                        folderCreated = true;
                                    }
                                }
                                imapClient.Dispose();
                            }
                            catch
                            {
                                // Kind 30 gets a third attempt on another host. Every other kind
                                // stops here.
                                if (!(outputKind == 30))
                                {
                                    MessageBoxButtons errorButtons = MessageBoxButtons.OK;
                                    // Kinds 13 and 28, and kind 15, each show a message and then
                                    // start a process with a looked-up string. Kind 30 is excluded
                                    // above, so the last test matches only kinds 29 and 27. Any
                                    // other kind returns without a message.
                                    if (outputKind == 13 ||
                                        outputKind == 28)
                                    {
                                        string errorMessage = Resources.StringLookup.Get(26271);
                                        MessageBox.Show(errorMessage, messageBoxCaption, errorButtons,
                                            MessageBoxIcon.Exclamation);
                                        Process helpProcess = Process.Start(Resources.StringLookup.Get(26737));
                                    }
                                    else if (outputKind == 15)
                                    {
                                        MessageBox.Show(
                                            Resources.StringLookup.Get(26836),
                                            messageBoxCaption, errorButtons, MessageBoxIcon.Exclamation);
                                        Process helpProcess = Process.Start(Resources.StringLookup.Get(27342));
                                    }
                                    else if (!(outputKind != 29 && outputKind != 30) ||
                                             outputKind == 27)
                                        MessageBox.Show(
                                            Resources.StringLookup.Get(27463),
                                            messageBoxCaption, errorButtons, MessageBoxIcon.Exclamation);
                                    if (imapClient != null)
                                        imapClient.Dispose();
                                    anonymousCheckBox.Checked = false;
                                    ResetControls();
                                    return;
                                }
                                // Third attempt, reached only by kind 30, with another looked-up
                                // host on port 993.
                                host =
                                    Resources.StringLookup.Get(26208);
                                imapPort = 993;
                                try
                                {
                                    folderName = outputPathTextBox.Text;
                                    if (imapClient != null)
                                        imapClient.Dispose();
                                    imapClient = new Aspose.Email.Clients.Imap.ImapClient(host,
                                        imapPort,
                                        imapUser, imapPassword);
                                    imapClient.Timeout = 15000;
                                    Aspose.Email.Clients.Imap.ImapFolderInfo fallbackInboxInfo = imapClient.GetFolderInfo(
                                        Resources.StringLookup.Get(27992));
                                    if (!imapClient.ExistFolder(folderName))
                                    {
                                        try
                                        {
                                            imapClient.CreateFolder(folderName);
                                        }
                                        catch
                                        {
                                            folderName = Resources.StringLookup.Get(27760)
                                                + folderName;
                                            imapClient.CreateFolder(folderName);
                                            SetOutputPathText(folderName);
                                            folderCreated = true;
                                        }
                                    }
                                    imapClient.Dispose();
                                }
                                catch
                                {
                                    // Only kind 30 reaches this catch, so of the branches below
                                    // only the final generic message is shown before the client is
                                    // disposed and the form reset.
                                    MessageBoxButtons fallbackButtons = MessageBoxButtons.OK;
                                    if (outputKind == 13 ||
                                        outputKind == 28)
                                    {
                                        string fallbackMessage = Resources.StringLookup.Get(26271);
                                        MessageBox.Show(fallbackMessage, messageBoxCaption,
                                            fallbackButtons, MessageBoxIcon.Exclamation);
                                        Process helpProcess = Process.Start(Resources.StringLookup.Get(26737));
                                    }
                                    else if (outputKind == 15)
                                    {
                                        MessageBox.Show(
                                            Resources.StringLookup.Get(26836),
                                            messageBoxCaption, fallbackButtons, MessageBoxIcon.Exclamation);
                                        Process helpProcess = Process.Start(Resources.StringLookup.Get(27342));
                                    }
                                    else if (!(outputKind != 29 && outputKind != 30) ||
                                             outputKind == 27)
                                    {
                                        MessageBox.Show(
                                            Resources.StringLookup.Get(27463),
                                            messageBoxCaption, fallbackButtons, MessageBoxIcon.Exclamation);
                                    }
                                    if (imapClient != null)
                                        imapClient.Dispose();
                                    anonymousCheckBox.Checked = false;
                                    ResetControls();
                                    return;
                                }
                            }
                        }
                        // Reached after any successful attempt. The same anonymousCheckBox test as
                        // in the EnsureTargetFolder branch decides between ShowProgress and
                        // starting the upload thread.
                        if (anonymousCheckBox.Checked && anonymousCheckBox.Visible)
                        {
                            ShowProgress(0);
                            ShowProgress(1);
                        }
                        else
                        {
                            StartConversionWorker();
                        }
                    }
                    catch (Exception)
                    {
                        // Catches failures outside the connection attempts, such as in validation
                        // or lookups, shows a generic message and resets. Unlike the other exits,
                        // it does not uncheck anonymousCheckBox.
                        string errorMessage = Resources.StringLookup.Get(24976);
                        MessageBoxButtons errorButtons = MessageBoxButtons.OK;
                        MessageBox.Show(errorMessage, messageBoxCaption, errorButtons, MessageBoxIcon.Exclamation);
                        ResetControls();
                    }
                }
            }
        }

        // ==================== Threading / background work ====================
        private void StartConversion()
        {
            try
            {
                // Controls may be touched only from the thread that owns them. A call from another
                // thread re-enters this method through Invoke, which blocks until the UI thread
                // has run it.
                if (!filterPanel.InvokeRequired)
                {
                    actionButton.Enabled = true;
                    // Each call creates a new thread running RunMailboxUpload and replaces
                    // workerThread. The button text changes and the inputs are disabled before
                    // Start, so they cannot be edited during the upload.
                    workerThread =
                        new System.Threading.Thread(new System.Threading.ThreadStart(RunMailboxUpload));
                    if (workerThread != null)
                    {
                        actionButton.Text =
                            Resources.StringLookup.Get(5336);
                        browseButton2.Enabled = false;
                        credentialsTextBox.Enabled = false;
                        passwordTextBox.Enabled = false;
                        fileNameTextBox.Enabled = false;
                        domainTextBox.Enabled = false;
                    }
                    workerThread.Start();
                }
                else
                {
                    StartConversionDelegate invoker = new StartConversionDelegate(
                        StartConversion);
                    this.Invoke(invoker, new object[0]);
                }
            }
            catch
            {
                // Any failure, including one from starting the thread, returns the form to its
                // idle state through ResetControls.
                ResetControls();
            }
        }

        /// <summary>
        /// This does the same work as StartConversion but has its own delegate type. Both start
        /// RunMailboxUpload.
        /// </summary>
        private void StartConversionWorker()
        {
            try
            {
                if (!filterPanel.InvokeRequired)
                {
                    actionButton.Enabled = true;
                    workerThread =
                        new System.Threading.Thread(new System.Threading.ThreadStart(RunMailboxUpload));
                    if (workerThread != null)
                    {
                        actionButton.Text =
                            Resources.StringLookup.Get(5336);
                        browseButton2.Enabled = false;
                        credentialsTextBox.Enabled = false;
                        passwordTextBox.Enabled = false;
                        fileNameTextBox.Enabled = false;
                        domainTextBox.Enabled = false;
                    }
                    workerThread.Start();
                }
                else
                {
                    // Off the UI thread, the call is repeated through Invoke with an empty
                    // argument array, matching the parameterless delegate.
                    StartConversionWorkerDelegate invoker =
                        new StartConversionWorkerDelegate(StartConversionWorker);
                    this.Invoke(invoker, new object[0]);
                }
            }
            catch
            {
                ResetControls();
            }
        }

        /// <summary>
        /// Chooses the sign-in routine by outputKind. Kinds 13, 15, 27, 28, 29 and 30 use
        /// GmailOption unless authOptionCheckBox is checked, which selects IMAPOption. Kinds 14 and
        /// 24 use Office365Option, 25 and 26 use ExchangeServerOption, and any other kind does
        /// nothing. Exceptions are discarded here, so failures surface only through what each
        /// routine shows itself.
        /// </summary>
        private void OnProcessDoWork(object sender,
            System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                if (outputKind == 13 || outputKind == 15 ||
                    outputKind == 27 || outputKind == 28 ||
                    outputKind == 29 || outputKind == 30)
                {
                    if (!authOptionCheckBox.Checked)
                        GmailOption();
                    else
                        IMAPOption();
                }
                else
                {
                    if (outputKind == 14 || outputKind == 24)
                        Office365Option();
                    else if (outputKind == 25 || outputKind == 26)
                        ExchangeServerOption();
                }
            }
            catch { }
        }

        /// <summary>
        /// Fills outputPathTextBox for the chosen output kind. Kinds 0 and 17 pick a file through
        /// outputFileDialog; every other kind picks a folder, which is created at once.
        /// </summary>
        private void BrowseOutputPath(object sender,
            System.EventArgs e)
        {
            string timestamp;
            string targetPath;
            System.DateTime now;
            // The condition excludes exactly kinds 0 and 17, which the two later branches handle,
            // so every kind takes one branch.
            if (outputKind != 0 && !(outputKind == 17))
            {
                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    now = DateTime.Now;
                    // The timestamp uses a looked-up format and is appended only when baseFileName
                    // equals the looked-up default name. A custom base name is used unchanged:
                    // with base name Report, the folder becomes the selected path, the looked-up
                    // separator and Report.
                    timestamp = now.ToString(Resources.StringLookup.Get(5886));
                    targetPath = folderBrowser.SelectedPath;
                    if (baseFileName != Resources.StringLookup.Get(5447))
                        targetPath = targetPath + Resources.StringLookup.Get(7541) + baseFileName;
                    else 
                        targetPath = targetPath + Resources.StringLookup.Get(7541) + baseFileName + Resources.StringLookup.Get(7544) + timestamp;
                    if (outputKind == 20 || outputKind == 21)
                    {
                        // Kinds 20 and 21 create an empty file at the target path, closing its
                        // handle at once with Dispose. They then create a directory named from
                        // that path plus a looked-up suffix; the text box and notesFilePath point
                        // at the directory, not the file.
                        currentMboxPath = targetPath;
                        File.Create(currentMboxPath).Dispose();
                        currentMboxPath = targetPath + Resources.StringLookup.Get(7628);
                        Directory.CreateDirectory(currentMboxPath);
                        outputPathTextBox.Text = currentMboxPath;
                    }
                    else
                    {
                        // Other folder kinds get the directory itself. CreateDirectory does
                        // nothing if the directory already exists.
                        Directory.CreateDirectory(targetPath);
                        outputPathTextBox.Text = targetPath;
                        notesFormName = Resources.StringLookup.Get(7547);
                    }
                    if (outputKind == 20 || outputKind == 21)
                    {
                        notesFilePath = outputPathTextBox.Text;
                    }
                }
            }
            else if (outputKind == 0)
            {
                now = DateTime.Now;
                string fileTimestamp = now.ToString(Resources.StringLookup.Get(5886));
                string fileName = string.Empty;
                if (baseFileName != Resources.StringLookup.Get(5447))
                    fileName = baseFileName;
                else
                    fileName = baseFileName + Resources.StringLookup.Get(7544) + fileTimestamp;
                // The suggested name is set before the dialog is shown and restored after OK, so
                // the dialog does not keep the full chosen path for its next opening.
                outputFileDialog.FileName = fileName;
                if (outputFileDialog.ShowDialog() == DialogResult.OK)
                {
                    outputPathTextBox.Text = outputFileDialog.FileName;
                    outputFileDialog.FileName = fileName;
                    notesFormName = Resources.StringLookup.Get(7637);
                }
            }
            else if (outputKind == 17)
            {
                now = DateTime.Now;
                string fileTimestamp = now.ToString(Resources.StringLookup.Get(5886));
                string fileName = string.Empty;
                if (baseFileName != Resources.StringLookup.Get(5447))
                    fileName = baseFileName;
                else
                    fileName = baseFileName + Resources.StringLookup.Get(7544) + fileTimestamp;
                outputFileDialog.FileName = fileName;
                // Kind 17 also sets the dialog filter from a looked-up string. Unlike kind 0, it
                // does not restore FileName after OK.
                outputFileDialog.Filter = Resources.StringLookup.Get(19605);
                if (outputFileDialog.ShowDialog() == DialogResult.OK)
                {
                    outputPathTextBox.Text = outputFileDialog.FileName;
                    notesFormName = Resources.StringLookup.Get(7637);
                }
            }
        }
    }
}
