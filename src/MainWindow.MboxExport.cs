/*
 * Exports the mailbox source files listed in srcMboxFiles by handing each one to
 * ReadFolderStructure with a different mode value, in four variants: per-file folders staged
 * through TempFolder with a result log, one tar.gz archive per file, plain per-file folders, and
 * MBOXRD files written through the shared mboxWriter field. Each export loop checks
 * cancelRequested before each file. Each then builds a final message, writes console log lines,
 * calls ResetControls, and shows a top-most box, with a second notice when outlookNotInstalled is
 * set. Each then opens BackFolder.exe when it exists and the output folder. The rest handles
 * closing the form, choosing the output path, launching a helper tool, and building the folder
 * tree.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Storage.Mbox; //MBOX
namespace WelneLix
{
	/// <summary>
	/// Summary description for MainWindow.
	/// </summary>
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Converts each selected source file into an MBOX folder under the output path, then moves
		/// TempFolder into "Extracted Files", writes a timestamped result log, deletes TempFolder
		/// once moved, reports the outcome and opens the output folder.
		/// </summary>
		void ConvertAllMboxFiles()
		{
			// Any exception that escapes the per-file and cleanup blocks lands in the outer catch,
			// which shows only the bare message and skips ResetControls and the folder opening.
			try
			{
				string strFailedFiles = string.Empty;
				bool bMoved = false;
				for (int i=0;i<srcMboxFiles.Count;i++)
				{
					// Each file has its own try, so a failure on one file is noted for the final
					// message and the loop goes on to the next file.
					try
					{
						if(cancelRequested==true)
						{
							break;
						}

						#region MBOX
						string strTrimmedFileName = string.Empty;
						// The file name is whatever follows the last backslash of the listed path,
						// so "C:\in\Inbox.mbox" gives "Inbox.mbox" before the extension is
						// removed.
						int pathIndex = srcMboxFiles[i].ToString().LastIndexOf(@"\"); 
					
						// With no backslash in the path, the name stays empty and the destination
						// becomes the output path plus "\_".
						if(pathIndex != -1)
						{
							strTrimmedFileName = srcMboxFiles[i].ToString().Substring(pathIndex+1);
							// Replace is case-sensitive and removes every ".mbox" occurrence, so
							// "Inbox.MBOX" keeps its extension and "a.mbox.mbox" becomes "a".
							strTrimmedFileName = strTrimmedFileName.Replace(@".mbox", "");
						}
					
						string strDestinationMBOXFilePath = string.Empty;
						// When checked, all files share one "_MBOX" folder; otherwise each file
						// gets its own, so "Inbox" goes to output path plus "\_Inbox".
						if(singleFolderCheckBox.Checked)
						{
							strDestinationMBOXFilePath = outputPathTextBox.Text+@"\_MBOX";
							if(!Directory.Exists(strDestinationMBOXFilePath))
							{
								DirectoryInfo mboxDirectoryInfo = Directory.CreateDirectory(strDestinationMBOXFilePath);
							}
						}
						else
						{
							strDestinationMBOXFilePath = outputPathTextBox.Text+@"\_"+strTrimmedFileName;
							if(!Directory.Exists(strDestinationMBOXFilePath))
							{
								DirectoryInfo mboxDirectoryInfo = Directory.CreateDirectory(strDestinationMBOXFilePath);
							}
						}
					
						// The mode value passed first differs in each export method: 23 here, and
						// 9, 3 and 12 in the others.
						ReadFolderStructure(23,null, strDestinationMBOXFilePath, srcMboxFiles[i].ToString(), "", null, null, null, null);
					
						#endregion
					}
					catch(Exception ex)
					{
						// Each failure adds a line of the form newline, source path, " : ",
						// exception message, which is later appended to the completion message.
						strFailedFiles += "\n"+srcMboxFiles[i].ToString()+" : "+ex.Message;
					}
				}

				// If the move throws, bMoved stays false, so the TempFolder delete below is
				// skipped and the staged files stay where they are.
				try
				{
					SetStatusMessage(-3);	
					string strTempFolderPath = outputPathTextBox.Text+@"\TempFolder";
					string strDestinationFolderPath = outputPathTextBox.Text+@"\Extracted Files";
					// The move must come before the TempFolder delete below, which runs only
					// when the move succeeded, so staged files are never deleted instead of kept.
					FMove(strTempFolderPath,strDestinationFolderPath);
					bMoved = true;
				}
				catch(Exception ex)
				{
				}
				
				#region

					// The log is written to the output path, and any failure writing it is
					// ignored.
					try
					{
						string strTimeStamp; 
						string strLogName; 
							
						DateTime _dtDateTime = DateTime.Now;
						// The timestamp reads day, month, year, hour, minute and second separated
						// by spaces; "hh" is the 12-hour clock with no AM/PM marker.
						strTimeStamp = _dtDateTime.ToString("dd MM yyyy hh mm ss");
						strLogName = "Result "+strTimeStamp+".txt";
			
						string _strLogFileName = outputPathTextBox.Text.ToString()+@"\"+strLogName;
					
						WriteDataLog(outputPathTextBox.Text.ToString(),_strLogFileName);
					}
					catch
					{
					}
				#endregion

				#region

					//Delete Temp Folders
					try
					{
						string strTempFolderPath = outputPathTextBox.Text+@"\TempFolder";
						// The status is set before the bMoved check, so it changes even when
						// nothing is deleted.
						SetStatusMessage(-2);
						if(bMoved)
							Directory.Delete(strTempFolderPath,true);
					}
					catch
					{
					}
			
				#endregion
				
				// Any failure in the move, the log or the delete has already been swallowed, so
				// this still reports success unless cancelRequested is set or a file failed.
				string strMessage;

				// Cancellation wins over recorded failures, so a cancelled run lists no failed
				// files.
				if(cancelRequested)
					strMessage = "Extraction Cancelled...";
				else if(strFailedFiles.Length > 0)
					strMessage = "Extraction Completed with errors..."+strFailedFiles;
				else
					strMessage = "Extraction Successfully Completed...";
				
				strMessage = strMessage+"\n\n"+"Extracted Files Path : "+outputPathTextBox.Text.Trim();

				try
				{ 
					WriteConsoleLog("Final Extracted Path : "+outputPathTextBox.Text.Trim());
					if(cancelRequested)
						WriteConsoleLog("Extraction Cancelled by User");
					else
						WriteConsoleLog("Extraction Completed");
				}
				catch{}

				// The output path is read before ResetControls runs, and this saved value is what
				// gets opened in Explorer at the end.
				string strFolderName = outputPathTextBox.Text;

				ResetControls();
				DialogResult dr = TopMostMessageBox.Show(strMessage,messageBoxCaption);
				// The extra notice is shown only after the first box is dismissed, because
				// TopMostMessageBox.Show returns a DialogResult.
				if(outlookNotInstalled)
				{
					strMessage = "Directory SHOULD WORK for Windows Contacts/Examine Process. However, use .mbox files instead of _MBOX directory when capturing in Review+ because MBOX is a single file (or case therein), among other contexts; Mozilla apps such as Thunderbird, Seamonkey, and to varying extents non-Mozilla apps such as Outlook Express & Eudora don't see MBOX as a category of file (or a directory) and will ignore it.";
					System.Windows.Forms.DialogResult dr1 =TopMostMessageBox.Show(strMessage,messageBoxCaption);
				}
				// BackFolder.exe is looked for in the installation folder and, if present, is
				// passed to explorer before the output folder is opened.
				string strExtractedPath = strInstallationPath + "\\BackFolder.exe";
				if(System.IO.File.Exists(strExtractedPath))
				{
					System.Diagnostics.Process.Start("explorer",strExtractedPath);
				}
				if(System.IO.Directory.Exists(strFolderName))
					System.Diagnostics.Process.Start("explorer",strFolderName);
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Creates a folder per source file, fills it through ReadFolderStructure in mode 9, and
		/// packs it with Chilkat Tar into a .tar.gz beside it. The folder is removed only after the
		/// archive is written.
		/// </summary>
		void ArchiveAsTarGz()
		{
			try
			{
				bool bArchiveFailed = false;
				// There is no per-file try around the extraction, so an exception while naming,
				// creating or extracting a folder ends the whole loop in the outer catch.
				for (int i=0;i<srcMboxFiles.Count;i++)
				{
					if(cancelRequested==true)
					{
						break;
					}

					#region MBOX
					string strTrimmedFileName = string.Empty;
					int pathIndex = srcMboxFiles[i].ToString().LastIndexOf(@"\"); 
					
					if(pathIndex != -1)
					{
						strTrimmedFileName = srcMboxFiles[i].ToString().Substring(pathIndex+1);
						strTrimmedFileName = strTrimmedFileName.Replace(@".mbox", "");
					}
					
					string strDestinationMBOXFilePath = string.Empty;
					// Unlike ConvertAllMboxFiles, the folder has no "_" prefix, so "Inbox.mbox"
					// extracts to output path plus "\Inbox".
					strDestinationMBOXFilePath = outputPathTextBox.Text+@"\"+strTrimmedFileName;
					// CreateDirectory returns the existing folder when it is already there, so a
					// repeated name reuses it.
					DirectoryInfo mboxDirectoryInfo = Directory.CreateDirectory(strDestinationMBOXFilePath);
					ReadFolderStructure(9,null, strDestinationMBOXFilePath, srcMboxFiles[i].ToString(), "", null, null, null, null);

					#endregion

					#region
						try
						{
							SetStatusMessage(-1);
							Chilkat.Tar tarGZ = new Chilkat.Tar();
							bool success;
							// When unlocking fails, nothing is written; the folder stays, the
							// failure is reported at the end and the loop moves on.
							success = tarGZ.UnlockComponent("CHILKAT_UNLOCK_CODE");
							if (success == true)
							{
								// "tgz" makes WriteTarGz produce a gzip-compressed tar of the
								// directory tree added next.
								tarGZ.WriteFormat = "tgz";
								//  Add a root directory and everything under it recursively:
								success = tarGZ.AddDirRoot(strDestinationMBOXFilePath);
								if (success == true)
								{
									// Only the last dot-suffix is stripped, so "Inbox.old" becomes
									// "Inbox" and the archive is "Inbox.tar.gz", while "Inbox"
									// stays as it is.
									int intFileExtensionIndex = strTrimmedFileName.LastIndexOf('.');
									if(intFileExtensionIndex != -1)
										strTrimmedFileName = strTrimmedFileName.Remove(intFileExtensionIndex,strTrimmedFileName.Length-intFileExtensionIndex);
									string strTGZOutputPath = outputPathTextBox.Text+@"\"+strTrimmedFileName+".tar.gz";
									success = tarGZ.WriteTarGz(strTGZOutputPath); 
									if (success == true)
									{
										SetStatusMessage(-2);
										try
										{
											// If the delete throws, the folder is left beside the
											// archive and the run still counts as a success.
											Directory.Delete(strDestinationMBOXFilePath,true);
										}
										catch
										{
										}
									}
								}
							}
							// success holds the result of the last step attempted, whether unlock,
							// AddDirRoot or WriteTarGz, so a false at any step marks the run.
							if (success != true)
								bArchiveFailed = true;
						}
						catch
						{
							// An exception here shows this box and opens a download page, then the
							// loop goes on to the next file; bArchiveFailed is not set on this
							// path.
							System.Windows.Forms.DialogResult drError = System.Windows.Forms.MessageBox.Show("Error in Extracting Process, please ensure that 7zip has been installed on this system or try after 15 Minutes");									
							System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.7-zip.org/download.html"));
						}
					#endregion

				}
				
				string strMessage;
				if(cancelRequested)
					strMessage = "Extraction Cancelled...";
				else if(bArchiveFailed)
					strMessage = "Extraction Completed, but the tar.gz archive could not be created...";
				else
					strMessage = "Extraction Successfully Completed...";
				
				strMessage = strMessage+"\n\n"+"Extracted Files Path : "+outputPathTextBox.Text.Trim();
				string strFolderName = outputPathTextBox.Text;
				// The parent of the output path is logged and opened, so "C:\out\Run" leads to
				// "C:\out", while the message still shows the output path itself.
				int iFolderNameIndex = strFolderName.LastIndexOf(@"\");
				if(iFolderNameIndex != -1)
				{
					strFolderName = strFolderName.Substring(0,iFolderNameIndex);
				}
				try
				{ 
					WriteConsoleLog("Final Extracted Path : "+strFolderName);
					if(cancelRequested)
						WriteConsoleLog("Extraction Cancelled by User");
					else
						WriteConsoleLog("Extraction Completed");
				}
				catch{}

				ResetControls();
				DialogResult dr = TopMostMessageBox.Show(strMessage,messageBoxCaption);
				if(outlookNotInstalled)
				{
					strMessage = "Directory SHOULD WORK for Windows Contacts/Examine Process. However, use .mbox files instead of _MBOX directory when capturing in Review+ because MBOX is a single file (or case therein), among other contexts; Mozilla apps such as Thunderbird, Seamonkey, and to varying extents non-Mozilla apps such as Outlook Express & Eudora don't see MBOX as a category of file (or a directory) and will ignore it.";
					System.Windows.Forms.DialogResult dr1 =TopMostMessageBox.Show(strMessage,messageBoxCaption);
				}
			
				string strExtractedPath = strInstallationPath + "\\BackFolder.exe";
				if(System.IO.File.Exists(strExtractedPath))
				{
					System.Diagnostics.Process.Start("explorer",strExtractedPath);
				}
				if(System.IO.Directory.Exists(strFolderName))
				{
					System.Diagnostics.Process.Start("explorer",strFolderName);
				}
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Extracts each source file into its own plain folder under the output path through
		/// ReadFolderStructure in mode 3, with no archive, log or TempFolder handling.
		/// </summary>
		void ExportMboxFolders()
		{
			try
			{
				// This loop has no per-file try, so one failing file stops the rest and skips the
				// final message and ResetControls.
				for (int i=0;i<srcMboxFiles.Count;i++)
				{
					if(cancelRequested==true)
					{
						break;
					}

					#region MBOX
					string strTrimmedFileName = string.Empty;
					int pathIndex = srcMboxFiles[i].ToString().LastIndexOf(@"\"); 
					
					if(pathIndex != -1)
					{
						strTrimmedFileName = srcMboxFiles[i].ToString().Substring(pathIndex+1);
						strTrimmedFileName = strTrimmedFileName.Replace(@".mbox", "");
						// lastFileName is updated only when the path has a backslash, so after the
						// loop it holds the last such trimmed name.
						lastFileName = strTrimmedFileName;
					}
					
					string strDestinationMBOXFilePath = string.Empty;
					strDestinationMBOXFilePath = outputPathTextBox.Text+@"\"+strTrimmedFileName;
					DirectoryInfo mboxDirectoryInfo = Directory.CreateDirectory(strDestinationMBOXFilePath);
					ReadFolderStructure(3,null, strDestinationMBOXFilePath, srcMboxFiles[i].ToString(), "", null, null, null, null);

					#endregion
				
				}

				// No failures are collected here, so the message is either cancelled or
				// successful.
				string strMessage;
				if(cancelRequested)
					strMessage = "Extraction Cancelled...";
				else
					strMessage = "Extraction Successfully Completed...";
				
				strMessage = strMessage+"\n\n"+"Extracted Files Path : "+outputPathTextBox.Text.Trim();
				try
				{ 
					WriteConsoleLog("Final Extracted Path : "+outputPathTextBox.Text.Trim());
					if(cancelRequested)
						WriteConsoleLog("Extraction Cancelled by User");
					else
						WriteConsoleLog("Extraction Completed");
				}
				catch{}
				string strFolderName = outputPathTextBox.Text;
				ResetControls();
				DialogResult dr = TopMostMessageBox.Show(strMessage,messageBoxCaption);
				if(outlookNotInstalled)
				{
					strMessage = "Directory SHOULD WORK for Windows Contacts/Examine Process. However, use .mbox files instead of _MBOX directory when capturing in Review+ because MBOX is a single file (or case therein), among other contexts; Mozilla apps such as Thunderbird, Seamonkey, and to varying extents non-Mozilla apps such as Outlook Express & Eudora don't see MBOX as a category of file (or a directory) and will ignore it.";
					System.Windows.Forms.DialogResult dr1 =TopMostMessageBox.Show(strMessage,messageBoxCaption);
				}
			
				string strExtractedPath = strInstallationPath + "\\BackFolder.exe";

				if(System.IO.File.Exists(strExtractedPath))
				{
					System.Diagnostics.Process.Start("explorer",strExtractedPath);
				}
				if(System.IO.Directory.Exists(strFolderName))
					System.Diagnostics.Process.Start("explorer",strFolderName);
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Writes each source file through an MboxrdStorageWriter kept in the mboxWriter field,
		/// while ReadFolderStructure runs in mode 12 with a "_MBOX" folder beside the target file.
		/// </summary>
		void ConvertToMboxrd()
		{
			try
			{
				int _strSourceDirectoryLength=strSourceDirectory.Length;
				string strFailedFiles = string.Empty;

				for (int i=0;i<srcMboxFiles.Count;i++)
				{					
					try
					{
						if(cancelRequested==true)
						{
							break;
						}

						#region MBOX
						string strDestinationMBOXFilePath = string.Empty;
						string strTrimmedFileName = string.Empty;
						int pathIndex = srcMboxFiles[i].ToString().LastIndexOf(@"\"); 
					
						if(pathIndex != -1)
						{
							strTrimmedFileName = srcMboxFiles[i].ToString().Substring(pathIndex+1);
							strTrimmedFileName = strTrimmedFileName.Replace(@".mbox", "");
							// For "C:\in\Inbox.mbox" and output "C:\out", the folder is
							// "C:\out\Inbox_MBOX" and the writer target is the extensionless file
							// "C:\out\Inbox".
							strDestinationMBOXFilePath = outputPathTextBox.Text+@"\"+strTrimmedFileName+"_MBOX";
							// Each file gets a writer on its own target path; when the "_MBOX"
							// folder or the file is already there, the file is appended to.
							if(!Directory.Exists(strDestinationMBOXFilePath))
							{
								DirectoryInfo mboxDirectoryInfo = Directory.CreateDirectory(strDestinationMBOXFilePath);
							}
							this.currentMboxPath = outputPathTextBox.Text+@"\"+strTrimmedFileName;
							// The previous file's writer is disposed before a new one is opened,
							// so only one writer is open at a time.
							if(mboxWriter != null)
							{
								mboxWriter.Dispose();
								mboxWriter = null;
							}
							mboxWriter = new MboxrdStorageWriter(currentMboxPath, File.Exists(currentMboxPath));
						}
						// When the path has no backslash, no writer is opened for this file, and
						// ReadFolderStructure gets an empty destination while the previous writer,
						// if any, stays in the field.
						ReadFolderStructure(12,null, strDestinationMBOXFilePath, srcMboxFiles[i].ToString(), "", null, null, null, null);
						#endregion
					}
					catch(Exception ex)
					{
						strFailedFiles += "\n"+srcMboxFiles[i].ToString()+" : "+ex.Message;
					}
				}
				// This disposes the last writer after the loop, including when the loop was left
				// early by cancelRequested.
				if(mboxWriter != null)
				{
					mboxWriter.Dispose();
					mboxWriter = null;
				}
				string strMessage;
				if(cancelRequested)
					strMessage = "Extraction Cancelled...";
				else if(strFailedFiles.Length > 0)
					strMessage = "Extraction Completed with errors..."+strFailedFiles;
				else
					strMessage = "Extraction Successfully Completed...";
				
				// The trimmed path goes into the message text, while the untrimmed text in
				// strOutputFolder is the one opened in Explorer.
				string strFolderName = outputPathTextBox.Text.Trim();
				
				// Both branches build the same message, so outputKind has no effect on the
				// text.
				if (outputKind == 20)
				{
					strMessage = strMessage+"\n\n"+"Extracted Files Path : "+strFolderName;
				}
				else
				{
					strMessage = strMessage+"\n\n"+"Extracted Files Path : "+strFolderName;
				}
				
				try
				{ 
					WriteConsoleLog("Final Extracted Path : "+outputPathTextBox.Text.Trim());
					if(cancelRequested)
						WriteConsoleLog("Extraction Cancelled by User");
					else
						WriteConsoleLog("Extraction Completed");
				}
				catch{}

				string strOutputFolder = outputPathTextBox.Text;
				ResetControls();
				DialogResult dr = TopMostMessageBox.Show(strMessage,messageBoxCaption);
				if(outlookNotInstalled)
				{
					strMessage = "Directory SHOULD WORK for Windows Contacts/Examine Process. However, use .mbox files instead of _MBOX directory when capturing in Review+ because MBOX is a single file (or case therein), among other contexts; Mozilla apps such as Thunderbird, Seamonkey, and to varying extents non-Mozilla apps such as Outlook Express & Eudora don't see MBOX as a category of file (or a directory) and will ignore it.";
					System.Windows.Forms.DialogResult dr1 =TopMostMessageBox.Show(strMessage,messageBoxCaption);
				}
			
				string strExtractedPath = strInstallationPath + "\\BackFolder.exe";

				if(System.IO.File.Exists(strExtractedPath))
				{
					System.Diagnostics.Process.Start("explorer",strExtractedPath);
				}
				if(System.IO.Directory.Exists(strOutputFolder))
					System.Diagnostics.Process.Start("explorer",strOutputFolder);
			}
			catch(System.Exception ex)
			{
				DialogResult dr = MessageBox.Show(ex.Message);
			}
		}
		
		/// <summary>
		/// Returns everything before the last backslash, so "C:\a\b" gives "C:\a", "C:\" gives "C:"
		/// and a name with no backslash comes back unchanged.
		/// </summary>
		string GetParentPath(string strLocalSourceDirectory)
		{
			string strFolderName;

			int index = strLocalSourceDirectory.LastIndexOf('\\');
			if(index != -1)
			{
				strFolderName = strLocalSourceDirectory.Substring(0,index);
			}
			else
				strFolderName = strLocalSourceDirectory;
				
			return strFolderName;
		}

		void HandleFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
				// A non-null workerThread is taken to mean an extraction is running. The worker is
				// suspended while the busy box is up and resumed after it closes, and the close is
				// then cancelled.
				if(workerThread != null)
				{
					if(workerThread != null)
						workerThread.Suspend();
					string strBusyMessage = "Extraction is in progress. Please wait until it is completed.";
					MessageBoxButtons busyButtons = MessageBoxButtons.OK;
					DialogResult drBusy = MessageBox.Show(strBusyMessage, messageBoxCaption, busyButtons, MessageBoxIcon.Exclamation);
					if(workerThread != null)
						workerThread.Resume();
					e.Cancel = true;
					return;
				}

				string strExitMessage = "Do you want to exit?";
				MessageBoxButtons exitButtons = MessageBoxButtons.YesNo;
				DialogResult drExit = MessageBox.Show(strExitMessage, messageBoxCaption, exitButtons, MessageBoxIcon.Question);
				if(drExit == DialogResult.Yes)
				{
					try
					{
						// tempRootFolder is removed recursively before exit, and a failed delete
						// does not stop the exit.
						Directory.Delete(tempRootFolder, true);
					}
					catch
					{
					}
					// Killing the process ends it at once, so the rest of the normal form-closing
					// sequence does not run after a Yes.
					System.Diagnostics.Process.GetCurrentProcess().Kill();
				}
				else
				{
					// Answering No keeps the window open. If anything above throws before e.Cancel
					// is set, the swallowed exception lets the close go ahead.
					e.Cancel = true;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The body is empty, so raising this event does nothing here; the same holds for the two
		/// handlers below.
		/// </summary>
		void HandleEmptyClick(object sender, System.EventArgs e)
		{			
		}

		void HandleEmptyShown(object sender, System.EventArgs e)
		{			
		}

		void HandleEmptyChanged(object sender, System.EventArgs e)
		{
		
		}

		void HandleSourceFolderCheckedChanged(object sender, System.EventArgs e)
		{
			// Nothing changes while the checkbox is hidden.
			if(saveBesideSourceCheckBox.Visible)
			{
				if(saveBesideSourceCheckBox.Checked)
				{
					// Path.DirectorySeparatorChar is the backslash on Windows, so for source
					// "C:\mail\Profile" the output becomes "C:\mail" and browsing is disabled.
					int index = strSourceDirectory.ToString().LastIndexOf(Path.DirectorySeparatorChar);
					if(index != -1)
					{
						outputPathTextBox.Text = strSourceDirectory.Substring(0,index);
					}
					else
						outputPathTextBox.Text = strSourceDirectory;
					notesFormName = Resources.StringLookup.Get(7547);
					browseButton2.Enabled = false;
				}
				else
				{
					string strTimeStamp; 
					
					DateTime _dtDateTime = DateTime.Now;
					strTimeStamp = _dtDateTime.ToString("dd MM yyyy hh mm ss");

					string strDesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

					// Only the name "x" gets a timestamp, so it gives Desktop plus "\x " and the
					// timestamp, while any other baseFileName is used bare under the Desktop.
					if(baseFileName != "x")
					strDesktopPath = strDesktopPath + @"\" + baseFileName;
					
					else
					strDesktopPath = strDesktopPath + @"\" + baseFileName + @" " + strTimeStamp;


					outputPathTextBox.Text = strDesktopPath;
					notesFormName = Resources.StringLookup.Get(7547);
					browseButton2.Enabled = true;
				}
			}
		}

		/// <summary>
		/// "Helper.exe" is a relative path, so it is resolved against the process's current
		/// directory, and nothing happens when it is not found there.
		/// </summary>
		void HandleRunToolClick(object sender, System.EventArgs e)
		{
			string strToolPath = "Helper.exe";
			if(System.IO.File.Exists(strToolPath))
			{
				System.Diagnostics.Process toolProcess = System.Diagnostics.Process.Start(strToolPath, launchArguments);
				// WaitForExit blocks the UI thread until the tool exits; only then is Outlook
				// detection rerun and the form reset, so both see the tool's changes.
				toolProcess.WaitForExit();
				DetectOutlookInstallation();
				ResetFormControls();
			}
		}

		void HandleOpenHelpClick(object sender, System.EventArgs e)
		{
			// The help address is opened through the shell, which hands it to the default handler
			// for that kind of address.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://support.example/help"));
		}

		/// <summary>
		/// The first call makes the root node whatever parentNode is, and selects it; every later
		/// call adds under parentNode, which must not be null.
		/// </summary>
		public void AddTreeNode(System.Windows.Forms.TreeNode parentNode, string strSource, int iImage, int iSelectedImage)
		{
			// The label names the node being added, so during loading it shows the latest folder.
			loginLabel.Text = strSource + " is being loaded...";
			// The empty tree is the test for the first call, so clearing folderTree.Nodes makes
			// the next call create a new root.
			if(folderTree.Nodes.Count == 0)
			{
				// The node's key and text are both strSource, and currentTreeNode keeps the new
				// node so a caller can pass it as the next parent.
				currentTreeNode = folderTree.Nodes.Add(strSource, strSource, iImage, iSelectedImage);
				folderTree.SelectedNode = folderTree.Nodes[0];
				currentTreeNode.Checked = true;
				folderTree.Focus();
			}
			else
			{
				currentTreeNode = parentNode.Nodes.Add(strSource, strSource, iImage, iSelectedImage);
				// Child nodes named "Deleted Items" start unchecked, but a root with that name is
				// still checked.
				if(strSource != "Deleted Items")
				{
					currentTreeNode.Checked = true;
				}
			}
		}
	}
}
