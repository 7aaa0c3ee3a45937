/*
 * Checks the user's mail login for the provider chosen by outputKind and prepares the destination
 * folder on that server before a transfer. IMAPOption tests the credentials with a Chilkat Imap
 * connection, then calls either ShowProgress or StartConversion. EnsureTargetFolder uses a MailBee
 * Imap connection to find or create the folder named in outputPathTextBox and returns a bool for
 * success. Both methods pick the server and port from outputKind and fill the shared fields host,
 * imapPort, imapUser and imapPassword. On failure both show a message and call ResetControls.
 * EnsureTargetFolder can also rewrite the output path through SetOutputPathText and set
 * folderCreated.
 */
using System;
using System.Windows.Forms;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Validates the entered login against the provider chosen by outputKind, then starts
        /// the transfer. Jobs 13 and 28 share one server, 15, 29 and 30 each have their own, and 27
        /// uses the host and port the user typed. Only job 30 has fallback servers. On any failure
        /// it tells the user, unchecks anonymousCheckBox, resets the controls and returns without
        /// starting.
        /// </summary>
        public void IMAPOption()
        {
            // Exceptions not handled by the inner catches end in the generic message at the
            // bottom. This includes any thrown by ShowProgress or StartConversion.
            try
            {
                // Trim makes whitespace-only input count as empty. The values stored in the fields
                // later are the untrimmed text.
                if (credentialsTextBox.Text.Trim() == string.Empty || passwordTextBox.Text.Trim() == string.Empty)
                {
                    string strHostMessage = string.Empty;
                    // The prompt depends on the provider. A outputKind value not listed here
                    // shows a box with empty text.
                    if (outputKind == 13)
                        strHostMessage = StringLookup.mkString(25049);
                    else if (outputKind == 15)
                        strHostMessage = StringLookup.mkString(25144);
                    else if (outputKind == 28)
                        strHostMessage = StringLookup.mkString(25239);
                    else if (outputKind == 29)
                        strHostMessage = StringLookup.mkString(25338);
                    else if (outputKind == 30)
                        strHostMessage = StringLookup.mkString(25441);
                    else if (outputKind == 27)
                        strHostMessage = StringLookup.mkString(25556);
                    System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                    System.Windows.Forms.MessageBox.Show(strHostMessage, messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    // On validation and login failures this method unchecks anonymousCheckBox
                    // before ResetControls. The unlock failures and the outer catch reset the
                    // controls without touching it.
                    anonymousCheckBox.Checked = false;
                    ResetControls();
                    return;
                }
                else
                {
                    // Declared outside the try so that the connection code after the unlock check
                    // can use the same object. That code is reached only once construction and
                    // unlock have both succeeded.
                    Chilkat.Imap imap;
                    try
                    {
                        imap = new Chilkat.Imap();
                        // If the component will not unlock, no connection is tried and the controls
                        // are reset.
                        bool unlocked = imap.UnlockComponent(StringLookup.mkString(25651));
                        if (!unlocked)
                        {
                            System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(StringLookup.mkString(25706), messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Hand);
                            ResetControls();
                            return;
                        }
                    }
                    catch
                    {
                        // An exception from constructing or unlocking the component is reported
                        // with the same message as a refused unlock.
                        System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                        System.Windows.Forms.MessageBox.Show(StringLookup.mkString(25706), messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Hand);
                        ResetControls();
                        return;
                    }
                    try
                    {
                        // Runs before any host is chosen, so it also happens on attempts that
                        // later fail validation or login.
                        ReportProgressStatus(-1);
                        // Only jobs 13, 28, 15, 29, 30 and 27 set host and imapPort. For any other
                        // outputKind both fields keep the values left by an earlier call, and the
                        // connection below uses them.
                        if (outputKind == 13 || outputKind == 28)
                        {
                            host = StringLookup.mkString(25814);
                            imapPort = 993;
                        }
                        else if (outputKind == 15)
                        {
                            host = StringLookup.mkString(25864);
                            imapPort = 993;
                        }
                        else if (outputKind == 29)
                        {
                            host = StringLookup.mkString(25903);
                            imapPort = 993;
                        }
                        else if (outputKind == 30)
                        {
                            host = StringLookup.mkString(25960);
                            imapPort = 993;
                        }
                        else if (outputKind == 27)
                        {
                            // Job 27 needs a host in fileNameTextBox and a port in domainTextBox.
                            // When both are empty, the host message is shown because
                            // fileNameTextBox is tested first.
                            if (fileNameTextBox.Text.Trim() == string.Empty || domainTextBox.Text.Trim() == string.Empty)
                            {
                                string strBoxMessage = string.Empty;
                                if (fileNameTextBox.Text.Trim() == string.Empty)
                                    strBoxMessage = StringLookup.mkString(26023);
                                else
                                    strBoxMessage = StringLookup.mkString(26080);
                                System.Windows.Forms.MessageBoxButtons messageBoxButtons = System.Windows.Forms.MessageBoxButtons.OK;
                                System.Windows.Forms.MessageBox.Show(strBoxMessage, messageBoxCaption, messageBoxButtons, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                anonymousCheckBox.Checked = false;
                                ResetControls();
                                return;
                            }
                            host = fileNameTextBox.Text;
                            // The TryParse result is ignored, and text that is not an integer
                            // leaves imapPort at 0. For example, "993" or "993 " gives 993, while
                            // "abc" or "99 3" gives 0, and the connect attempt still goes ahead
                            // with that port.
                            int.TryParse(domainTextBox.Text, out imapPort);
                        }
                        // The fields are written before the connection is tried, so they hold the
                        // typed values even when login fails.
                        imapUser = credentialsTextBox.Text;
                        imapPassword = passwordTextBox.Text;
                        string UID = imapUser;
                        // SSL is turned on for every attempt, including job 27 with whatever port
                        // the user typed.
                        imap.Ssl = true;
                        imap.Port = imapPort;
                        bool hostSuccess = imap.Connect(host);
                        // loginSuccess starts true so that a failed connect is caught by
                        // hostSuccess alone in the test below. Login is tried only after a
                        // successful connect.
                        bool loginSuccess = true;
                        if (hostSuccess)
                        {
                            loginSuccess = imap.Login(UID, imapPassword);
                            // The session is closed right after the login test, whether or not it
                            // succeeded, so no connection stays open after this check.
                            imap.Disconnect();
                        }
                        if (!hostSuccess || !loginSuccess)
                        {
                            // Job 30 tries two further hosts in turn, each on port 993 with the
                            // same credentials, before giving up. Every other job fails after its
                            // first attempt.
                            if (outputKind == 30)
                            {
                                host = StringLookup.mkString(26145);
                                imapPort = 993;
                                imapUser = credentialsTextBox.Text;
                                imapPassword = passwordTextBox.Text;
                                UID = imapUser;
                                imap.Ssl = true;
                                imap.Port = imapPort;
                                hostSuccess = imap.Connect(host);
                                loginSuccess = true;
                                if (hostSuccess)
                                {
                                    loginSuccess = imap.Login(UID, imapPassword);
                                    imap.Disconnect();
                                }
                                // Reached only when the first fallback host also failed to connect
                                // or log in.
                                if (!hostSuccess || !loginSuccess)
                                {
                                    host = StringLookup.mkString(26208);
                                    imapPort = 993;
                                    imapUser = credentialsTextBox.Text;
                                    imapPassword = passwordTextBox.Text;
                                    UID = imapUser;
                                    imap.Ssl = true;
                                    imap.Port = imapPort;
                                    hostSuccess = imap.Connect(host);
                                    loginSuccess = true;
                                    if (hostSuccess)
                                    {
                                        loginSuccess = imap.Login(UID, imapPassword);
                                        imap.Disconnect();
                                    }
                                    if (!hostSuccess || !loginSuccess)
                                    {
                                        // The message depends on the job. Jobs 13 and 28 share one
                                        // message and also start a process from a looked-up
                                        // string, job 15 does the same with its own pair, and 29,
                                        // 30 and 27 only show a message. Any other outputKind
                                        // shows nothing but still unchecks and resets.
                                        System.Windows.Forms.MessageBoxButtons messageBoxButtons = System.Windows.Forms.MessageBoxButtons.OK;
                                        if (outputKind == 13 || outputKind == 28)
                                        {
                                            string login_failed = StringLookup.mkString(26271);
                                            System.Windows.Forms.MessageBox.Show(login_failed, messageBoxCaption, messageBoxButtons, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                            System.Diagnostics.Process.Start(StringLookup.mkString(26737));
                                        }
                                        else if (outputKind == 15)
                                        {
                                            System.Windows.Forms.MessageBox.Show(StringLookup.mkString(26836), messageBoxCaption, messageBoxButtons, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                            System.Diagnostics.Process.Start(StringLookup.mkString(27342));
                                        }
                                        else if (outputKind == 29 || outputKind == 30 || outputKind == 27)
                                            System.Windows.Forms.MessageBox.Show(StringLookup.mkString(27463), messageBoxCaption, messageBoxButtons, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                        anonymousCheckBox.Checked = false;
                                        ResetControls();
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Same choice of message as the fallback failure above, used for
                                // every job other than 30 whose first attempt failed.
                                System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                                if (outputKind == 13 || outputKind == 28)
                                {
                                    string login_failed = StringLookup.mkString(26271);
                                    System.Windows.Forms.MessageBox.Show(login_failed, messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                    System.Diagnostics.Process.Start(StringLookup.mkString(26737));
                                }
                                else if (outputKind == 15)
                                {
                                    System.Windows.Forms.MessageBox.Show(StringLookup.mkString(26836), messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                    System.Diagnostics.Process.Start(StringLookup.mkString(27342));
                                }
                                else if (outputKind == 29 || outputKind == 30 || outputKind == 27)
                                    System.Windows.Forms.MessageBox.Show(StringLookup.mkString(27463), messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                anonymousCheckBox.Checked = false;
                                ResetControls();
                                return;
                            }
                        }
                        else
                        {
                            imapUser = UID;
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions from connecting or logging in, on the main host or a
                        // fallback, end here and are reported like a refused login.
                        System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                        if (outputKind == 13 || outputKind == 28)
                        {
                            string login_failed = StringLookup.mkString(26271);
                            System.Windows.Forms.MessageBox.Show(login_failed, messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            System.Diagnostics.Process.Start(StringLookup.mkString(26737));
                        }
                        else if (outputKind == 15)
                        {
                            System.Windows.Forms.MessageBox.Show(StringLookup.mkString(26836), messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            System.Diagnostics.Process.Start(StringLookup.mkString(27342));
                        }
                        else if (outputKind == 29 || outputKind == 30 || outputKind == 27)
                            System.Windows.Forms.MessageBox.Show(StringLookup.mkString(27463), messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        anonymousCheckBox.Checked = false;
                        ResetControls();
                        return;
                    }
                    // The progress path needs anonymousCheckBox to be both checked and visible. In
                    // every other case the conversion starts directly.
                    if (anonymousCheckBox.Checked && anonymousCheckBox.Visible)
                    {
                        ShowProgress(0);
                        ShowProgress(1);
                    }
                    else
                    {
                        StartConversion();
                    }
                }
            }
            catch (Exception)
            {
                // Generic message for any other exception. This path resets the controls but
                // leaves anonymousCheckBox as it is.
                string strMessage = StringLookup.mkString(24976);
                System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                System.Windows.Forms.MessageBox.Show(strMessage, messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                ResetControls();
            }
        }
        /// <summary>
        /// Makes sure the folder named in outputPathTextBox exists on the provider's server,
        /// creating it if needed, and returns true on success. It makes up to three attempts: the
        /// provider's main host first, then a second try, then a third host for job 30 only. The
        /// second try uses another host for jobs 29 and 30 and the same host for the other jobs.
        /// Each attempt lists the folders matching the name and creates the folder when none match.
        /// If creation fails, it retries once with a looked-up prefix added to the name.
        /// </summary>
        private bool EnsureTargetFolder()
        {
            MailBee.ImapMail.Imap imap = null;
            // tryFlag marks the current attempt as failed. It is cleared at the start of each
            // retry, and its value after the last attempt decides the result.
            bool tryFlag = false;
            // Same empty-credential check and messages as in IMAPOption, but here the method
            // returns false instead of a plain return.
            if (credentialsTextBox.Text.Trim() == string.Empty || passwordTextBox.Text.Trim() == string.Empty)
            {
                string strHostMessage = string.Empty;
                if (outputKind == 13)
                    strHostMessage = StringLookup.mkString(25049);
                else if (outputKind == 15)
                    strHostMessage = StringLookup.mkString(25144);
                else if (outputKind == 28)
                    strHostMessage = StringLookup.mkString(25239);
                else if (outputKind == 29)
                    strHostMessage = StringLookup.mkString(25338);
                else if (outputKind == 30)
                    strHostMessage = StringLookup.mkString(25441);
                else if (outputKind == 27)
                    strHostMessage = StringLookup.mkString(25556);
                System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                System.Windows.Forms.MessageBox.Show(strHostMessage, messageBoxCaption, messageBoxButton,
                                  System.Windows.Forms.MessageBoxIcon.Exclamation);
                anonymousCheckBox.Checked = false;
                ResetControls();
                return false;
            }
            // Read once here. The retries read the text box again because a failed attempt may
            // have added the prefix to this local copy.
            string targetFolderName = outputPathTextBox.Text;
            try
            {
                ReportProgressStatus(-1);
                // EmailPostFix is a suffix added to the login name when the name lacks it. Only
                // jobs 13, 28 and 15 get a non-empty suffix. For any other outputKind it stays
                // empty, and host and imapPort keep their earlier values.
                string EmailPostFix = string.Empty;
                if (outputKind == 13 || outputKind == 28)
                {
                    EmailPostFix = StringLookup.mkString(25793);
                    host = StringLookup.mkString(25814);
                    imapPort = 993;
                }
                else if (outputKind == 15)
                {
                    EmailPostFix = StringLookup.mkString(25843);
                    host = StringLookup.mkString(25864);
                    imapPort = 993;
                }
                else if (outputKind == 29)
                {
                    EmailPostFix = "";
                    host = StringLookup.mkString(25903);
                    imapPort = 993;
                }
                else if (outputKind == 30)
                {
                    EmailPostFix = "";
                    host = StringLookup.mkString(25960);
                    imapPort = 993;
                }
                else if (outputKind == 27)
                {
                    if (fileNameTextBox.Text.Trim() == string.Empty || domainTextBox.Text.Trim() == string.Empty)
                    {

                        string strBoxMessage = string.Empty;
                        if (fileNameTextBox.Text.Trim() == string.Empty)
                            strBoxMessage = StringLookup.mkString(26023);
                        else
                            strBoxMessage = StringLookup.mkString(26080);
                        System.Windows.Forms.MessageBoxButtons messageBoxButton = System.Windows.Forms.MessageBoxButtons.OK;
                        System.Windows.Forms.MessageBox.Show(strBoxMessage, messageBoxCaption, messageBoxButton, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        anonymousCheckBox.Checked = false;
                        ResetControls();
                        return false;
                    }
                    EmailPostFix = "";
                    host = fileNameTextBox.Text;
                    // As in IMAPOption, a port that does not parse as an integer becomes 0.
                    int.TryParse(domainTextBox.Text, out imapPort);

                }
                imapUser = credentialsTextBox.Text;
                imapPassword = passwordTextBox.Text;
                string UID = imapUser;
                // Each attempt builds a new MailBee object and opens it with host and imapPort
                // together.
                imap = new MailBee.ImapMail.Imap();
                if (imap.Connect(host, imapPort))
                {
                    bool loginSuccess = false;
                    // The typed name is lowercased and trimmed before the suffix is looked for.
                    // With the empty suffix of jobs 29, 30 and 27, Contains returns true, so the
                    // name is sent as typed. For jobs 13, 28 and 15, a name without the suffix is
                    // sent with the suffix added, and UID keeps that longer form.
                    if (imapUser.ToLower().Trim().Contains(EmailPostFix))
                        loginSuccess = imap.Login(UID, imapPassword);
                    else
                    {
                        loginSuccess = imap.Login(UID + EmailPostFix, imapPassword);
                        UID = UID + EmailPostFix;
                    }
                    if (loginSuccess)
                    {
                        // A fixed folder, looked up by string id, is selected before the folders
                        // are listed.
                        imap.SelectFolder(StringLookup.mkString(27749));
                        // An empty result is taken to mean the target folder is missing and must
                        // be created. When one or more folders match, nothing is created and the
                        // attempt counts as a success.
                        MailBee.ImapMail.FolderCollection destIMAPFolderCollection = imap.DownloadFolders(false, null, targetFolderName);
                        if (destIMAPFolderCollection.Count == 0)
                        {
                            try
                            {
                                // A false result and an exception are treated alike: both move on
                                // to the prefixed name.
                                bool createFolderSuccess = imap.CreateFolder(targetFolderName);
                                if (!createFolderSuccess)
                                {
                                    tryFlag = true;
                                }
                            }
                            catch
                            {
                                tryFlag = true;
                            }
                            if (tryFlag)
                            {
                                // From here on targetFolderName holds the prefixed name.
                                // SetOutputPathText and folderCreated record that this name is the one
                                // that was created.
                                targetFolderName = StringLookup.mkString(27760) + targetFolderName;
                                // If this second create also returns false, tryFlag stays set and
                                // the attempt counts as failed. An exception here is caught by the
                                // outer catch below, with the same outcome.
                                if (imap.CreateFolder(targetFolderName))
                                {
                                    tryFlag = false;
                                    SetOutputPathText(targetFolderName);
                                    folderCreated = true;
                                }
                            }
                        }
                        // imapUser takes the suffixed UID only after a fully successful attempt,
                        // so later code logs in with the name that worked.
                        if (!tryFlag)
                            imapUser = UID;
                    }
                    else
                    {
                        tryFlag = true;
                    }
                    // Runs whether or not the login succeeded. An exception before this point
                    // skips it and goes to the catch.
                    imap.Disconnect();
                }
                else
                    tryFlag = true;
            }
            catch (Exception)
            {
                tryFlag = true;
            }
            // Second attempt. Jobs 29 and 30 switch to another host on port 993, while every other
            // job repeats the same host and port.
            if (tryFlag)
            {
                if (outputKind == 29)
                {
                    host = StringLookup.mkString(27773);
                    imapPort = 993;
                }
                else if (outputKind == 30)
                {
                    host = StringLookup.mkString(26145);
                    imapPort = 993;
                }
                tryFlag = false;
                try
                {
                    // Reading the text box again drops any prefix the failed attempt added, so the
                    // plain name is tried first again.
                    targetFolderName = outputPathTextBox.Text;
                    imap = new MailBee.ImapMail.Imap();
                    bool connectFlag = imap.Connect(host, imapPort);

                    if (connectFlag)
                    {
                        bool loginSuccess = false;
                        // This login uses imapUser, which still holds the name as typed because
                        // the first attempt did not succeed. No suffix is added on this retry.
                        loginSuccess = imap.Login(imapUser, imapPassword);
                        if (loginSuccess)
                        {
                            imap.SelectFolder(StringLookup.mkString(27749));
                            MailBee.ImapMail.FolderCollection destIMAPFolderCollection = imap.DownloadFolders(false, null, targetFolderName);
                            if (destIMAPFolderCollection.Count == 0)
                            {
                                try
                                {
                                    bool createFolderSuccess = imap.CreateFolder(targetFolderName);
                                    if (!createFolderSuccess)
                                    {
                                        tryFlag = true;
                                    }
                                }
                                catch
                                {
                                    tryFlag = true;
                                }
                                if (tryFlag)
                                {
                                    targetFolderName = StringLookup.mkString(27760) + targetFolderName;
                                    if (imap.CreateFolder(targetFolderName))
                                    {
                                        tryFlag = false;
                                        // SetOutputPathText and folderCreated change only when the
                                        // prefixed name is created. Creating the plain name, or
                                        // finding it already present, leaves them untouched.
                                        SetOutputPathText(targetFolderName);
                                        folderCreated = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            tryFlag = true;
                        }
                        imap.Disconnect();
                    }
                    else
                        tryFlag = true;
                }
                catch
                {
                    tryFlag = true;
                }
            }

            // Third attempt, for job 30 only, against another host on port 993. It repeats the
            // steps of the second attempt with the name read again from the text box.
            if (tryFlag == true && outputKind == 30)
            {
                if (outputKind == 30)
                {
                    host = StringLookup.mkString(26208);
                    imapPort = 993;
                }
                tryFlag = false;
                try
                {
                    targetFolderName = outputPathTextBox.Text;
                    imap = new MailBee.ImapMail.Imap();
                    bool connectFlag = imap.Connect(host, imapPort);

                    if (connectFlag)
                    {
                        bool loginSuccess = false;
                        loginSuccess = imap.Login(imapUser, imapPassword);
                        if (loginSuccess)
                        {
                            imap.SelectFolder(StringLookup.mkString(27749));
                            MailBee.ImapMail.FolderCollection destIMAPFolderCollection = imap.DownloadFolders(false, null, targetFolderName);
                            if (destIMAPFolderCollection.Count == 0)
                            {
                                try
                                {
                                    bool createFolderSuccess = imap.CreateFolder(targetFolderName);
                                    if (!createFolderSuccess)
                                    {
                                        tryFlag = true;
                                    }
                                }
                                catch
                                {
                                    tryFlag = true;
                                }
                                if (tryFlag)
                                {
                                    targetFolderName = StringLookup.mkString(27760) + targetFolderName;
                                    if (imap.CreateFolder(targetFolderName))
                                    {
                                        tryFlag = false;
                                        SetOutputPathText(targetFolderName);
                                        folderCreated = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            tryFlag = true;
                        }
                        imap.Disconnect();
                    }
                    else
                        tryFlag = true;

                }
                catch
                {
                    tryFlag = true;
                }
            }
            // The result reflects only the last attempt made. For example, job 30 failing on the
            // first two hosts but succeeding on the third returns true, while job 13 failing twice
            // on its one host returns false.
            if (tryFlag)
                return false;
            return true;
        }
    }
}
