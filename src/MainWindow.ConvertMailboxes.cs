/*
 * Converts every entry of srcMboxFiles, one after another, by handing each to ReadFolderStructure
 * with a fixed numeric code, then ends the run with status messages, attachment copies and opened
 * reports. Each method first derives a folder name from the text after the entry's last backslash,
 * with the ConversionPst resource text removed. It then picks the destination: the output path box
 * itself when singleFolderCheckBox is checked, otherwise a subfolder of it created first. After
 * the loop it builds a message from cancelRequested, passes three temp-attachment paths to
 * DirectoryCopy, calls ResetControls and shows messages. Last, it starts the OpenNotePad program
 * on Report.txt and on the output folder when they exist. The seven methods differ only in the
 * code passed to ReadFolderStructure.
 */
using System;
using System.IO;
using System.Windows.Forms;
using File = System.IO.File;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Runs the batch with code 16. Callers must fill srcMboxFiles and the output path box
        /// first, since both are read here without checks.
        /// </summary>
        private void ConvertMailboxesMode16()
        {
            // An exception not caught inside, for example from CreateDirectory on an invalid
            // output path, jumps to the handler at the end. That skips the remaining entries and
            // every finishing step, ResetControls included.
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                // cancelRequested is tested on each pass instead of breaking out. Once it is true
                // the loop still counts to the end but does no work, and entries already processed
                // stay converted.
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        // Each entry's ToString() text is treated as a Windows path. Example:
                        // "C:\mail\Inbox.mbox" has its last backslash at index 7, so Substring(8)
                        // gives "Inbox.mbox", and any occurrence of the ConversionPst resource
                        // text is then removed from it.
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        // With no backslash the name stays empty. In the separate-folder case the
                        // destination is then the output path plus a trailing backslash, which is
                        // the output folder itself.
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        // When checked, every entry writes into the output folder as typed, and
                        // that folder is not created here. When unchecked, each entry gets its own
                        // subfolder: "D:\out" and "Inbox.mbox" give "D:\out\Inbox.mbox", minus the
                        // resource text.
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            // Directory.CreateDirectory creates missing parent folders and does
                            // nothing when the folder already exists, so two sources with the same
                            // file name share one subfolder.
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        // The first argument is the conversion code and is the only thing that
                        // changes between the methods in this file. The other arguments are the
                        // destination folder, the source path and fixed empty or null values.
                        ReadFolderStructure(16, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                // The status is chosen from cancelRequested as it stands after the loop, so a
                // cancel raised while the last entry converts still produces the abort text.
                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                // The message ends with the output path trimmed of surrounding white space.
                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                // Each DirectoryCopy path is formed by appending to the
                // TempAttachmentDirectoryPath resource: first the trimmed output path, then one of
                // two attachment folder names chosen by cancelRequested. Exceptions from these
                // calls are caught and ignored, so the messages and reports still follow. If the
                // first call throws, the second is skipped.
                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    DirectoryCopy(strPath);
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                // Read before ResetControls runs, so the final folder check does not depend on
                // what ResetControls does to the text box.
                string strLog = outputPathTextBox.Text;
                ResetControls();

                // When outlookNotInstalled is set, its message is shown after this one, not
                // instead of it.
                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                // The file name is appended without a separator, so strInstallationPath must
                // already end with a backslash for this path to point inside the installation
                // folder.
                string strCheckLogPath = strInstallationPath + "Report.txt";
                // Process.Start(fileName, arguments) launches the program named by the OpenNotePad
                // resource with the report path as its argument. Nothing is launched when the
                // report file is missing.
                if (File.Exists(strCheckLogPath))
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);

                // The same program is started with the output folder path as its argument, only if
                // that folder exists. In single-folder mode nothing in this method creates it.
                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, and the run stops here.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertMailboxesMode16, passing code 17. A change to any shared step has to
        /// be made in every method of this file to keep them alike.
        /// </summary>
        private void ConvertMailboxesMode17()
        {
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        // Only backslashes count as separators. A forward-slash path such as
                        // "C:/mail/Inbox.mbox" yields -1 here and so an empty folder name.
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        // Called synchronously once per entry in list order; the next entry starts
                        // only after this call returns.
                        ReadFolderStructure(17, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    // This first copy runs whether or not the run was cancelled; only the next
                    // copy depends on cancelRequested.
                    DirectoryCopy(strPath);
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                string strLog = outputPathTextBox.Text;
                // Called before any message box, so whatever ResetControls restores is already in
                // place while the results are shown.
                ResetControls();

                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                string strCheckLogPath = strInstallationPath + "Report.txt";
                if (File.Exists(strCheckLogPath))
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);

                // Uses the untrimmed output text captured before the reset.
                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertMailboxesMode16, passing code 18.
        /// </summary>
        private void ConvertMailboxesMode18()
        {
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    // If the flag is already true when the method starts, no folders are created
                    // or converted, and the method goes straight to the abort message and the
                    // finishing steps.
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            // Example with the box unchecked: output "D:\out" and name "Archive"
                            // give "D:\out\Archive", which is created below.
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        ReadFolderStructure(18, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                // Built before the copies below, so their outcome never changes the message text.
                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    DirectoryCopy(strPath);
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                string strLog = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                string strCheckLogPath = strInstallationPath + "Report.txt";
                // Checked only after the messages, so a report written during the run is found
                // here.
                if (File.Exists(strCheckLogPath))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);
                }

                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertMailboxesMode16, passing code 19.
        /// </summary>
        private void ConvertMailboxesMode19()
        {
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        // The name comes from the entry's full text, so a trailing backslash gives
                        // an index at the last character and an empty name.
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        // Receives the per-entry destination folder, or the shared output folder
                        // when singleFolderCheckBox is checked.
                        ReadFolderStructure(19, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    DirectoryCopy(strPath);
                    // The folder name appended here depends on whether the run was cancelled.
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                string strLog = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                string strCheckLogPath = strInstallationPath + "Report.txt";
                if (File.Exists(strCheckLogPath))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);
                }

                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertMailboxesMode16, passing code 2.
        /// </summary>
        private void ConvertMailboxesMode2()
        {
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        // The checkbox is read on every pass, so its state at each entry decides
                        // where that entry goes.
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        // The source path is passed as the entry's ToString() text, the same text
                        // the folder name was cut from.
                        ReadFolderStructure(2, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    DirectoryCopy(strPath);
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                string strLog = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                // This flag is only read here; its value comes from elsewhere in the class.
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                string strCheckLogPath = strInstallationPath + "Report.txt";
                if (File.Exists(strCheckLogPath))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);
                }

                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertMailboxesMode16, passing code 1.
        /// </summary>
        private void ConvertMailboxesMode1()
        {
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        // Example: "D:\in\Work.mbox" has its last backslash at index 5, so the
                        // name is "Work.mbox" before the resource text is removed.
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        // Conversion results go under the destination chosen just above.
                        ReadFolderStructure(1, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    DirectoryCopy(strPath);
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                string strLog = outputPathTextBox.Text;
                // The form's controls are reset even after a cancelled run, because this point is
                // reached in both cases.
                ResetControls();

                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                string strCheckLogPath = strInstallationPath + "Report.txt";
                if (File.Exists(strCheckLogPath))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);
                }

                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertMailboxesMode16, passing code 5.
        /// </summary>
        private void ConvertMailboxesMode5()
        {
            try
            {
                //Get all file information based on MBOX file path.
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (!cancelRequested)
                    {
                        string strPSTName = string.Empty;
                        string strDestPath = string.Empty;

                        strPSTName = string.Empty;
                        int index = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strPSTName = srcMboxFiles[i].ToString().Substring(index + 1);
                            strPSTName = strPSTName.Replace(MessageBoxResources.ConversionPst, "");
                        }

                        strDestPath = string.Empty;
                        System.IO.DirectoryInfo di;
                        if (singleFolderCheckBox.Checked)
                            strDestPath = outputPathTextBox.Text;
                        else
                        {
                            strDestPath = outputPathTextBox.Text + "\\" + strPSTName;
                            // The returned DirectoryInfo is not read; only the folder's creation
                            // matters for the call below.
                            di = System.IO.Directory.CreateDirectory(strDestPath);
                        }

                        // Code 5 is the only value that distinguishes this method from the others
                        // in this file.
                        ReadFolderStructure(5, null, strDestPath, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                }

                string strmessage;

                if (cancelRequested)
                    strmessage = MessageBoxResources.Abort;
                else
                    strmessage = MessageBoxResources.CreatingConversion;

                strmessage = strmessage + MessageBoxResources.LocateXML + outputPathTextBox.Text.Trim();

                try
                {
                    string strPath = MessageBoxResources.TempAttachmentDirectoryPath + outputPathTextBox.Text.Trim();
                    DirectoryCopy(strPath);
                    // After a cancel, the folder appended here is the one for failed attachments.
                    if (cancelRequested)
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.FailedAttachmentdir);
                    else
                        DirectoryCopy(MessageBoxResources.TempAttachmentDirectoryPath + MessageBoxResources.Attachmentdir);

                }
                catch { }

                string strLog = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strmessage, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strmessage = MessageBoxResources.OutlookNotInstalled;
                    TopMostMessageBox.Show(strmessage, messageBoxCaption);
                }

                string strCheckLogPath = strInstallationPath + "Report.txt";
                if (File.Exists(strCheckLogPath))
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strCheckLogPath);

                if (Directory.Exists(strLog))
                {
                    System.Diagnostics.Process.Start(MessageBoxResources.OpenNotePad, strLog);
                }
            }
            catch (Exception ex)
            {
                // An exception raised in the loop ends the method here, before ResetControls and
                // the messages.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
