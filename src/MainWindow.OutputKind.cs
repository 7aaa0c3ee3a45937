/*
 * Reconfigures the export form whenever folderComboBox's selection changes, so that only the
 * controls and default values that fit the chosen output kind are shown. It first returns the form
 * to one baseline state, then branches on the selected index. Index 0 and index 17 build a default
 * file path on the desktop. Ten indexes (13–15 and 24–30) switch the form to an account,
 * credential and host entry layout. The remaining indexes use an output folder: index 20 looks for
 * a folder under roaming application data, index 21 under local application data, and the others
 * build a desktop or source-based path. Along the way it writes the fields outputKind,
 * notesFormName, notesFilePath and isMboxSelected.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each control that any branch below may show, check or relabel is first reset to a
        /// default. This stops a control from a previously selected kind staying visible after the
        /// user switches kinds. The branches then turn on only what their kind needs.
        /// </summary>
        private void HandleOutputKindChanged(object sender, System.EventArgs e)
        {
            actionButton.Text = StringLookup.Get(4859);
            hostLabel.Visible = false;
            fileNameTextBox.Visible = false;
            domainLabel.Visible = false;
            domainTextBox.Visible = false;
            modeLabel.Visible = false;
            allMailboxesCheckBox.Visible = false;
            anonymousCheckBox.Checked = false;
            anonymousCheckBox.Visible = false;
            versionInfoLabel.Visible = false;
            outputPathTextBox.Text = "";
            // Password label text and masking are restored here because the selection may be
            // moving away from a layout that showed the password field.
            passwordLabel2.Text = StringLookup.Get(11463);
            passwordTextBox.UseSystemPasswordChar = true;
            createIndexCheckBox.Visible = false;
            createIndexCheckBox.Checked = false;
            browseButton2.Enabled = true;
            saveBesideSourceCheckBox.Checked = false;
            compressCheckBox.Visible = false;
            authOptionCheckBox.Visible = false;
            showLogCheckBox.Visible = false;
            autoStartCheckBox.Visible = false;
            authInfoLabel.Visible = false;
            authDetailLabel.Visible = false;
            // The two auth labels get their default texts back because kinds 13, 15 and 28 may
            // overwrite them with other lookup strings.
            authDetailLabel.Text = StringLookup.Get(9069);
            authInfoLabel.Text = StringLookup.Get(8789);
            // resultsTab is taken off the tab control on every change, and no branch in this
            // method adds it back. Kinds 24–26 only retitle it while it is detached.
            mainTabs.TabPages.Remove(resultsTab);

            // The index is read after the reset and stored in outputKind. Every branch below tests
            // this stored value, not the combo box.
            outputKind = folderComboBox.SelectedIndex;
            if (outputKind == 0)
            {
                // Kind 0 writes to a file. The path box and browse button are shown, and all
                // credential and host inputs are hidden.
                outputPathLabel.Visible = true;
                outputPathTextBox.Visible = true;
                browseButton2.Visible = true;
                accountLabel.Visible = false;
                credentialsTextBox.Visible = false;
                passwordLabel2.Visible = false;
                passwordTextBox.Visible = false;
                hostLabel.Visible = false;
                domainLabel.Visible = false;
                fileNameTextBox.Visible = false;
                domainTextBox.Visible = false;
                normalizeNamesCheckBox.Visible = true;
                formatComboBox.Visible = true;
                normalizeNamesCheckBox.Enabled = true;
                // formatComboBox is enabled only while normalizeNamesCheckBox is checked, and
                // takes its state from the checkbox at this moment. The same two-line pattern is
                // repeated in most of the branches below.
                if (normalizeNamesCheckBox.Checked)
                    formatComboBox.Enabled = true;
                else
                    formatComboBox.Enabled = false;
                saveBesideSourceCheckBox.Visible = false;
                accountCombo.Enabled = false;
                accountCombo.Visible = false;
                filterLabel.Visible = false;
                // The default directory is the user's desktop, and the file dialog opens there
                // too, so browsing starts from the same place the text box shows.
                outputPathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                outputFileDialog.InitialDirectory = outputPathTextBox.Text;
                notesFormName = StringLookup.Get(7637);
                outputFileDialog.Filter = StringLookup.Get(17662);
                // fileTitle is the current time formatted with lookup pattern 5886. It is used
                // only when baseFileName equals lookup value 5447. Any other baseFileName is used
                // unchanged.
                string fileTitle = DateTime.Now.ToString(StringLookup.Get(5886));
                string fileNameValue = string.Empty;
                // Example: if baseFileName equals the 5447 value, the name becomes baseFileName,
                // then the 7544 separator, then fileTitle. Otherwise it is just baseFileName.
                if (baseFileName != StringLookup.Get(5447))
                    fileNameValue = baseFileName;
                else
                    fileNameValue = baseFileName + StringLookup.Get(7544) + fileTitle;
                outputFileDialog.FileName = fileNameValue;
                // The full default path is the desktop folder, the 7541 separator, the chosen name
                // and the 18130 suffix. This makes the text box and the dialog's FileName agree.
                outputPathTextBox.Text = outputPathTextBox.Text + StringLookup.Get(7541) + fileNameValue + StringLookup.Get(18130);
                headerOptionCheckBox.Visible = true;
                splitPstCheckBox.Visible = true;
                pstSplitComboBox.Visible = true;
                headerOptionCheckBox.Enabled = true;
                splitPstCheckBox.Enabled = true;
                pstSplitComboBox.Enabled = true;
                // singleFolderCheckBox is disabled only for kind 0. Every other kind enables it a
                // few lines below.
                singleFolderCheckBox.Enabled = false;
            }
            else
            {
                // All non-zero kinds start from this shared layout: account combo and filter label
                // shown, header and split options hidden and disabled, and name normalisation
                // hidden. Each sub-branch then changes the parts it needs.
                accountCombo.Visible = true;
                filterLabel.Visible = true;
                singleFolderCheckBox.Enabled = true;
                headerOptionCheckBox.Visible = false;
                splitPstCheckBox.Visible = false;
                pstSplitComboBox.Visible = false;
                headerOptionCheckBox.Enabled = false;
                splitPstCheckBox.Enabled = false;
                pstSplitComboBox.Enabled = false;
                normalizeNamesCheckBox.Visible = false;
                formatComboBox.Visible = false;
                normalizeNamesCheckBox.Enabled = false;
                formatComboBox.Enabled = false;

                // These ten kinds take account credentials instead of an output path. Each kind
                // first sets its own label texts and options. A shared tail after the inner
                // if-chain then hides the path controls and shows the credential fields.
                if (outputKind == 13 || outputKind == 14 || outputKind == 15 || outputKind == 24 || outputKind == 25
                        || outputKind == 26 || outputKind == 27 || outputKind == 28 || outputKind == 29 || outputKind == 30)
                {
                    // For kind 13, createIndexCheckBox is shown and checked just before it is
                    // tested. Because it is checked, the first branch runs and the auth option and
                    // password inputs stay hidden.
                    if (outputKind == 13)
                    {
                        authInfoLabel.Visible = true;
                        authDetailLabel.Visible = true;
                        createIndexCheckBox.Visible = true;
                        createIndexCheckBox.Checked = true;
                        accountLabel.Text = StringLookup.Get(18139);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                        if (createIndexCheckBox.Checked)
                        {
                            authOptionCheckBox.Visible = false;
                            passwordLabel2.Visible = false;
                            passwordTextBox.Visible = false;
                            authDetailLabel.Visible = true;
                            authInfoLabel.Visible = true;
                        }
                        else
                        {
                            authDetailLabel.Visible = true;
                            authInfoLabel.Visible = true;
                            authDetailLabel.Text = StringLookup.Get(18188);
                            authInfoLabel.Visible = true;
                            authInfoLabel.Text = StringLookup.Get(18295);
                        }
                    }
                    else if (outputKind == 14)
                        accountLabel.Text = StringLookup.Get(11346);
                    else if (outputKind == 15)
                    {
                        // Kind 15 shows both auth labels, replaces their texts with 18765 and
                        // 18295, and exposes compression and name normalisation.
                        authInfoLabel.Visible = true;
                        authDetailLabel.Visible = true;
                        authDetailLabel.Text = StringLookup.Get(18765);
                        authInfoLabel.Text = StringLookup.Get(18295);
                        accountLabel.Text = StringLookup.Get(18872);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                    }
                    else if (outputKind == 24)
                    {
                        // Kinds 24, 25 and 26 all retitle resultsTab and optionsGroup with the
                        // same lookups. They differ in the account label text, and 24 also differs
                        // in its mode label text.
                        resultsTab.Text = StringLookup.Get(18917);
                        optionsGroup.Text = StringLookup.Get(18948);
                        accountLabel.Text = StringLookup.Get(18997);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                        allMailboxesCheckBox.Visible = true;
                        modeLabel.Visible = true;
                        modeLabel.Text = StringLookup.Get(19042);
                        // actionButton keeps the 4859 text from the reset unless
                        // allMailboxesCheckBox is already checked at this point. In that case it
                        // uses 4876 instead.
                        if (allMailboxesCheckBox.Checked)
                            actionButton.Text = StringLookup.Get(4876);
                        showLogCheckBox.Visible = true;
                        autoStartCheckBox.Visible = true;
                        // Choosing kind 24, 25 or 26 always checks showLogCheckBox and clears
                        // autoStartCheckBox, which overrides whatever the user had set before.
                        showLogCheckBox.Checked = true;
                        autoStartCheckBox.Checked = false;
                    }
                    else if (outputKind == 25)
                    {
                        // Kind 25 follows the same setup as 24, but with its own account label
                        // (19176) and mode text 9535.
                        resultsTab.Text = StringLookup.Get(18917);
                        optionsGroup.Text = StringLookup.Get(18948);
                        accountLabel.Text = StringLookup.Get(19176);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                        allMailboxesCheckBox.Visible = true;
                        modeLabel.Visible = true;
                        modeLabel.Text = StringLookup.Get(9535);
                        if (allMailboxesCheckBox.Checked)
                            actionButton.Text = StringLookup.Get(4876);
                        showLogCheckBox.Visible = true;
                        autoStartCheckBox.Visible = true;
                        showLogCheckBox.Checked = true;
                        autoStartCheckBox.Checked = false;
                    }
                    else if (outputKind == 26)
                    {
                        // Kind 26 matches kind 25, except for the account label, which is 19213.
                        resultsTab.Text = StringLookup.Get(18917);
                        optionsGroup.Text = StringLookup.Get(18948);
                        accountLabel.Text = StringLookup.Get(19213);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                        allMailboxesCheckBox.Visible = true;
                        modeLabel.Visible = true;
                        modeLabel.Text = StringLookup.Get(9535);
                        if (allMailboxesCheckBox.Checked)
                            actionButton.Text = StringLookup.Get(4876);
                        showLogCheckBox.Visible = true;
                        autoStartCheckBox.Visible = true;
                        showLogCheckBox.Checked = true;
                        autoStartCheckBox.Checked = false;
                    }
                    else if (outputKind == 27)
                    {
                        // Kind 27 exposes anonymousCheckBox and versionInfoLabel. The checkbox
                        // always appears unchecked, because the reset cleared it.
                        accountLabel.Text = StringLookup.Get(19260);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                        anonymousCheckBox.Visible = true;
                        versionInfoLabel.Visible = true;
                    }
                    else if (outputKind == 28)
                    {
                        // Kind 28 repeats kind 13's setup with its own label lookups. Its
                        // createIndexCheckBox is also checked just before the test, so the
                        // password inputs stay hidden.
                        authInfoLabel.Visible = true;
                        authDetailLabel.Visible = true;
                        createIndexCheckBox.Visible = true;
                        createIndexCheckBox.Checked = true;
                        accountLabel.Text = StringLookup.Get(19303);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                        if (createIndexCheckBox.Checked)
                        {
                            authOptionCheckBox.Visible = false;
                            passwordLabel2.Visible = false;
                            passwordTextBox.Visible = false;
                            authDetailLabel.Visible = true;
                            authInfoLabel.Visible = true;
                        }
                        else
                        {
                            authDetailLabel.Visible = true;
                            authInfoLabel.Visible = true;
                            authDetailLabel.Text = StringLookup.Get(19356);
                            authInfoLabel.Visible = true;
                            authInfoLabel.Text = StringLookup.Get(18295);
                        }
                    }
                    else if (outputKind == 29)
                    {
                        // Kinds 29 and 30 only set the account label and expose compression and
                        // name normalisation. The shared tail handles their credentials.
                        accountLabel.Text = StringLookup.Get(19465);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                    }
                    else if (outputKind == 30)
                    {
                        accountLabel.Text = StringLookup.Get(19510);
                        compressCheckBox.Visible = true;
                        normalizeNamesCheckBox.Visible = true;
                        formatComboBox.Visible = true;
                        normalizeNamesCheckBox.Enabled = true;
                        if (normalizeNamesCheckBox.Checked)
                            formatComboBox.Enabled = true;
                        else
                            formatComboBox.Enabled = false;
                    }

                    // This shared tail runs for all ten credential kinds. It fixes notesFormName
                    // to lookup 7547 and hides the account combo that was shown a moment earlier
                    // for non-zero kinds.
                    notesFormName = StringLookup.Get(7547);
                    saveBesideSourceCheckBox.Visible = false;
                    accountCombo.Enabled = false;
                    accountCombo.Visible = false;
                    filterLabel.Visible = false;
                    // The auth option is hidden for kinds 14, 24, 25 and 26. For the others it is
                    // shown only while createIndexCheckBox is unchecked. Because only 13 and 28
                    // check it, the option appears for 15, 27, 29 and 30.
                    if (outputKind != 14 && outputKind != 24 && outputKind != 25 && outputKind != 26)
                    {
                        if (!createIndexCheckBox.Checked)
                            authOptionCheckBox.Visible = true;
                    }
                    else
                        authOptionCheckBox.Visible = false;
                    // Credential kinds never show the output path controls. Account entry is shown
                    // for every one of them.
                    outputPathLabel.Visible = false;
                    outputPathTextBox.Visible = false;
                    browseButton2.Visible = false;
                    accountLabel.Visible = true;
                    credentialsTextBox.Visible = true;
                    // Kind 24 never shows a password. The other kinds show it unless
                    // createIndexCheckBox is checked, so 13 and 28 keep the password hidden from
                    // their own branches.
                    if (outputKind == 24)
                    {
                        passwordLabel2.Visible = false;
                        passwordTextBox.Visible = false;
                    }
                    else
                    {
                        if (!createIndexCheckBox.Checked)
                        {
                            passwordLabel2.Visible = true;
                            passwordTextBox.Visible = true;
                        }
                    }
                    // outputPathTextBox now holds only a timestamp in the 5886 pattern. It was
                    // hidden just above, so this value is not visible to the user here.
                    string fileTitle = DateTime.Now.ToString(StringLookup.Get(5886));
                    outputPathTextBox.Text = fileTitle;
                    // The host and domain inputs depend on the kind. Kind 24 only enables
                    // allMailboxesCheckBox. Kinds 25 and 26 add one host field labelled 19547.
                    // Kind 27 shows host and domain fields. All other kinds hide them.
                    if (outputKind == 24)
                    {
                        allMailboxesCheckBox.Enabled = true;
                    }
                    else if (outputKind == 25 || outputKind == 26)
                    {
                        hostLabel.Visible = true;
                        hostLabel.Text = StringLookup.Get(19547);
                        fileNameTextBox.Visible = true;
                        domainLabel.Visible = false;
                        domainTextBox.Visible = false;
                        allMailboxesCheckBox.Enabled = true;
                    }
                    else if (outputKind == 27)
                    {
                        hostLabel.Visible = true;
                        hostLabel.Text = StringLookup.Get(19574);
                        domainLabel.Visible = true;
                        fileNameTextBox.Visible = true;
                        domainTextBox.Visible = true;
                    }
                    else
                    {
                        hostLabel.Visible = false;
                        domainLabel.Visible = false;
                        fileNameTextBox.Visible = false;
                        domainTextBox.Visible = false;
                    }
                }
                else if (outputKind == 17)
                {
                    // Kind 17 uses the same desktop-file defaults as kind 0, but with dialog
                    // filter 19605 and file suffix 19636. It does not re-show the header, split or
                    // normalisation options that the shared non-zero setup hid.
                    outputPathLabel.Visible = true;
                    outputPathTextBox.Visible = true;
                    browseButton2.Visible = true;
                    accountLabel.Visible = false;
                    credentialsTextBox.Visible = false;
                    passwordLabel2.Visible = false;
                    passwordTextBox.Visible = false;
                    hostLabel.Visible = false;
                    domainLabel.Visible = false;
                    fileNameTextBox.Visible = false;
                    domainTextBox.Visible = false;
                    saveBesideSourceCheckBox.Visible = false;
                    accountCombo.Enabled = false;
                    outputPathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    outputFileDialog.InitialDirectory = outputPathTextBox.Text;
                    notesFormName = StringLookup.Get(7637);
                    string fileTitle = DateTime.Now.ToString(StringLookup.Get(5886));
                    string fileNameValue = string.Empty;
                    // Same naming rule as kind 0: baseFileName is used as is, unless it equals the
                    // 5447 value, in which case the 7544 separator and the timestamp are appended.
                    if (baseFileName != StringLookup.Get(5447))
                        fileNameValue = baseFileName;
                    else
                        fileNameValue = baseFileName + StringLookup.Get(7544) + fileTitle;
                    outputFileDialog.FileName = fileNameValue;
                    outputFileDialog.Filter = StringLookup.Get(19605);
                    outputPathTextBox.Text = outputPathTextBox.Text + StringLookup.Get(7541) + fileNameValue + StringLookup.Get(19636);
                }
                else
                {
                    // The remaining kinds write to a folder chosen by browsing. Every input tied
                    // to credentials or hosts is hidden before the kind-specific checks below.
                    accountCombo.Enabled = true;
                    accountCombo.Visible = true;
                    filterLabel.Visible = true;
                    outputPathLabel.Visible = true;
                    outputPathTextBox.Visible = true;
                    browseButton2.Visible = true;
                    accountLabel.Visible = false;
                    credentialsTextBox.Visible = false;
                    passwordLabel2.Visible = false;
                    passwordTextBox.Visible = false;
                    hostLabel.Visible = false;
                    domainLabel.Visible = false;
                    fileNameTextBox.Visible = false;
                    domainTextBox.Visible = false;
                    // Kind 20 derives its path from the roaming application-data folder plus
                    // suffix 19645. isMboxSelected becomes true only if a profile folder is found.
                    if (outputKind == 20)
                    {
                        saveBesideSourceCheckBox.Visible = false;
                        isMboxSelected = false;
                        accountCombo.Enabled = false;
                        accountCombo.Visible = false;
                        filterLabel.Visible = false;
                        string profilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        profilesPath += StringLookup.Get(19645);
                        notesFormName = StringLookup.Get(7547);
                        // If the base folder is missing, the user is warned and the method returns
                        // at once. isMboxSelected stays false and outputPathTextBox stays empty
                        // from the reset.
                        if (!Directory.Exists(profilesPath))
                        {
                            MessageBox.Show(StringLookup.Get(19688), messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        string profileName = string.Empty;
                        // The profile name is taken from the second line of the file at
                        // application data plus 19828, with every occurrence of the 19879 text
                        // removed. Any failure here, such as a missing file or a file with fewer
                        // than two lines, is swallowed. In that case profileName stays empty or
                        // null, and the fallback scan below is used.
                        try
                        {
                            string profilesIniPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            profilesIniPath += StringLookup.Get(19828);
                            using (StreamReader reader = new StreamReader(profilesIniPath))
                            {
                                reader.ReadLine();
                                profileName = reader.ReadLine();
                                profileName = profileName.Replace(StringLookup.Get(19879), "");
                            }
                        }
                        catch
                        {
                        }
                        DirectoryInfo profilesDirectory = new DirectoryInfo(profilesPath);
                        string profileDirectory = string.Empty;
                        // A named profile folder is used only when the name is non-empty and that
                        // subfolder exists. Otherwise the first subdirectory, in enumeration
                        // order, whose name ends with the 19914 text is taken.
                        if (Directory.Exists(profilesPath + StringLookup.Get(7541) + profileName) && !string.IsNullOrEmpty(profileName))
                        {
                            profileDirectory = profilesPath + StringLookup.Get(7541) + profileName;
                        }
                        else
                        {
                            foreach (DirectoryInfo directory in profilesDirectory.EnumerateDirectories())
                            {
                                if (directory.Name.EndsWith(StringLookup.Get(19914)))
                                {
                                    profileDirectory = directory.FullName;
                                    break;
                                }
                            }
                        }
                        // An empty profileDirectory means no candidate was found. The user is then
                        // warned, isMboxSelected stays false and the path box stays empty.
                        if (profileDirectory.Length > 0)
                        {
                            isMboxSelected = true;
                            // The subfolder suffix is appended only after a profile is chosen. Its
                            // existence is not checked here, unlike the outputKind == 21
                            // branch.
                            profileDirectory += StringLookup.Get(19931);
                            // notesFilePath and the path box both receive the same profile-based
                            // folder, so the displayed path matches the stored one.
                            notesFilePath = profileDirectory;
                            outputPathTextBox.Text = notesFilePath;
                        }
                        else
                        {
                            MessageBox.Show(StringLookup.Get(19970), messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    else if (outputKind == 21)
                    {
                        // Kind 21 uses local application data plus suffix 20138. It needs both
                        // that folder and its 19931 subfolder to exist. If either is missing, no
                        // message is shown, isMboxSelected stays false and the path stays empty.
                        saveBesideSourceCheckBox.Visible = false;
                        isMboxSelected = false;
                        accountCombo.Enabled = false;
                        accountCombo.Visible = false;
                        filterLabel.Visible = false;
                        string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        localPath += StringLookup.Get(20138);
                        notesFormName = StringLookup.Get(7547);
                        if (Directory.Exists(localPath))
                        {
                            localPath += StringLookup.Get(19931);
                            if (Directory.Exists(localPath))
                            {
                                isMboxSelected = true;
                                notesFilePath = localPath;
                                outputPathTextBox.Text = notesFilePath;
                            }
                        }
                    }
                    else
                    {
                        // Among the kinds that reach this branch, 5, 12 and 18 hide both the
                        // account combo and the save-beside-source option. Every other kind here
                        // shows them.
                        if (outputKind == 5 || outputKind == 12 || outputKind == 18 || outputKind == 20 || outputKind == 21)
                        {
                            accountCombo.Enabled = false;
                            accountCombo.Visible = false;
                            filterLabel.Visible = false;
                            saveBesideSourceCheckBox.Visible = false;
                        }
                        else
                        {
                            accountCombo.Enabled = true;
                            accountCombo.Visible = true;
                            filterLabel.Visible = true;
                            saveBesideSourceCheckBox.Visible = true;
                        }
                        // Kind 19 keeps the account combo but never offers saving beside the
                        // source.
                        if (outputKind == 19)
                            saveBesideSourceCheckBox.Visible = false;
                        // When saving beside the source, the browse button is disabled, so the
                        // folder always comes from strSourceDirectory.
                        if (saveBesideSourceCheckBox.Checked)
                        {
                            // The parent folder is everything before the last directory separator.
                            // For example, C:\Data\Inbox becomes C:\Data. A value with no
                            // separator is used whole.
                            int lastSeparator = strSourceDirectory.LastIndexOf(Path.DirectorySeparatorChar);
                            if (lastSeparator != -1)
                                outputPathTextBox.Text = strSourceDirectory.Substring(0, lastSeparator);
                            else
                                outputPathTextBox.Text = strSourceDirectory;
                            notesFormName = StringLookup.Get(7547);
                            browseButton2.Enabled = false;
                        }
                        else
                        {
                            // By default the path is on the desktop and named with the same
                            // baseFileName rule as kind 0. Kind 22 also appends suffix 20147 and
                            // uses separator 20156 instead of 7544 before the timestamp.
                            string fileTitle = DateTime.Now.ToString(StringLookup.Get(5886));
                            string outputPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                            if (outputKind == 22)
                            {
                                if (baseFileName != StringLookup.Get(5447))
                                    outputPath = outputPath + StringLookup.Get(7541) + baseFileName + StringLookup.Get(20147);
                                else
                                    outputPath = outputPath + StringLookup.Get(7541) + baseFileName + StringLookup.Get(20156) + fileTitle + StringLookup.Get(20147);
                            }
                            else
                            {
                                if (baseFileName != StringLookup.Get(5447))
                                    outputPath = outputPath + StringLookup.Get(7541) + baseFileName;
                                else
                                    outputPath = outputPath + StringLookup.Get(7541) + baseFileName + StringLookup.Get(7544) + fileTitle;
                            }
                            // No extension is appended here, except for kind 22. notesFormName is
                            // set to 7547, the same value the other folder-based kinds use.
                            outputPathTextBox.Text = outputPath;
                            notesFormName = StringLookup.Get(7547);
                        }
                    }
                }
            }
        }
    }
}
