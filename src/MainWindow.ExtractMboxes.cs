/*
 * Converts each path in srcMboxFiles by calling ReadFolderStructure once per file with a numeric
 * mode, then logs the outcome, resets the form, shows a top-most summary message and opens the
 * installation executable and the output folder through Explorer. Five of the methods follow the
 * same flow and differ only in the mode number they pass (6, 7, 8, 20 and 4).
 * ExportPackageAndArchive first writes fixed package files and folders from embedded resources,
 * converts into a subfolder, then zips the output folder and reports either the zip or the folder.
 * The shared cancelRequested flag is read before each file and again when choosing the completion
 * or cancellation text, and singleFolderCheckBox decides whether each file gets its own
 * destination subfolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the per-file conversion with mode 6 and then reports. Everything sits in one outer
        /// try, so an exception from any file ends the loop at once: the remaining files are
        /// skipped, and so are the log entries, ResetControls, the summary message and the Explorer
        /// windows. Only the exception text is shown.
        /// </summary>
        private void ExtractMboxesAndReport()
        {
            try
            {
                int i = 0;
                // The loop walks srcMboxFiles in list order. Each element is used through
                // ToString(), so any object whose ToString() yields a full path works here.
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    // The flag is read at the start of every iteration, so a file already being
                    // converted finishes first. Output already written for earlier files stays on
                    // disk, and the report below still runs with the cancelled wording.
                    if (cancelRequested)
                    {
                        break;
                    }


                    string currentMboxFileName = string.Empty;
                    // The destination name is taken from after the last backslash. For
                    // "C:\Mail\Inbox.mbox" the index is 7, the substring is "Inbox.mbox", and the
                    // name becomes "Inbox". With no backslash the name stays empty, so the
                    // per-file folder below becomes the output path with a trailing backslash,
                    // which is the output folder itself.
                    int iCurentFile = srcMboxFiles[i].ToString().LastIndexOf('\\');
                    if (iCurentFile != -1)
                    {
                        // Replace removes every ".mbox" in the name, not only a trailing one, and
                        // it is case-sensitive, so "Inbox.MBOX" keeps its extension in the folder
                        // name.
                        currentMboxFileName = srcMboxFiles[i].ToString().Substring(iCurentFile + 1);
                        // Get rid of the MBOX extension
                        currentMboxFileName = currentMboxFileName.Replace(".mbox", "");
                    }

                    string dstIMAPCheckmarkFolder = string.Empty;

                    // When the box is checked, every file writes into the same output folder.
                    // Otherwise each file gets a subfolder named after it, and two sources with
                    // the same file name share one subfolder.
                    if (singleFolderCheckBox.Checked)
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text;
                    else
                    {
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text + "\\" + currentMboxFileName;
                        // CreateDirectory also creates missing parent folders and does nothing if
                        // the folder already exists, so rerunning into the same output path reuses
                        // the existing subfolders.
                        Directory.CreateDirectory(dstIMAPCheckmarkFolder);
                    }

                    // Only the mode, the destination folder and the source path are passed. The
                    // remaining arguments are null or empty for every call in this document.
                    ReadFolderStructure(6, null, dstIMAPCheckmarkFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
                }


                string strNotify;

                // cancelRequested is read again after the loop. A cancel that arrives after the
                // last file has started still produces the cancelled message.
                if (!cancelRequested)
                    strNotify = "******* MIGRATION COMPLETE*******";
                else
                    strNotify = "******* MIGRATION CANCELLED*******";


                // The destination in the message is the trimmed text-box value. The per-file
                // subfolders are not listed.
                strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + outputPathTextBox.Text.Trim();

                // Logging is best-effort. Any failure in the string lookup or the log write is
                // swallowed, so the summary message and the Explorer windows still appear.
                try
                {
                    string logMessage = StringLookup.GetString(28536) + outputPathTextBox.Text.Trim();
                    WriteToLogFolderPath(logMessage);

                    if (cancelRequested)
                        WriteToLogFolderPath(StringLookup.GetString(28575));
                    else
                        WriteToLogFolderPath(StringLookup.GetString(28630));
                }
                catch
                {

                }





                // The path is read before ResetControls runs, so the folder opened at the end is
                // the one used for this run, whatever ResetControls does to the form.
                string destFilename2 = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strNotify, messageBoxCaption);

                // When outlookNotInstalled is set, a second top-most message with fixed text
                // follows the summary.
                if (outlookNotInstalled)
                {
                    strNotify = "\\tabs\\ConvertItemGridPage.txt";
                    TopMostMessageBox.Show(strNotify, messageBoxCaption);

                }

                // Explorer is started on the executable only if it exists under
                // strInstallationPath. Process.Start returns without waiting, so the output folder
                // opens right after it.
                string strExecutableFile = strInstallationPath + "\\PSTConverter.exe";


                if (File.Exists(strExecutableFile))
                {
                    Process.Start("explorer.exe", "\"" + strExecutableFile + "\"");
                }
                // Directory.Exists is false for an empty or missing path, so no window opens if
                // the output folder was never created.
                if (Directory.Exists(destFilename2))
                {
                    Process.Start("explorer.exe", "\"" + destFilename2 + "\"");
                }
            }
            catch (Exception exp1)
            {
                // This is the single error path for the whole method. It shows a plain MessageBox
                // with only the exception message, and ResetControls is not called on this path.
                System.Windows.Forms.MessageBox.Show(exp1.Message);

            }

        }

        /// <summary>
        /// Same flow as ExtractMboxesAndReport, but every source file is converted with mode 7.
        /// Cancellation, the destination rules and the report steps behave identically.
        /// </summary>
        private void ExtractMboxesGotoReport()
        {
            try
            {
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested)
                    {
                        break;
                    }


                    string currentMboxFileName = string.Empty;
                    int iCurentFile = srcMboxFiles[i].ToString().LastIndexOf('\\');
                    if (iCurentFile != -1)
                    {
                        currentMboxFileName = srcMboxFiles[i].ToString().Substring(iCurentFile + 1);
                        // Get rid of the MBOX extension
                        currentMboxFileName = currentMboxFileName.Replace(".mbox", "");
                    }

                    string dstIMAPCheckmarkFolder = string.Empty;

                    if (singleFolderCheckBox.Checked)
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text;
                    else
                    {
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text + "\\" + currentMboxFileName;
                        Directory.CreateDirectory(dstIMAPCheckmarkFolder);
                    }

                    // Mode 7 is the only difference from the other per-file methods. The
                    // destination folder and source path are built the same way.
                    ReadFolderStructure(7, null, dstIMAPCheckmarkFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
                }

                string strNotify;

                if (!cancelRequested)
                    strNotify = "******* MIGRATION COMPLETE*******";
                else
                    strNotify = "******* MIGRATION CANCELLED*******";


                strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + outputPathTextBox.Text.Trim();

                try
                {
                    string logMessage = StringLookup.GetString(28536) + outputPathTextBox.Text.Trim();
                    WriteToLogFolderPath(logMessage);

                    if (cancelRequested)
                        WriteToLogFolderPath(StringLookup.GetString(28575));
                    else
                        WriteToLogFolderPath(StringLookup.GetString(28630));
                }
                catch
                {

                }





                string destFilename2 = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strNotify, messageBoxCaption);

                // Shown only after the summary message, and only when outlookNotInstalled is set.
                if (outlookNotInstalled)
                {
                    strNotify = "\\tabs\\ConvertItemGridPage.txt";
                    TopMostMessageBox.Show(strNotify, messageBoxCaption);

                }
                string strExecutableFile = strInstallationPath + "\\PSTConverter.exe";


                if (File.Exists(strExecutableFile))
                {
                    Process.Start("explorer.exe", "\"" + strExecutableFile + "\"");
                }
                if (Directory.Exists(destFilename2))
                {
                    Process.Start("explorer.exe", "\"" + destFilename2 + "\"");
                }
            }
            catch (Exception exp1)
            {
                System.Windows.Forms.MessageBox.Show(exp1.Message);


            }

        }
        /// <summary>
        /// Same flow as ExtractMboxesAndReport, but every source file is converted with mode 8. An
        /// exception from any file likewise stops the loop and skips the report.
        /// </summary>
        private void ExtractMboxesSingleDialog()
        {
            try
            {
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested)
                    {
                        break;
                    }


                    string currentMboxFileName = string.Empty;
                    int iCurentFile = srcMboxFiles[i].ToString().LastIndexOf('\\');
                    if (iCurentFile != -1)
                    {
                        currentMboxFileName = srcMboxFiles[i].ToString().Substring(iCurentFile + 1);
                        // Get rid of the MBOX extension
                        currentMboxFileName = currentMboxFileName.Replace(".mbox", "");
                    }

                    string dstIMAPCheckmarkFolder = string.Empty;

                    if (singleFolderCheckBox.Checked)
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text;
                    else
                    {
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text + "\\" + currentMboxFileName;
                        Directory.CreateDirectory(dstIMAPCheckmarkFolder);
                    }

                    // Mode 8 is passed here. The other arguments match the sibling methods.
                    ReadFolderStructure(8, null, dstIMAPCheckmarkFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
                }


                string strNotify;

                if (!cancelRequested)
                    strNotify = "******* MIGRATION COMPLETE*******";
                else
                    strNotify = "******* MIGRATION CANCELLED*******";

               strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + outputPathTextBox.Text.Trim();

                try
                {
                    string logMessage = StringLookup.GetString(28536) + outputPathTextBox.Text.Trim();
                    WriteToLogFolderPath(logMessage);

                    if (cancelRequested)
                        WriteToLogFolderPath(StringLookup.GetString(28575));
                    else
                        WriteToLogFolderPath(StringLookup.GetString(28630));
                }
                catch
                {

                }


                string destFilename2 = outputPathTextBox.Text;
                ResetControls();
                TopMostMessageBox.Show(strNotify, messageBoxCaption);

                if (outlookNotInstalled)
                {
                    strNotify = "\\tabs\\ConvertItemGridPage.txt";
                    TopMostMessageBox.Show(strNotify, messageBoxCaption);

                }

                string strExecutableFile = strInstallationPath + "\\PSTConverter.exe";


                if (File.Exists(strExecutableFile))
                {
                    Process.Start("explorer.exe", "\"" + strExecutableFile + "\"");
                }
                if (Directory.Exists(destFilename2))
                {
                    Process.Start("explorer.exe", "\"" + destFilename2 + "\"");
                }
            }
            catch (Exception exp1)
            {
                System.Windows.Forms.MessageBox.Show(exp1.Message);



            }



        }
        /// <summary>
        /// Same flow as ExtractMboxesAndReport, but every source file is converted with mode 20.
        /// </summary>
        private void ExtractMboxesAlternate()
        {
            try
            {
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested)
                    {
                        break;
                    }


                    string currentMboxFileName = string.Empty;
                    int iCurentFile = srcMboxFiles[i].ToString().LastIndexOf('\\');
                    if (iCurentFile != -1)
                    {
                        currentMboxFileName = srcMboxFiles[i].ToString().Substring(iCurentFile + 1);
                        // Get rid of the MBOX extension
                        currentMboxFileName = currentMboxFileName.Replace(".mbox", "");
                    }

                    string dstIMAPCheckmarkFolder = string.Empty;

                    if (singleFolderCheckBox.Checked)
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text;
                    else
                    {
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text + "\\" + currentMboxFileName;
                        Directory.CreateDirectory(dstIMAPCheckmarkFolder);
                    }

                    // Mode 20 is passed here. The destination is still the output folder or its
                    // per-file subfolder.
                    ReadFolderStructure(20, null, dstIMAPCheckmarkFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
                }

                string strNotify;

                if (!cancelRequested)
                    strNotify = "******* MIGRATION COMPLETE*******";
                else
                    strNotify = "******* MIGRATION CANCELLED*******";


                  strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + outputPathTextBox.Text.Trim();

                try
                {
                    string logMessage = StringLookup.GetString(28536) + outputPathTextBox.Text.Trim();
                    WriteToLogFolderPath(logMessage);

                    if (cancelRequested)
                        WriteToLogFolderPath(StringLookup.GetString(28575));
                    else
                        WriteToLogFolderPath(StringLookup.GetString(28630));
                }
                catch
                {

                }




                string destFilename2 = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strNotify, messageBoxCaption);

                if (outlookNotInstalled)
                {
                    strNotify = "\\tabs\\ConvertItemGridPage.txt";
                    TopMostMessageBox.Show(strNotify, messageBoxCaption);

                }

                string strExecutableFile = strInstallationPath + "\\PSTConverter.exe";


                if (File.Exists(strExecutableFile))
                {
                    Process.Start("explorer.exe", "\"" + strExecutableFile + "\"");
                }
                if (Directory.Exists(destFilename2))
                {
                    Process.Start("explorer.exe", "\"" + destFilename2 + "\"");
                }


            }
            catch (Exception exp1)
            {
                System.Windows.Forms.MessageBox.Show(exp1.Message);



            }



        }

        /// <summary>
        /// Same flow as ExtractMboxesAndReport, but every source file is converted with mode 4. The
        /// destination layout still depends only on singleFolderCheckBox.
        /// </summary>
        private void ExtractMboxesWithSubfolderPath()
        {
            try
            {
                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested)
                    {
                        break;
                    }


                    string currentMboxFileName = string.Empty;
                    int iCurentFile = srcMboxFiles[i].ToString().LastIndexOf('\\');
                    if (iCurentFile != -1)
                    {
                        currentMboxFileName = srcMboxFiles[i].ToString().Substring(iCurentFile + 1);
                        // Get rid of the MBOX extension
                        currentMboxFileName = currentMboxFileName.Replace(".mbox", "");
                    }


                    string dstIMAPCheckmarkFolder = string.Empty;

                    if (singleFolderCheckBox.Checked)
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text;
                    else
                    {
                        dstIMAPCheckmarkFolder = outputPathTextBox.Text + "\\" + currentMboxFileName;
                        Directory.CreateDirectory(dstIMAPCheckmarkFolder);
                    }

                    // Mode 4 is passed here. The surrounding steps are identical to the other
                    // per-file methods.
                    ReadFolderStructure(4, null, dstIMAPCheckmarkFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
                }


                string strNotify;

                if (!cancelRequested)
                    strNotify = "******* MIGRATION COMPLETE*******";
                else
                    strNotify = "******* MIGRATION CANCELLED*******";

                strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + outputPathTextBox.Text.Trim();



                try
                {
                    string logMessage = StringLookup.GetString(28536) + outputPathTextBox.Text.Trim();
                    WriteToLogFolderPath(logMessage);

                    if (cancelRequested)
                        WriteToLogFolderPath(StringLookup.GetString(28575));
                    else
                        WriteToLogFolderPath(StringLookup.GetString(28630));
                }
                catch
                {

                }



                string destFilename2 = outputPathTextBox.Text;
                ResetControls();

                TopMostMessageBox.Show(strNotify, messageBoxCaption);

                if (outlookNotInstalled)
                {
                    strNotify = "\\tabs\\ConvertItemGridPage.txt";
                    TopMostMessageBox.Show(strNotify, messageBoxCaption);

                }

                string strExecutableFile = strInstallationPath + "\\PSTConverter.exe";


                if (File.Exists(strExecutableFile))
                {
                    Process.Start("explorer.exe", "\"" + strExecutableFile + "\"");
                }
                if (Directory.Exists(destFilename2))
                {
                    Process.Start("explorer.exe", "\"" + destFilename2 + "\"");
                }

            }
            catch (Exception exp1)
            {
                System.Windows.Forms.MessageBox.Show(exp1.Message);



            }


        }

        /// <summary>
        /// Converts every source file into a package layout under the output folder, then zips the
        /// whole output folder into a zip beside it, named after it. If the zip succeeds, the
        /// unzipped folder is removed.
        /// </summary>
        private void ExportPackageAndArchive()
        {
            // This stays false unless AppendFiles and WriteZipAndClose both succeed. It then
            // decides which path is reported, logged and opened at the end.
            bool zipSuccess = false;
            // Each failed source adds a line of the form "\r\n <path> : <message>". An empty
            // string after the loop means no per-file exception was caught.
            string strFailedFiles = string.Empty;


            try
            {
                string packageFolder = outputPathTextBox.Text;
                string packageFilePath;

                // The looked-up name is appended directly to the output path with no separator, so
                // any separator must be part of the looked-up string. The file is written only
                // when missing, which keeps an existing copy on a rerun.
                if (!File.Exists(packageFolder + StringLookup.GetString(42140)))
                {
                    // The text comes from EmbeddedResources.Archive. The writer is flushed and
                    // closed before WriteOPIM is called on the same path, so the file is complete
                    // on disk at that point.
                    StreamWriter archiveWriter = new StreamWriter(packageFolder + StringLookup.GetString(42140));
                    archiveWriter.Write(EmbeddedResources.Archive);
                    archiveWriter.Flush();
                    archiveWriter.Close();
                    PackageWriter.WriteOPIM(packageFolder + StringLookup.GetString(42140), OPIMType.Text);
                }

                // packageFolder now points at a subfolder of the output path. It is created, and
                // WriteOPIM is called on it as a directory, only the first time.
                packageFolder += StringLookup.GetString(42165);
                if (!Directory.Exists(packageFolder))
                {
                    Directory.CreateDirectory(packageFolder);
                    PackageWriter.WriteOPIM(packageFolder, OPIMType.Directory);
                }

                packageFilePath = packageFolder + "\\" + StringLookup.GetString(42184);
                if (!File.Exists(packageFilePath))
                {
                    // FileMode.Create overwrites any existing file at this path. The bytes come
                    // straight from the embedded Info array, written in one call from offset 0.
                    FileStream infoStream = new FileStream(packageFolder + StringLookup.GetString(42205), FileMode.Create, FileAccess.Write);
                    infoStream.Write(EmbeddedResources.Info, 0, EmbeddedResources.Info.Length);
                    infoStream.Close();
                    PackageWriter.WriteOPIM(packageFolder + StringLookup.GetString(42205), OPIMType.Info);
                }

                packageFilePath = packageFolder + "\\" + StringLookup.GetString(1215);
                if (!File.Exists(packageFilePath))
                {
                    // This is the same pattern as the Info file, using the PkgInfo bytes. Each
                    // write is followed by WriteOPIM on the written path once the stream is
                    // closed.
                    FileStream pkgInfoStream = new FileStream(packageFolder + StringLookup.GetString(42228), FileMode.Create, FileAccess.Write);
                    pkgInfoStream.Write(EmbeddedResources.PkgInfo, 0, EmbeddedResources.PkgInfo.Length);
                    pkgInfoStream.Close();
                    PackageWriter.WriteOPIM(packageFolder + StringLookup.GetString(42228), OPIMType.PkgInfo);
                }

                // packageFolder is reset to the output path and given a second suffix. This folder
                // is the base that every converted file is written under in the loop.
                packageFolder = outputPathTextBox.Text;
                packageFolder += StringLookup.GetString(42245);
                if (!Directory.Exists(packageFolder))
                {
                    Directory.CreateDirectory(packageFolder);
                    PackageWriter.WriteOPIM(packageFolder, OPIMType.Directory);
                }


                int i = 0;
                for (i = 0; i < srcMboxFiles.Count; i++)
                {
                    // Each source file is wrapped on its own so that one failed file does not stop
                    // the rest or skip the zip step; the failure is listed in the final message.
                    try
                    {
                        // The cancel check sits inside the per-file try, but break still leaves
                        // the for loop, so the zip step and the report run with whatever was
                        // converted so far.
                        if (cancelRequested)
                        {
                            break;
                        }


                        string currentMboxFileName = string.Empty;
                        int iCurentFile = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iCurentFile != -1)
                        {
                            currentMboxFileName = srcMboxFiles[i].ToString().Substring(iCurentFile + 1);
                            // Get rid of the MBOX extension
                            currentMboxFileName = currentMboxFileName.Replace(".mbox", "");
                        }


                        string dstIMAPCheckmarkFolder = string.Empty;

                        // With the box checked, all files go straight into the package folder.
                        // Otherwise each file gets its own subfolder inside it.
                        if (singleFolderCheckBox.Checked)
                            dstIMAPCheckmarkFolder = packageFolder;
                        else
                        {
                            dstIMAPCheckmarkFolder = packageFolder + "\\" + currentMboxFileName;
                            // A new subfolder is created and marked with WriteOPIM only when it
                            // does not yet exist, so a rerun reuses the folder without calling
                            // WriteOPIM again.
                            if (!Directory.Exists(dstIMAPCheckmarkFolder))
                            {
                                Directory.CreateDirectory(dstIMAPCheckmarkFolder);
                                PackageWriter.WriteOPIM(dstIMAPCheckmarkFolder, OPIMType.Directory);
                            }
                        }

                        // Mode 22 is passed here, with the package-relative destination instead of
                        // the plain output folder.
                        ReadFolderStructure(22, null, dstIMAPCheckmarkFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
                    }
                    catch (Exception ex)
                    {
                        // Recording the failure and continuing is what lets later files still run.
                        // The index i still refers to the failing file here.
                        strFailedFiles += "\r\n " + srcMboxFiles[i].ToString() + " : " + ex.Message;
                    }
                }



                // ZIP THE FILES
                    string zipfilename = outputPathTextBox.Text.TrimEnd('\\', '/') + ".zip";

                // The zip is named from the output path with trailing slashes removed:
                // "C:\Out\Run1\" becomes "C:\Out\Run1.zip". It is placed beside the folder, not
                // inside it, so deleting the folder leaves the zip in place.
                try
                {
                    SetStatusMessage(-1);

                    Chilkat.Zip zip = new Chilkat.Zip();
                    // The component must be unlocked before any zip call. If unlocking fails,
                    // nothing is written, zipSuccess stays false and the failure message below is
                    // shown.
                    bool test1 = zip.UnlockComponent("CHILKAT_UNLOCK_CODE");
                    if (test1 == true)
                    {



                        // NewZip only sets up the target archive. Nothing reaches disk until
                        // WriteZipAndClose.
                        test1 = zip.NewZip(zipfilename);
                        if (test1==true )
                        {
                            bool recurse = true;
                            // The wildcard with recurse set to true adds every file under the
                            // output folder, including the package files and all per-file
                            // subfolders.
                            string destpath = outputPathTextBox.Text + @"\*";
                            test1 = zip.AppendFiles(destpath, recurse);
                            if (test1==true )
                            {
                                zipSuccess = true;
                            }
                        }

                        // WriteZipAndClose runs even when NewZip or AppendFiles failed; zipSuccess,
                        // set from AppendFiles and then from WriteZipAndClose, decides whether the
                        // folder is deleted and which path is reported.
                        zipSuccess = zip.WriteZipAndClose() && zipSuccess;



                        if (zipSuccess)
                        {
                            SetStatusMessage(-2);

                            try
                            {
                                // Deletes the whole output folder and everything under it,
                                // including any files that were there before the run. This runs
                                // only when the zip was written; a failed delete is ignored, so
                                // the folder and the zip can both remain.
                                System.IO.Directory.Delete(outputPathTextBox.Text, true);
                            }
                            catch
                            {

                            }

                        }





                    }
                    // This covers a failed unlock, NewZip, AppendFiles or write. The conversion
                    // report still follows either way.
                    if (!zipSuccess)
                        MessageBox.Show("ZIP file could not be created");
                }
                catch
                {
                    // An exception from the zip component lands here, not in the outer catch, so
                    // the summary, log and Explorer steps still run.
                    MessageBox.Show("ZIP file could not be created");

                }


                string strNotify;

                if (!cancelRequested)
                    strNotify = "******* MIGRATION COMPLETE*******";
                else
                    strNotify = "******* MIGRATION CANCELLED*******";
                // Failed files are listed after the complete or cancelled line and before the
                // destination. Cancellation does not hide earlier failures.
                if (strFailedFiles.Length > 0)
                    strNotify = strNotify + "\r\n\r\n Failed Files :" + strFailedFiles;


               // After a successful zip the zip path is reported, since the folder has been
               // deleted. Otherwise the trimmed output folder is reported.
               if(zipSuccess)
                strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + zipfilename;
                else
                    strNotify = strNotify + "\r\n" + "\r\n Destination Path : " + outputPathTextBox.Text.Trim();

                string strResultFolder = string.Empty;

                if (zipSuccess)
                {
                    // With a zip, the folder the user sees is the parent of the output folder,
                    // since the output folder has just been deleted. Example: "C:\Out\Run1" gives
                    // "C:\Out\" from Remove(iBackup + 1), which keeps the trailing backslash. With
                    // no backslash in the path, strResultFolder stays empty and nothing is opened at the end.
                    int iBackup = outputPathTextBox.Text.LastIndexOf('\\');
                    if (iBackup != -1)
                    {

                         // Substring(0) yields the whole path, and the Remove below then cuts it
                         // after the last backslash.
                         strResultFolder = outputPathTextBox.Text.Substring(0);

                        strResultFolder = strResultFolder.Remove(iBackup + 1);
                    }
                }
                else
                {
                    // Without a zip the output folder still exists and is used as given. It is not
                    // trimmed, unlike the path shown in the message.
                    strResultFolder = outputPathTextBox.Text; 
                }


                try
                {
                    // The log line uses strResultFolder, so after a zip it records the parent
                    // folder rather than the deleted output folder.
                    string logMessage = StringLookup.GetString(28536) + strResultFolder;
                    WriteToLogFolderPath(logMessage);

                    if (cancelRequested)
                        WriteToLogFolderPath(StringLookup.GetString(28575));
                    else
                        WriteToLogFolderPath(StringLookup.GetString(28630));
                }
                catch
                {

                }



                // After a successful zip this holds the parent folder, or stays empty when the
                // path had no backslash. In that case the Directory.Exists check below skips
                // opening it.
                string destFilename2 = strResultFolder;
                 ResetControls();

                TopMostMessageBox.Show(strNotify, messageBoxCaption);
                if (outlookNotInstalled)
                {
                    strNotify = "\\tabs\\ConvertItemGridPage.txt";
                    TopMostMessageBox.Show(strNotify, messageBoxCaption);

                }
                string strExecutableFile = strInstallationPath + "\\PSTConverter.exe";


                if (File.Exists(strExecutableFile))
                {
                    Process.Start("explorer.exe", "\"" + strExecutableFile + "\"");
                }
                if (Directory.Exists(destFilename2))
                {
                    Process.Start("explorer.exe", "\"" + destFilename2 + "\"");
                }


            }
            catch (Exception exp1)
            {
                // Reached mainly by failures in the package setup before the loop, such as writing
                // the skeleton files. Those end the method without converting, zipping or
                // resetting the form.
                System.Windows.Forms.MessageBox.Show(exp1.Message);



            }


        }


    }
}
