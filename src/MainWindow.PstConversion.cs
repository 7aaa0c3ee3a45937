/*
 * Converts a list of mailbox files into PST storage through Aspose.Email's PersonalStorage, then
 * reports the result to the user. RunPstConversion walks srcMboxFiles and either writes every file
 * into one PST at the output path or gives each file its own PST. It turns each file's relative
 * path into nested PST folders and passes the target folder to ReadFolderStructure.
 * CreatePstYearWise and CheckPstSize close the open storage, switch to another PST named from
 * mailboxAddress plus a year or part number, rebuild the current folder path there and return the
 * new folder through their ref parameter. They read mailboxAddress, currentDisplayName and
 * currentMboxFile, which RunPstConversion sets, and they update currentStorage, currentPstPath and
 * lastFolder. BuildMessageRecord turns one message into a quoted, comma-separated text line and
 * saves its attachments to disk.
 */
using System;
using StringLookup = Resources.StringLookup;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Drives the whole conversion from the current UI state. When headerOptionCheckBox is off,
        /// one PST is shared by all files; when it is on, each file gets its own PST. When
        /// flattenFoldersCheckBox is on, no storage is created here and ReadFolderStructure
        /// receives a null folder. Any exception outside the per-file loop shows its message and
        /// resets the controls.
        /// </summary>
        private void RunPstConversion()
        {
            try
            {
                // Used at the relative-path step to cut the source directory and one separator off
                // each file path. This assumes that every file path starts with
                // strSourceDirectory. Otherwise Substring throws, and the per-file catch skips
                // that file.
                int srcDirectoryLength = strSourceDirectory.Length;

                // Shared-PST mode: the storage is created once, before the loop, at the output
                // path, and every file later adds its folders to it.
                if (headerOptionCheckBox.Checked == false)
                {
                    mailboxAddress = outputPathTextBox.Text;
                    currentPstPath = mailboxAddress;
                    currentDisplayName = outputFileDialog.FileName;

                    if (flattenFoldersCheckBox.Checked == false)
                    {
                        // Creates the file in Unicode PST format. The path is trimmed here but not
                        // in mailboxAddress, which the rollover methods later use to name sibling
                        // files.
                        currentStorage = PersonalStorage.Create(outputPathTextBox.Text.Trim(), FileFormatVersion.Unicode);
                        currentStorage.Store.ChangeDisplayName(currentDisplayName);
                    }
                }

                // Cancellation is checked only at the start of each iteration, so a file that is
                // already being read runs to the end before the loop stops.
                for (int mboxfile = 0; mboxfile < srcMboxFiles.Count; mboxfile++)
                {
                    // Any exception inside one file's setup or reading is swallowed, so the loop
                    // goes on with the next file.
                    try
                    {
                        if (cancelRequested == true)
                            break;

                        string strFolderReadName = string.Empty;
                        // The folder name is the text after the last backslash, with one lookup
                        // string removed. If the path has no backslash, the name stays empty.
                        int nMediaNameIndex = srcMboxFiles[mboxfile].ToString().LastIndexOf('\\');
                        if (nMediaNameIndex != -1)
                        {
                            strFolderReadName = srcMboxFiles[mboxfile].ToString().Substring(nMediaNameIndex + 1);
                            strFolderReadName = strFolderReadName.Replace(StringLookup.Get(28171), "");
                        }


                        FolderInfo folderInfo_Read = null;

                        // Per-file mode: the previous file's storage is disposed before a new PST
                        // is created for this file.
                        if (headerOptionCheckBox.Checked)
                        {
                            if (currentStorage != null)
                                currentStorage.Dispose();

                            // Drops the last four characters of the output path, so
                            // C:\out\mail.pst gives C:\out\mail. This directory holds every
                            // per-file PST. An output path shorter than four characters throws
                            // here, and that file is skipped.
                            String strreq = outputPathTextBox.Text.Substring(0, outputPathTextBox.Text.Length - 4);
                            if (!System.IO.Directory.Exists(strreq))
                            {
                                System.IO.Directory.CreateDirectory(strreq);
                            }
                            strreq = strreq + StringLookup.Get(7541) + strFolderReadName + StringLookup.Get(18130);
                            // Tries at most 100 names and stops at the first one that does not
                            // exist yet. Suffixes build on each other: if name and then name+sep+0
                            // both exist, the next candidate is name+sep+0+sep+1, where sep is
                            // lookup 15632.
                            for (int i = 0; i < 100; i++)
                            {
                                strreq = outputPathTextBox.Text.Substring(0, outputPathTextBox.Text.Length - 4);
                                strreq = strreq + StringLookup.Get(7541) + strFolderReadName + StringLookup.Get(18130);
                                if (System.IO.File.Exists(strreq))
                                {
                                    strFolderReadName = strFolderReadName + StringLookup.Get(15632) + i.ToString();
                                    continue;
                                }
                                break;
                            }

                            // The display name uses the dialog's file name and the folder name,
                            // including any collision suffix, so PSTs from different files are
                            // told apart when opened.
                            string strDisplayName = outputFileDialog.FileName + StringLookup.Get(15632) + strFolderReadName;

                            mailboxAddress = strreq;
                            currentPstPath = mailboxAddress;
                            currentDisplayName = strDisplayName;

                            if (flattenFoldersCheckBox.Checked == false)
                            {
                                currentStorage = PersonalStorage.Create(strreq.Trim(), FileFormatVersion.Unicode);

                                currentStorage.Store.ChangeDisplayName(strDisplayName);
                                // Messages of this file go straight into the root of its own PST.
                                // In flatten mode folderInfo_Read stays null.
                                folderInfo_Read  = currentStorage.RootFolder;
                            }
                        }
                        else
                        {
                            // Shared-PST mode: a top folder named after the last segment of the
                            // source directory is found or created, and the file's relative path
                            // is then built beneath it.
                            folderInfo_Read = null;

                            String strSrcFolderName = String.Empty;
                            nMediaNameIndex = strSourceDirectory.ToString().LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                            if (nMediaNameIndex != -1)
                            {
                                strSrcFolderName = strSourceDirectory.ToString().Substring(nMediaNameIndex + 1);
                                // Only a name longer than four characters whose last four
                                // characters equal lookup 7628 is changed. Replace then removes
                                // every occurrence of that text, not only the trailing one.
                                if (strSrcFolderName.Length > 4)
                                {
                                    String extn1 = strSrcFolderName.Substring(strSrcFolderName.Length - 4, 4);
                                    if (extn1 == StringLookup.Get(7628))
                                        strSrcFolderName = strSrcFolderName.Replace(StringLookup.Get(7628), "");
                                }

                                if (flattenFoldersCheckBox.Checked == false)
                                {
                                    try
                                    {
                                        // The folder is created as an Inbox-type predefined
                                        // folder. If creation throws, the store's predefined Inbox
                                        // is used instead, so the remaining files still get a
                                        // target folder.
                                        folderInfo_Read = currentStorage.CreatePredefinedFolder(strSrcFolderName, StandardIpmFolder.Inbox);
                                    }
                                    catch
                                    {
                                        folderInfo_Read = currentStorage.GetPredefinedFolder(StandardIpmFolder.Inbox);
                                    }
                                }
                            }
                            else
                            {
                                // A source directory with no separator gets a fixed top-folder
                                // name from the lookup table instead of its own name.
                                if (flattenFoldersCheckBox.Checked == false)
                                {
                                    try
                                    {
                                        folderInfo_Read = currentStorage.CreatePredefinedFolder(StringLookup.Get(33988), StandardIpmFolder.Inbox);
                                    }
                                    catch
                                    {
                                        folderInfo_Read = currentStorage.GetPredefinedFolder(StandardIpmFolder.Inbox);
                                    }
                                }
                            }

                            // For source C:\in (length 5) and file C:\in\a\b.x, this yields a\b.x,
                            // the path below the source directory.
                            String strRelativePath = srcMboxFiles[mboxfile].ToString().Substring(srcDirectoryLength + 1);
                            if (strRelativePath.Length > 4)
                            {
                                strRelativePath = strRelativePath.Replace(StringLookup.Get(33997), "");
                                strRelativePath = strRelativePath.Replace(StringLookup.Get(34006), "");
                                strRelativePath = strRelativePath.Replace(StringLookup.Get(34015), "");

                                String extn1 = strRelativePath.Substring(strRelativePath.Length - 4, 4);

                                if (extn1 == StringLookup.Get(7628) )
                                    strRelativePath = strRelativePath.Replace(StringLookup.Get(7628), "");
                            }
                            if (flattenFoldersCheckBox.Checked == false)
                            {
                                // nIndex1 only gates the build. If neither the source directory
                                // nor the file path contains a backslash, no subfolders are made
                                // and messages go into the top folder itself.
                                int nIndex1 = strSourceDirectory.ToString().LastIndexOf('\\');
                                if (nIndex1 == -1)
                                    nIndex1 = srcMboxFiles[mboxfile].ToString().LastIndexOf('\\');
                                if (nIndex1 != -1)
                                {
                                    strRelativePath = strRelativePath.Replace(StringLookup.Get(34024), StringLookup.Get(7541));

                                    // Each pass takes the first backslash-delimited segment, finds
                                    // or creates that subfolder and descends into it. The last
                                    // segment, which has no backslash, is handled in the else
                                    // branch, which ends the loop. For a\b\c this gives a, then b,
                                    // then c, nested.
                                    while (nIndex1 != -1)
                                    {
                                        nIndex1 = strRelativePath.IndexOf('\\');
                                        if (nIndex1 != -1)
                                        {
                                            string srfldr = strRelativePath.Substring(0, nIndex1);
                                            srfldr = srfldr.Replace(StringLookup.Get(28171), "");
                                            // An existing subfolder is reused, so files in the
                                            // same directory share one PST folder chain instead of
                                            // creating duplicates.
                                            FolderInfo sfolder = folderInfo_Read.GetSubFolder(srfldr);
                                            if (sfolder == null)
                                            {
                                                // The name is lowercased before it is compared with
                                                // six lookup suffixes. A match is created as a
                                                // contacts folder: a predefined Contacts folder
                                                // directly under the root, or a subfolder with
                                                // container class lookup 34172 deeper down.
                                                if (srfldr.ToLower().EndsWith(StringLookup.Get(33212))
                                                   || srfldr.ToLower().EndsWith(StringLookup.Get(34035))
                                                   || srfldr.ToLower().EndsWith(StringLookup.Get(34054))
                                                   || srfldr.ToLower().EndsWith(StringLookup.Get(34093))
                                                   || srfldr.ToLower().EndsWith(StringLookup.Get(34134))
                                                   || srfldr.ToLower().EndsWith(StringLookup.Get(34153)))
                                                {
                                                    if (folderInfo_Read == currentStorage.RootFolder)
                                                        folderInfo_Read = currentStorage.CreatePredefinedFolder(srfldr, StandardIpmFolder.Contacts);
                                                    else
                                                        folderInfo_Read = folderInfo_Read.AddSubFolder(srfldr, StringLookup.Get(34172));
                                                }
                                                else
                                                {
                                                    folderInfo_Read = folderInfo_Read.AddSubFolder(srfldr);
                                                }
                                            }
                                            else
                                            {
                                                folderInfo_Read = sfolder;
                                            }
                                            // Removes the segment just handled and its backslash,
                                            // so the next pass sees the rest of the path.
                                            strRelativePath = strRelativePath.Remove(0, nIndex1 + 1);
                                        }
                                        else
                                        {
                                            // The final segment, which is the file's own name,
                                            // becomes the deepest folder under the same contact or
                                            // plain rule, after the lookup-28171 text is stripped.
                                            strRelativePath = strRelativePath.Replace(StringLookup.Get(28171), "");
                                            FolderInfo sfolder = folderInfo_Read.GetSubFolder(strRelativePath);
                                            if (sfolder == null)
                                            {
                                                if (strRelativePath.ToLower().EndsWith(StringLookup.Get(33212))
                                                   || strRelativePath.ToLower().EndsWith(StringLookup.Get(34035))
                                                   || strRelativePath.ToLower().EndsWith(StringLookup.Get(34054))
                                                   || strRelativePath.ToLower().EndsWith(StringLookup.Get(34093))
                                                   || strRelativePath.ToLower().EndsWith(StringLookup.Get(34134))
                                                   || strRelativePath.ToLower().EndsWith(StringLookup.Get(34153)))
                                                {
                                                    if (folderInfo_Read == currentStorage.RootFolder)
                                                        folderInfo_Read = currentStorage.CreatePredefinedFolder(strRelativePath, StandardIpmFolder.Contacts);
                                                    else
                                                        folderInfo_Read = folderInfo_Read.AddSubFolder(strRelativePath, StringLookup.Get(34172));
                                                }
                                                else
                                                {
                                                    folderInfo_Read = folderInfo_Read.AddSubFolder(strRelativePath);
                                                }
                                            }
                                            else
                                            {
                                                folderInfo_Read = sfolder;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Set before the file is read, because CreatePstYearWise and CheckPstSize
                        // name the top folder of any new PST after this file.
                        currentMboxFile = srcMboxFiles[mboxfile].ToString();
                        // folderInfo_Read is null in flatten mode and is the chosen target folder
                        // otherwise.
                        ReadFolderStructure(0, folderInfo_Read, "", srcMboxFiles[mboxfile].ToString(), "", null, null, null, null);
                    }
                    catch
                    {

                    }
                }

                // Closes whichever PST was open last: the shared one, the last per-file one, or
                // one opened by the rollover methods.
                if (currentStorage != null)
                    currentStorage.Dispose();

                string showStringMessage;

                if(cancelRequested)
                    showStringMessage = StringLookup.Get(28361); 
                else 
                    showStringMessage = StringLookup.Get(28400);

                // Location shown to the user. In per-file or split mode, the last four characters
                // of the output path are cut and lookup 34195 is appended, because results then
                // span several files.
                string currentPSTWriteFilenameDirectory = outputPathTextBox.Text.Trim();
                if (headerOptionCheckBox.Checked || splitPstCheckBox.Checked)
                {
                    currentPSTWriteFilenameDirectory = currentPSTWriteFilenameDirectory.Substring(0, currentPSTWriteFilenameDirectory.Length - 4);
                    currentPSTWriteFilenameDirectory += StringLookup.Get(34195);
                }

                showStringMessage +=  StringLookup.Get(28469) + currentPSTWriteFilenameDirectory;
                try
                {
                    String strVerDataCom = StringLookup.Get(28536) + currentPSTWriteFilenameDirectory;

                    // Status updates are wrapped so that a failure here does not stop the final
                    // dialog and folder opening.
                    UpdateCount(strVerDataCom);
                    if (cancelRequested)
                        UpdateCount(StringLookup.Get(28575) );
                    else
                        UpdateCount(StringLookup.Get(28630));
                }
                catch
                {

                }

                //Process Result
                string strOpenResPath = string.Empty;
                // Folder to open afterwards. In per-file mode it is the derived PST directory;
                // otherwise it is the output path up to and including its last backslash.
                if (headerOptionCheckBox.Checked)
                {
                    strOpenResPath = outputPathTextBox.Text.Substring(0, outputPathTextBox.Text.Length - 4);                   
                }
                else
                {
                    int ividx = outputPathTextBox.Text.LastIndexOf('\\');

                    if (ividx != -1)
                    {
                        // Substring(0) gives the same text. Remove(ividx + 1) then keeps
                        // everything through the last backslash, so C:\out\mail.pst becomes
                        // C:\out\. With no backslash the path stays empty, Directory.Exists is
                        // false, and nothing is opened.
                        strOpenResPath = outputPathTextBox.Text.Substring(0);
                        strOpenResPath = strOpenResPath.Remove(ividx + 1);
                    }
                }
                

                // Controls are reset before the modal message boxes block this thread.
                ResetControls();

                TopMostMessageBox.Show(showStringMessage, messageBoxCaption);


                if (outlookNotInstalled)
                {
                    showStringMessage = StringLookup.Get(28715);
                    TopMostMessageBox.Show(showStringMessage, messageBoxCaption);
                }

                // If this file exists under the installation path, it is passed to the program
                // named by lookup 28967. The result folder is passed to the same program below.
                String strvideopath = strInstallationPath + StringLookup.Get(5857);

                //Show Folder
                if (System.IO.File.Exists(strvideopath))
                    System.Diagnostics.Process.Start(StringLookup.Get(28967), strvideopath);

                if (System.IO.Directory.Exists(strOpenResPath))
                {
                    System.Diagnostics.Process.Start(StringLookup.Get(28967), strOpenResPath);
                }
            }
            catch (System.Exception ex)
            {

                // Outer failure: only the message is shown and the controls are reset. Open
                // storage is not disposed on this path.
                MessageBox.Show(ex.Message);
                ResetControls();
            }

        }

        /// <summary>
        /// Switches output to the PST for iYear. The path is mailboxAddress without its last four
        /// characters, plus lookup 7544, the year digits and lookup 18130. The file is created if
        /// it is missing and reopened otherwise. A top folder named after currentMboxFile is then
        /// found or created, strCurrentFolder is rebuilt beneath it, and the deepest folder is
        /// returned through folderInfo_Write. currentPstPath is updated so later size checks
        /// measure this file. lastFolder is left pointing at the top folder, not the deepest one.
        /// Every exception is swallowed.
        /// </summary>
        public void CreatePstYearWise(ref FolderInfo folderInfo_Write, string strTreePath, string strCurrentFolder, FolderInfo folderInfo, int iYear)
        {
            try
            {
                try
                {
                    // Any exception from disposing the old storage is ignored, so the switch to
                    // the year file still goes ahead.
                    currentStorage.Dispose();
                }
                catch
                {

                }
                string strPrev = mailboxAddress;
                strPrev = strPrev.Remove(strPrev.Length - 4, 4);
                strPrev = strPrev + StringLookup.Get(7544) + iYear.ToString() + StringLookup.Get(18130) ;
                currentPstPath = strPrev;


                // New year file: the display name is currentDisplayName plus lookup 7544 and the
                // year, and the top folder is added under the root.
                if (System.IO.File.Exists(strPrev) == false)
                {
                    currentStorage = PersonalStorage.Create(strPrev, FileFormatVersion.Unicode);

                    String strDisplayName = currentDisplayName + StringLookup.Get(7544) + iYear.ToString();

                    currentStorage.Store.ChangeDisplayName(strDisplayName);

                    string strFolderReadName = string.Empty;
                    int nMediaNameIndex = currentMboxFile.LastIndexOf('\\');
                    if (nMediaNameIndex != -1)
                    {
                        strFolderReadName = currentMboxFile.Substring(nMediaNameIndex + 1);
                        // Removes the same lookup text that RunPstConversion strips from folder
                        // names, so the top folder matches the file's folder name there.
                        strFolderReadName = strFolderReadName.Replace(StringLookup.Get(28171), "");
                    }

                    try
                    {
                        FolderInfo tFolder = currentStorage.RootFolder.AddSubFolder(strFolderReadName);
                        folderInfo_Write = tFolder;
                        lastFolder = folderInfo_Write;
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // Existing year file: folderInfo_Write first points at the root, so writes go
                    // to the root if the top-folder lookup below throws.
                    currentStorage = PersonalStorage.FromFile(strPrev, true);
                    folderInfo_Write = currentStorage.RootFolder;


                    string strFolderReadName = string.Empty;
                    int nMediaNameIndex = currentMboxFile.LastIndexOf('\\');
                    if (nMediaNameIndex != -1)
                    {
                        strFolderReadName = currentMboxFile.Substring(nMediaNameIndex + 1);
                        strFolderReadName = strFolderReadName.Replace(StringLookup.Get(28171), "");
                    }

                    try
                    {
                        FolderInfo hFolder = null;
                        // Reuses the top folder when it already exists, so each source file keeps
                        // a single folder across repeated switches to the same year.
                        FolderInfo dummy = currentStorage.RootFolder.GetSubFolder(strFolderReadName);

                        if (dummy == null)
                            hFolder = currentStorage.RootFolder.AddSubFolder(strFolderReadName);
                        else
                            hFolder = dummy;

                        folderInfo_Write = hFolder;
                        lastFolder = folderInfo_Write;
                    }
                    catch
                    {

                    }
                }

                try
                {
                    // Walks strCurrentFolder one backslash-delimited segment at a time, reusing or
                    // adding each subfolder, the same way as the relative-path loop in
                    // RunPstConversion.
                    string strAgain = strCurrentFolder;

                    int index1 = 1;
                    while (index1 != -1)
                    {
                        index1 = strAgain.IndexOf('\\');
                        if (index1 != -1)
                        {
                            string strFoldername = strAgain.Substring(0, index1);
                            FolderInfo vFolder = folderInfo_Write.GetSubFolder(strFoldername);

                            if (vFolder == null)
                                folderInfo_Write = folderInfo_Write.AddSubFolder(strFoldername);
                            else
                                folderInfo_Write = vFolder;

                            strAgain = strAgain.Remove(0, index1 + 1);
                        }
                        else///last folder only
                        {
                            FolderInfo vFolder = folderInfo_Write.GetSubFolder(strAgain);
                            if (vFolder == null)
                            {
                                // IndexOf(..., 0) == 0 tests whether folderInfo's container class
                                // starts with the lookup text. A missing last folder then gets
                                // that class (34172 or 34210). A null folderInfo or any other
                                // class gives a plain folder.
                                if (folderInfo != null && folderInfo.ContainerClass.IndexOf(StringLookup.Get(34172), 0) == 0)
                                {
                                    FolderInfo vFolder1 = folderInfo_Write.AddSubFolder(strAgain, StringLookup.Get(34172));
                                    folderInfo_Write = vFolder1;
                                }
                                else if (folderInfo != null && folderInfo.ContainerClass.IndexOf(StringLookup.Get(34210), 0) == 0)
                                {
                                    FolderInfo vFolder1 = folderInfo_Write.AddSubFolder(strAgain, StringLookup.Get(34210));
                                    folderInfo_Write = vFolder1;
                                }
                                else
                                {
                                    FolderInfo vFolder1 = folderInfo_Write.AddSubFolder(strAgain);
                                    folderInfo_Write = vFolder1;
                                }
                            }
                            else
                                folderInfo_Write = vFolder;

                            break;
                        }
                    }
                }
                catch
                {

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Starts a new numbered PST part when the file at currentPstPath has grown past the cap
        /// chosen by pstSplitIndex. The check reads the size on disk through FileInfo. It only acts
        /// when this method is called, and every exception is swallowed.
        /// </summary>
        public  void CheckPstSize(ref FolderInfo folderInfo_Write, string strTreePath, string strCurrentFolder)
        {
            try
            {
                System.IO.FileInfo tfileinfo = new System.IO.FileInfo(currentPstPath);

                long nFileSizeonSystem = tfileinfo.Length;


                // The default cap is 2147483648 bytes, which is 2 GiB. A pstSplitIndex of 1 to 5
                // raises it to 5, 10, 20, 30 or 40 GiB. Any other pstSplitIndex keeps the 2 GiB cap.
                long nFileSizeReal = 2147483648;

                if (pstSplitIndex == 0)
                    nFileSizeReal = 2147483648;
                else if (pstSplitIndex == 1)
                    nFileSizeReal = (long)5 * 1024 * 1024 * 1024;///5 GB
                else if (pstSplitIndex == 2)
                    nFileSizeReal = (long)10 * 1024 * 1024 * 1024;///10 GB
                else if (pstSplitIndex == 3)
                    nFileSizeReal = (long)20 * 1024 * 1024 * 1024;///20 GB
                else if (pstSplitIndex == 4)
                    nFileSizeReal = (long)30 * 1024 * 1024 * 1024;///30 GB
                else if (pstSplitIndex == 5)
                    nFileSizeReal = (long)40 * 1024 * 1024 * 1024;///40 GB

                // The test is strictly greater, so a file exactly at the cap is not split. Each
                // split raises exportedItemCount by one and uses it as the part number.
                if (nFileSizeonSystem > nFileSizeReal)
                {
                    isPstLoaded = true;
                    exportedItemCount = exportedItemCount + 1;
                    currentStorage.Dispose();
                    // Parts are named from mailboxAddress, not from the current part. With base
                    // C:\out\mail.pst, the second split creates C:\out\mail + lookup 7544 + 2 +
                    // lookup 18130 as a sibling, not a name built on part 1.
                    string strPrev = mailboxAddress;
                    strPrev = strPrev.Remove(strPrev.Length - 4, 4);
                    strPrev = strPrev + StringLookup.Get(7544) + exportedItemCount.ToString() + StringLookup.Get(18130) ;
                    currentPstPath = strPrev;
                    currentStorage = PersonalStorage.Create(strPrev, FileFormatVersion.Unicode);


                    String strDisplayName = currentDisplayName + StringLookup.Get(7544) + exportedItemCount.ToString();

                    currentStorage.Store.ChangeDisplayName(strDisplayName);

                    // Unlike CreatePstYearWise, the top folder takes the file name as it is,
                    // without removing the lookup-28171 text. A new part is always created, never
                    // reopened.
                    string strFolderReadName = string.Empty;
                    int nIndex = currentMboxFile.LastIndexOf('\\');
                    if (nIndex != -1)
                    {
                        strFolderReadName = currentMboxFile.Substring(nIndex + 1);
                    }

                    try
                    {
                        FolderInfo tFolder = currentStorage.RootFolder.AddSubFolder(strFolderReadName);
                        folderInfo_Write = tFolder;
                        lastFolder = folderInfo_Write;
                    }
                    catch
                    {

                    }

                    try
                    {
                        // Rebuilds the current folder path in the new part. Every level, including
                        // the last, is created as a plain folder with no container class.
                        string strAgain = strCurrentFolder;

                        nIndex = 1;
                        while (nIndex != -1)
                        {
                            nIndex = strAgain.IndexOf('\\');
                            if (nIndex != -1)
                            {
                                string strFoldername = strAgain.Substring(0, nIndex);
                                FolderInfo vFolder = folderInfo_Write.GetSubFolder(strFoldername);

                                if (vFolder == null)
                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strFoldername);
                                else
                                    folderInfo_Write = vFolder;

                                strAgain = strAgain.Remove(0, nIndex + 1);
                            }
                            else///last folder only
                            {
                                FolderInfo vFolder = folderInfo_Write.GetSubFolder(strAgain);
                                if (vFolder == null)
                                {
                                    FolderInfo vFolder1 = folderInfo_Write.AddSubFolder(strAgain);
                                    folderInfo_Write = vFolder1;
                                }
                                else
                                    folderInfo_Write = vFolder;

                                break;
                            }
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

        /// <summary>
        /// Builds one text line for a message with eight fields in this order: delivery time,
        /// subject, body, sender, To, CC, attachment names and saved-attachment directory. Each
        /// field is wrapped in double quotes and followed by a comma, so the line ends with a
        /// comma. Each field has its own try, and one that throws is written as an empty quoted
        /// field, which keeps the column count at eight.
        /// </summary>
        private string BuildMessageRecord(MapiMessage clientMsg, MailMessage loMsgAsMail, string strAttachDir)
        {
            String strMailData = String.Empty;

            try
            {
                // q1 is a double quote and q2 is a comma; the pair frames every field.
                char q1 = '\u0022';
                char q2 = '\u002C';

                try
                {
                    DateTime deliveryTime = clientMsg.DeliveryTime;
                    // DateTime.ToString() formats the time in the current culture, so the text
                    // depends on the machine's settings.
                    strMailData += q1.ToString() + deliveryTime.ToString() + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    // A null Subject joins as empty text in C#, which gives an empty quoted field
                    // instead of an exception.
                    strMailData += q1.ToString() + clientMsg.Subject + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    // A null Body makes Replace throw, which gives an empty field. Otherwise the
                    // lookup-34248 text is removed and the body is cut to at most 32,500
                    // characters.
                    String strBody = clientMsg.Body;
                    strBody = strBody.Replace(StringLookup.Get(34248), "");
                    if (strBody.Length > 32500)
                    {
                        strBody = strBody.Remove(32500);
                    }
                    strMailData += q1.ToString() + strBody + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    // A null From makes ToString throw, which gives an empty field. The same
                    // removal and the lookup-34251 to lookup-34254 replacement are applied to To
                    // and CC below.
                    String sFrom = loMsgAsMail.From.ToString();
                    sFrom = sFrom.Replace(StringLookup.Get(34248), "");
                    sFrom = sFrom.Replace(StringLookup.Get(34251), StringLookup.Get(34254));
                    strMailData += q1.ToString() + sFrom + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    String sTo = loMsgAsMail.To.ToString();
                    sTo = sTo.Replace(StringLookup.Get(34248), "");
                    sTo = sTo.Replace(StringLookup.Get(34251), StringLookup.Get(34254));
                    strMailData += q1.ToString() + sTo + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    String sCc = loMsgAsMail.CC.ToString();
                    sCc = sCc.Replace(StringLookup.Get(34248), "");
                    sCc = sCc.Replace(StringLookup.Get(34251), StringLookup.Get(34254));
                    strMailData += q1.ToString() + sCc + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    // For each attachment the name is the first non-null of LongFileName,
                    // DisplayName and FileName. Only non-empty names are kept, each followed by
                    // lookup 34254, so a non-empty list ends with that separator.
                    String sAttach = String.Empty;
                    foreach (MapiAttachment att in ((MapiMessageItemBase)clientMsg).Attachments)
                    {
                        String fm1 = String.Empty;
                        if(att.LongFileName != null)
                            fm1 = att.LongFileName;
                        else if(att.DisplayName != null)
                            fm1 = att.DisplayName;
                        else if(att.FileName != null)
                            fm1 = att.FileName;

                        if (fm1.Length > 0)
                        {
                            sAttach += fm1;
                            sAttach += StringLookup.Get(34254);
                        }
                    }
                    strMailData += q1.ToString() + sAttach + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }

                try
                {
                    // Saves each attachment under strAttachDir plus lookup 31147, creating the
                    // directory on first use, and reports that directory in the last field.
                    string strSavedAttachDir = String.Empty;
                    foreach (MapiAttachment att in ((MapiMessageItemBase)clientMsg).Attachments)
                    {
                        String fm1 = String.Empty;
                        if (att.LongFileName != null)
                            fm1 = att.LongFileName;
                        else if (att.DisplayName != null)
                            fm1 = att.DisplayName;
                        else if (att.FileName != null)
                            fm1 = att.FileName;

                        // Each attachment has its own try, so one failed save does not stop the
                        // others.
                        try
                        {
                            if (fm1 != null)
                            {
                                String strDumpDir = strAttachDir + StringLookup.Get(31147);
                                if (!System.IO.Directory.Exists(strDumpDir))
                                {
                                    System.IO.Directory.CreateDirectory(strDumpDir);
                                }
                                // Both paths are resolved with GetFullPath. The attachment is
                                // saved only if its resolved path begins, ignoring case, with the
                                // dump directory plus a trailing separator. A name that resolves
                                // outside that directory is skipped.
                                string strSavePath = System.IO.Path.GetFullPath(strDumpDir + StringLookup.Get(7541) + fm1);
                                string strDumpRoot = System.IO.Path.GetFullPath(strDumpDir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                                if (!strSavePath.StartsWith(strDumpRoot, StringComparison.OrdinalIgnoreCase))
                                    continue;
                                att.Save(strSavePath);
                                // Set only after a successful save, so the field stays empty when
                                // no attachment was written.
                                strSavedAttachDir = strDumpDir;
                            }
                        }
                        catch
                        {
                        }
                    }
                    strMailData += q1.ToString() + strSavedAttachDir + q1.ToString() + q2.ToString();
                }
                catch
                {
                    strMailData += (q1.ToString() + q1.ToString() + q2.ToString());
                }
            }
            catch
            {

            }

            // If the outer try fails partway, the fields built so far are returned, so the line
            // can hold fewer than eight fields.
            return strMailData;

        }
    }
}
