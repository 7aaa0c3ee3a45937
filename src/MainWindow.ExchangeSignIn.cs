/*
 * Handles the sign-in step of a multi-step form: it checks the typed credentials, builds an Aspose
 * EWS client, reads mailbox information and then either loads the mailbox list or starts a
 * background upload thread. The Office 365 path gets an access token through MSAL; the Exchange
 * server path passes user name, password and domain to a server URL. Both paths store their
 * results in the shared fields Client, mailboxInfo, activeMailboxInfo, contacts and
 * isCancelRequested. Any failure shows a message and calls ResetControls, which returns the form
 * to its idle state. Methods that touch controls check filterPanel.InvokeRequired and, off the UI
 * thread, re-run themselves through Invoke.
 */
using System;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Clears per-run state (selected row, folder flag, cancel flags, worker thread reference,
        /// progress count), re-enables the inputs and sets which fields are visible for the current
        /// outputKind. It can be called from any thread, and it swallows every exception, so the
        /// failure handlers that call it never get a second error.
        /// </summary>
        private void ResetControls()
        {
            try
            {
                // InvokeRequired is false only on the thread that created the controls; otherwise
                // the else branch re-runs this method through Invoke, which waits until the UI
                // thread has finished it.
                if (this.filterPanel.InvokeRequired == false)
                {
                    selectedRowIndex = -1;
                    folderCreated = false;
                    credentialsGroup.Visible = false;
                    actionButton2.Visible = false;
                    isCancelled = false;
                    workerThread = null;

                    actionButton.Enabled = true;
                    progressBar.Visible = false;
                    statusLabel2.Visible = false;

                    // For example, lastSelectedIndex 2 gives "Next >", and 4 or more gives "Done".
                    if (lastSelectedIndex < 4)
                        actionButton.Text = "Next >";
                    else
                        actionButton.Text = "Done";

                    cancelRequested = false;
                    folderComboBox.Enabled = true;

                    // This runs after the caption above, so for kinds 24 to 26 with all mailboxes
                    // checked, "Finish" replaces "Next >" or "Done".
                    if ((this.outputKind == 24 || this.outputKind == 25) || this.outputKind == 26)
                    {
                        if (this.allMailboxesCheckBox.Checked)
                        {
                            actionButton.Text = "Finish";
                        }
                    }

                    // The listed kinds hide and disable the account combo and the filter label,
                    // and every other kind shows them. For kinds 13 to 15 and 24 to 30 the next
                    // block hides them again, so its result wins.
                    if (this.outputKind == 0 || this.outputKind == 5 || this.outputKind == 12 || this.outputKind == 17 || this.outputKind == 18 || this.outputKind == 20 || this.outputKind == 21 || this.outputKind == 22 || this.outputKind == 23)
                    {
                        accountCombo.Enabled = false;
                        accountCombo.Visible = false;
                        filterLabel.Visible = false;
                    }
                    else
                    {
                        accountCombo.Visible = true;
                        filterLabel.Visible = true;
                        accountCombo.Enabled = true;
                    }

                    if ((this.outputKind == 13) || (this.outputKind == 14) || (this.outputKind == 15) || (this.outputKind == 24) || (this.outputKind == 25) || (this.outputKind == 26) || (this.outputKind == 27) || (this.outputKind == 28) || (this.outputKind == 29) || (this.outputKind == 30))
                    {
                        try
                        {
                            // The old client is disposed and set to null so the next sign-in
                            // builds a new one. A dispose error is ignored so the rest of the
                            // reset still runs.
                            if (Client != null)
                                Client.Dispose();
                        }
                        catch { }

                        Client = null;
                        notesFormName = "KD Email Account/Email Server";
                        accountCombo.Enabled = false;
                        accountCombo.Visible = false;
                        filterLabel.Visible = false;

                        outputPathLabel.Visible = false;
                        outputPathTextBox.Visible = false;
                        browseButton2.Visible = false;


                        accountLabel.Visible = true;
                        credentialsTextBox.Visible = true;
                        // Kind 24 hides the password fields. For the other kinds the fields are
                        // shown only when createIndexCheckBox is unchecked; when it is checked
                        // they keep their current visibility.
                        if ((this.outputKind == 24))
                        {
                            passwordLabel2.Visible = false;
                            passwordTextBox.Visible = false;
                        }
                        else
                        {
                            if (this.createIndexCheckBox.Checked == false)
                            {
                                passwordLabel2.Visible = true;
                                passwordTextBox.Visible = true;
                            }
                        }

                        credentialsTextBox.Enabled = true;
                        passwordTextBox.Enabled = true;
                        fileNameTextBox.Enabled = true;
                        // These four enables exist only in this block. fileNameTextBox, which
                        // StartExchangeThread disables, is enabled again only for the kinds listed
                        // above.
                        domainTextBox.Enabled = true;
                    }


                    // The anonymous box counts only while it is visible. Because this block comes
                    // after the one above, it hides the credential fields that block just showed.
                    // Kind 27 also hides the host and domain fields.
                    if (anonymousCheckBox.Checked == true && anonymousCheckBox.Visible)
                    {
                        credentialsTextBox.Visible = false;
                        passwordTextBox.Visible = false;
                        accountLabel.Visible = false;
                        passwordLabel2.Visible = false;
                        if (this.outputKind == 27)
                        {
                            fileNameTextBox.Visible = false;
                            domainTextBox.Visible = false;
                            hostLabel.Visible = false;
                            domainLabel.Visible = false;
                        }
                    }

                    outputPathTextBox.Enabled = true;
                    browseButton2.Enabled = true;
                    sourceCheckBox.Enabled = true;

                    outputPathTextBox.Text = "";

                    folderCreated = false;
                    progressCount = 0;
                }
                else
                {
                    ResetControlsInvoker d = new ResetControlsInvoker(ResetControls);
                    this.Invoke(d, new object[] { });
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the clicked menu item's text into column 1 of the grid row whose index is stored
        /// in accountMenu.Tag; "Clear Selection" writes an empty string instead. The Tag must hold
        /// a boxed int, or the cast throws.
        /// </summary>
        private void OnContextMenuItemClick(object sender, EventArgs e)
        {
            if (!(sender is ToolStripItem))
                return;

            ToolStripItem tsi = (ToolStripItem)sender;

            if (tsi.Text == "Clear Selection")
            {
                mappingGrid.Rows[(int)accountMenu.Tag].Cells[1].Value = "";
            }
            else
                mappingGrid.Rows[(int)accountMenu.Tag].Cells[1].Value = tsi.Text;
        }

        /// <summary>
        /// Signs in to Office 365 for the typed account (kind 14 with its password, kind 24 through
        /// the sign-in window) and connects to Exchange Online with the token. It either lists all
        /// mailboxes or starts the upload thread. Every failure shows the same message and resets the form.
        /// </summary>
        public void Office365Option()
        {
            // One message serves both validation and every failure. Only kind 14 asks for a
            // password, so only it adds " / Password."; kind 24 ends at "UserName.".
            string message = "Please enter valid Office 365 UserName" + (outputKind == 14 ? " / Password." : ".");
            try
            {
                // Trimming is used only for this emptiness test; the untrimmed text is what goes
                // to sign-in and GetMailboxInfo.
                if (credentialsTextBox.Text.Trim() == string.Empty || (outputKind == 14 && passwordTextBox.Text.Trim() == string.Empty))
                {
                    MessageBox.Show(message, this.messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.ResetControls();
                    return;
                }
                // The progress call depends on the all-mailboxes box; the list path later ends
                // with ShowProgress(1).
                if (allMailboxesCheckBox.Checked)
                    ShowProgress(0);
                else
                    ReportProgressStatus(-1);

                // The ".default" scope asks for the permissions configured for the app on the
                // Exchange Online resource.
                string[] scopes = new string[] { "https://outlook.office365.com/.default" };
                // A new public client application is built on every call and stored in
                // authApplication, using defaultTenantId as the tenant.
                authApplication = Microsoft.Identity.Client.PublicClientApplicationBuilder.Create("YOUR_CLIENT_ID").WithTenantId(defaultTenantId).Build();
                Microsoft.Identity.Client.AuthenticationResult result;
                // .Result blocks the calling thread until the token arrives, and any sign-in error
                // is raised from there into the catch below. The interactive call fills in the
                // typed name as a login hint.
                if (outputKind == 14)
                    result = authApplication.AcquireTokenByUsernamePassword(scopes, credentialsTextBox.Text, passwordTextBox.Text).ExecuteAsync().Result;
                else
                    result = authApplication.AcquireTokenInteractive(scopes).WithLoginHint(credentialsTextBox.Text).ExecuteAsync().Result;
                oauthCredential = new Aspose.Email.Clients.OAuthNetworkCredential(result.AccessToken);
                // The same defaultTenantId value goes to GetEWSClient as its first argument, along
                // with the token credential.
                this.Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(defaultTenantId, oauthCredential);
                this.Client.UseSlashAsFolderSeparator = true;
                // This is the first call that uses the connection, so a bad token or a wrong
                // address fails here and goes to the catch.
                mailboxInfo = this.Client.GetMailboxInfo(credentialsTextBox.Text);
                activeMailboxInfo = mailboxInfo;

                // As for the Exchange kinds, the mailbox list is shown for mapping instead of
                // starting the upload thread.
                isCancelRequested = allMailboxesCheckBox.Checked;
                if (allMailboxesCheckBox.Checked)
                {
                    // The mailbox list goes into contacts, and the return skips StartWorkerThread.
                    contacts = Client.GetMailboxes();
                    ShowProgress(1);
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(message, this.messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.ResetControls();
                return;
            }
            // Reached only when all mailboxes is unchecked and every step succeeded. It sits
            // outside the try, so a failure while starting is handled by StartWorkerThread's own
            // catch.
            StartWorkerThread();
        }

        /// <summary>
        /// Runs UploadMboxFilesWithRetry on a new thread stored in workerThread, and ResetControls
        /// later sets that field back to null. Before starting the thread it disables browsing and
        /// the credential fields. actionButton stays enabled but shows "Please wait...". An
        /// exception resets the form.
        /// </summary>
        private void StartWorkerThread()
        {
            try
            {
                if (this.filterPanel.InvokeRequired == false)
                {
                    actionButton.Enabled = true;
                    workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(UploadMboxFilesWithRetry));
                    if (workerThread != null)
                    {
                        actionButton.Text = "Please wait...";

                        browseButton2.Enabled = false;
                        credentialsTextBox.Enabled = false;
                        passwordTextBox.Enabled = false;

                    }
                    workerThread.Start();
                }
                else
                {
                    StartWorkerInvoker d = new StartWorkerInvoker(StartWorkerThread);
                    this.Invoke(d, new object[] { });
                }
            }
            catch
            {
                ResetControls();
            }
        }

        /// <summary>
        /// Needs non-blank user name, password and server name. An inner try covers the connection,
        /// and an outer try covers everything else, including the thread start, with the same
        /// message.
        /// </summary>
        public void ExchangeServerOption()
        {
            try
            {
                if (this.credentialsTextBox.Text.Trim() == string.Empty || this.passwordTextBox.Text.Trim() == string.Empty || this.fileNameTextBox.Text.Trim() == string.Empty)
                {
                    string message = "Please enter valid UserName / Password and Exchange Server name.";
                    MessageBoxButtons messageBoxButton = MessageBoxButtons.OK;

                    MessageBox.Show(message, this.messageBoxCaption, messageBoxButton, MessageBoxIcon.Exclamation);
                    this.ResetControls();
                    return;
                }

                try
                {
                    if (allMailboxesCheckBox.Checked)
                        ShowProgress(0);
                    else
                        ReportProgressStatus(-1);

                    // ServicePointManager applies to the whole process. A value of 0
                    // (SystemDefault) is left alone; any other value is replaced by TLS 1.2 only.
                    int newProto = (int)System.Net.ServicePointManager.SecurityProtocol;

                    try
                    {
                        if (newProto != 0)
                        {
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        }
                    }
                    catch { }

                    // The trimmed server name becomes the host of an https address with the fixed
                    // path /ews/exchange.asmx, so "srv01" gives host srv01.
                    string url = "https://" + this.fileNameTextBox.Text.Trim() + "/ews/exchange.asmx";

                    int i = this.credentialsTextBox.Text.IndexOf("\\");
                    if (i == -1)
                    {
                        i = this.credentialsTextBox.Text.IndexOf("@");
                    }
                    string domain = string.Empty;
                    string username = string.Empty;

                    if (i != -1)
                    {
                        // domain\user has the domain first, user@domain has it last.
                        bool atSign = credentialsTextBox.Text[i] == '@';
                        domain = atSign ? credentialsTextBox.Text.Substring(i + 1) : credentialsTextBox.Text.Substring(0, i);
                        username = atSign ? credentialsTextBox.Text.Substring(0, i) : this.credentialsTextBox.Text.Substring(i + 1);
                    }
                    else
                    {
                        username = this.credentialsTextBox.Text;
                    }

                    try
                    {
                        domain = domain.Trim();
                        username = username.Trim();
                    }
                    catch { }

                    // The domain and user name are trimmed, but the password goes in exactly as
                    // typed.
                    this.Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(url, username, this.passwordTextBox.Text, domain);
                    this.Client.UseSlashAsFolderSeparator = true;

                    // This call without an address is the first real request, so bad credentials
                    // or a bad server name throw here.
                    mailboxInfo = this.Client.GetMailboxInfo();

                    if (this.Client == null)
                    {
                        string message = "Please enter valid UserName / Password and Exchange Server name.";
                        MessageBoxButtons messageBoxButton = MessageBoxButtons.OK;

                        MessageBox.Show(message, this.messageBoxCaption, messageBoxButton, MessageBoxIcon.Exclamation);
                        this.ResetControls();
                        return;
                    }

                    // activeMailboxInfo is set to the same mailbox information as mailboxInfo, as
                    // on the Office 365 path.
                    activeMailboxInfo = mailboxInfo;

                    // After the mailbox list loads, the method returns without starting the upload
                    // thread. If GetMailboxes throws, that error goes to the catch below, which
                    // shows the message and resets the form.
                    if (allMailboxesCheckBox.Checked)
                    {
                        try
                        {
                            // Here isCancelRequested is set to true only after GetMailboxes
                            // succeeds, while the Office 365 path sets it before calling
                            // GetMailboxes.
                            contacts = Client.GetMailboxes();
                            isCancelRequested = true;
                            ShowProgress(1);
                            return;
                        }
                        catch { throw; }
                    }
                    else
                        isCancelRequested = false;

                }
                catch (Exception)
                {
                    // A connect error, before or after Client is made, shows the message and resets
                    // the form, so the upload thread never starts on a client that failed.
                    {
                        string message = "Please enter valid UserName / Password and Exchange Server name.";
                        MessageBoxButtons messageBoxButton = MessageBoxButtons.OK;

                        MessageBox.Show(message, this.messageBoxCaption, messageBoxButton, MessageBoxIcon.Exclamation);
                        this.ResetControls();
                        return;
                    }
                }

                // Reached only when all mailboxes is unchecked; the outer catch handles errors
                // from this call.
                StartExchangeThread();
            }
            catch (Exception)
            {
                string message = "Please enter valid UserName / Password and Exchange Server name.";
                MessageBoxButtons messageBoxButton = MessageBoxButtons.OK;

                MessageBox.Show(message, this.messageBoxCaption, messageBoxButton, MessageBoxIcon.Exclamation);
                this.ResetControls();
                return;
            }
        }

        /// <summary>
        /// Works like StartWorkerThread, but the thread runs UploadMboxFiles and the server name
        /// field is also disabled until ResetControls enables it again.
        /// </summary>
        private void StartExchangeThread()
        {
            try
            {
                if (this.filterPanel.InvokeRequired == false)
                {
                    actionButton.Enabled = true;

                    workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(UploadMboxFiles));
                    if (workerThread != null)
                    {
                        actionButton.Text = "Please wait...";

                        browseButton2.Enabled = false;
                        credentialsTextBox.Enabled = false;
                        passwordTextBox.Enabled = false;
                        fileNameTextBox.Enabled = false;
                    }
                    workerThread.Start();
                }
                else
                {
                    // Invoke waits for the UI thread to run this method, so the caller returns
                    // only after the thread has been started or the reset has run.
                    StartExchangeInvoker d = new StartExchangeInvoker(StartExchangeThread);
                    this.Invoke(d, new object[] { });
                }
            }
            catch
            {
                ResetControls();
            }
        }
    }
}
