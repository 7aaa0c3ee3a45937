/*
 * Part of the main form that sets up conversion options and turns source mailbox files into Notes
 * databases. ResetFormControls restores default choices, builds the proposed output path and trims
 * the folder list according to the Notes and Office flags. It also sets accountIndex to 0;
 * BuildMessageFileName reads that field to pick one of ten file-name patterns made from a
 * message's cleaned subject, sender and date. RunNotesConversion opens a Notes session and creates
 * one database per entry in srcMboxFiles from a version-specific template. It passes each file to
 * ReadFolderStructure, checking cancelRequested between files, then reports and logs the outcome,
 * resets the form and opens the output folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Domino;
using Resources;


namespace WelneLix
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Puts the form back to its default settings. The custom base name is used only when both
		/// the custom-path and debug boxes are checked and the text box is non-empty. Exceptions
		/// inside are swallowed, and the method has no path that returns false.
		/// </summary>
		private bool  ResetFormControls()
		{
			try
			{
				baseFileName = StringLookup.Get(5447);
				if(customPathCheckBox.Checked==true)
				{
					if(debugCheckBox.Checked==true)
					{
						if(customPathTextBox.Text.Length >0) 
						{ 
							baseFileName=customPathTextBox.Text;
						}
					}
				}
				formatComboBox.SelectedIndex = 0;
				accountIndex = 0;
				accountCombo.SelectedIndex = 0;
				folderComboBox.SelectedIndex = 0;
				outputKind = 0;
				outputPathTextBox.Text = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
				outputFileDialog.InitialDirectory = outputPathTextBox.Text;
				notesFormName = StringLookup.Get(7637);
				string DtTm;
				DtTm = System.DateTime.Now.ToString(StringLookup.Get(5886));
				string strpath=string.Empty;
				// A base name other than the default is used exactly as typed. Otherwise a
				// timestamp, formatted by the looked-up pattern, is appended after a separator, so
				// each reset proposes a new name.
				if(baseFileName !=StringLookup.Get(5447)) strpath =baseFileName;
				else strpath = baseFileName+StringLookup.Get(7544)+DtTm;
				outputFileDialog.FileName = strpath;
				// The shown path is the desktop folder, a separator, the chosen name and a
				// looked-up suffix.
				outputPathTextBox.Text = outputPathTextBox.Text + StringLookup.Get(7541) + strpath + StringLookup.Get(18130);

				headerOptionCheckBox.Visible = true;
				splitPstCheckBox.Visible = true;
				pstSplitComboBox.Visible = true;
				headerOptionCheckBox.Enabled = true;
				splitPstCheckBox.Enabled = true;
				pstSplitComboBox.Enabled = true;
				singleFolderCheckBox.Enabled = false;
				
				// RemoveAt at a fixed index shifts the later items down. Seven calls at 24 drop
				// the items that started at 24 to 30, and fifteen calls at 16 drop those at 16 to
				// 30. When both flags are true, nothing is removed.
				if (isEarlyNotesVersion && !isLegacyOffice)
				{
					folderComboBox.Items.RemoveAt(24);
					folderComboBox.Items.RemoveAt(24);
					folderComboBox.Items.RemoveAt(24);
					folderComboBox.Items.RemoveAt(24);
					folderComboBox.Items.RemoveAt(24);
					folderComboBox.Items.RemoveAt(24);
					folderComboBox.Items.RemoveAt(24);
				}
				else if (!isEarlyNotesVersion)
				{
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
					folderComboBox.Items.RemoveAt(16);
				}
			}
			catch{}
			// This sits outside the try, so the split choice is reset even if an earlier step
			// threw.
			pstSplitComboBox.SelectedIndex = 0;
			return true;
		}

		/// <summary>
		/// Trims the text and replaces eleven characters with an underscore. The result is written
		/// back through ref, so the caller's variable changes as well as the return value. A null
		/// input makes Trim throw; the exception is caught and null comes back.
		/// </summary>
		private string SanitizeFileName(ref string srcString)
		{
			try
			{
				// Leading and trailing spaces are trimmed from the name.
				srcString = srcString.Trim();
				srcString = srcString.Replace(':','_');
				srcString = srcString.Replace('*','_');
				srcString = srcString.Replace('?','_');
				srcString = srcString.Replace('>','_');
				srcString = srcString.Replace('<','_');
				srcString = srcString.Replace('|','_');
				srcString = srcString.Replace('"','_');
				srcString = srcString.Replace('\\','_');
				srcString = srcString.Replace('/','_');
				srcString = srcString.Replace('\t','_');
				srcString = srcString.Replace('\n','_');
			}
			catch{}
			return srcString;
		}

		/// <summary>
		/// Builds a name for one message from the pattern chosen by accountIndex. The subject and
		/// sender are cleaned with the same replacements as SanitizeFileName. If either is empty or
		/// reading it throws, that part stays an empty string.
		/// </summary>
		private string	BuildMessageFileName( Aspose.Email.Mapi.MapiMessage msg, Aspose.Email.MailMessage mes, int iMesgCount)
		{
			string		nFileName= string.Empty, subject = string.Empty, strFrom = string.Empty, strDay = string.Empty, 
						strMonth = string.Empty, strYear = string.Empty, strHour = string.Empty, strMinute = string.Empty, strSecond = string.Empty;
				
			try  
			{
				if(mes.Subject.ToString().Length != 0 )
				{
					subject = mes.Subject.ToString();
					// The subject is trimmed, as in SanitizeFileName.
					subject = subject.Trim();
					subject = subject.Replace(':','_');
					subject = subject.Replace('*','_');
					subject = subject.Replace('?','_');
					subject = subject.Replace('>','_');
					subject = subject.Replace('<','_');
					subject = subject.Replace('|','_');
					subject = subject.Replace('"','_');
					subject = subject.Replace('\\','_');
					subject = subject.Replace('/','_');
					subject = subject.Replace('\t','_');
					subject = subject.Replace('\n','_');
				}
			}
			catch{}

			try       
			{
				if(mes.From.ToString().Length != 0)
				{
					strFrom = mes.From.ToString();
					strFrom = strFrom.Trim();
					strFrom = strFrom.Replace(':','_');
					strFrom = strFrom.Replace('*','_');
					strFrom = strFrom.Replace('?','_');
					strFrom = strFrom.Replace('>','_');
					strFrom = strFrom.Replace('<','_');
					strFrom = strFrom.Replace('|','_');
					strFrom = strFrom.Replace('"','_');
					strFrom = strFrom.Replace('\\','_');
					strFrom = strFrom.Replace('/','_');
					strFrom = strFrom.Replace('\t','_');
					strFrom = strFrom.Replace('\n','_');
				}
			}
			catch{}

			// Date parts come from the MAPI message's delivery time, falling back to the mail
			// message's Date if reading it throws. The numbers are not zero-padded: 5 March gives
			// "5" and "3".
			try
			{
				strDay   = msg.DeliveryTime.Day.ToString();
				strMonth = msg.DeliveryTime.Month.ToString();
				strYear  = msg.DeliveryTime.Year.ToString();
				strHour	 = msg.DeliveryTime.Hour.ToString();
				strMinute= msg.DeliveryTime.Minute.ToString();
				strSecond= msg.DeliveryTime.Second.ToString();
			}
			catch
			{
				strDay   = mes.Date.Day.ToString();
				strMonth = mes.Date.Month.ToString();
				strYear  = mes.Date.Year.ToString();
				strHour	 = mes.Date.Hour.ToString();
				strMinute= mes.Date.Minute.ToString();
				strSecond= mes.Date.Second.ToString();
			}
			// Values 0 to 8 combine date, sender and subject in different orders, and 9 uses only
			// the running message count. Any other value returns an empty string.
			if(accountIndex==0) 
			{
				nFileName = subject + StringLookup.Get(7544) + strDay + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strYear;
			}
			else if(accountIndex==1)
			{
				nFileName = strFrom + StringLookup.Get(7544)+ subject + StringLookup.Get(7544) + strYear + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strDay;
			}
			else if(accountIndex==2) 
			{
				nFileName = strFrom + StringLookup.Get(7544)+subject + StringLookup.Get(7544) + strDay + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632)+ strYear;
			}
			else if(accountIndex==3) 
			{
				nFileName = strDay + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strYear + StringLookup.Get(7544) + strFrom + StringLookup.Get(7544) + subject;
			}
			else if(accountIndex==4) 
			{
				nFileName = strYear + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strDay + StringLookup.Get(28003) + strHour + StringLookup.Get(7544) + strMinute + StringLookup.Get(7544) + strSecond + StringLookup.Get(7544) + strFrom + StringLookup.Get(7544) + subject;
			}
			else if(accountIndex==5) 
			{
				// Hour and minute are joined with no separator, so 9:05 becomes "95".
				nFileName = strYear + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strDay + StringLookup.Get(15632) + strHour + strMinute;
			}
			else if(accountIndex==6) 
			{
				nFileName = strFrom + StringLookup.Get(7544) + strYear + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strDay + StringLookup.Get(15632) + strHour + strMinute;
			}
			else if(accountIndex==7) 
			{
				nFileName = strMonth + StringLookup.Get(15632) + strDay + StringLookup.Get(15632) + strYear + StringLookup.Get(7544) + subject + StringLookup.Get(7544) + strFrom;
			}
			else if(accountIndex==8) 
			{
				nFileName = strYear + StringLookup.Get(15632) + strMonth + StringLookup.Get(15632) + strDay + StringLookup.Get(7544) + strFrom + StringLookup.Get(7544) + subject;
			}
			else if(accountIndex==9) 
			{
				nFileName = iMesgCount.ToString();
			}
			return nFileName;
		}

		/// <summary>
		/// Converts every queued source file, one Notes database each, then reports the result. If
		/// the session fails, nothing is processed.
		/// </summary>
		private void RunNotesConversion()
		{
			try
			{ 
				string strTemplatePath = string.Empty, fileName = string.Empty;
				string notesVersion = string.Empty, notesVersion1 = string.Empty;

				try
				{
					ReportProgressStatus(-1);
				
					notesSession= new NotesSession();
					notesSession.Initialize("");
					notesVersion = notesSession.NotesVersion;
					// One looked-up fragment is removed, the first three characters are kept and
					// two more fragments are stripped. The remaining text is placed into the
					// template path inside the loop.
					notesVersion = notesVersion.Replace(StringLookup.Get(28006), "");
					notesVersion1 = notesVersion.Substring(0, 3);
				
					if (notesVersion1.Length != 0)
					{
						notesVersion1 = notesVersion1.Replace(StringLookup.Get(2069), "");
						notesVersion1 = notesVersion1.Replace(StringLookup.Get(9727), "");
					}
				}
				catch
				{
					// If the session cannot start or its version cannot be read, the user is
					// warned and the form is reset before any file is touched.
					string strMsg = StringLookup.Get(28023);
					MainWindow.TopMostMessageBox.Show(strMsg, messageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK);
					ResetControls();
					return;
				}
				int counter = 0;
				int lastSlashIndex;
				while (counter < srcMboxFiles.Count) 
				{
					try
					{
						if (cancelRequested)
							break;
						
						fileName = string.Empty;
						// Only the part after the last backslash, minus a looked-up fragment,
						// names the outputs. A path without a backslash leaves fileName empty.
						lastSlashIndex = srcMboxFiles[counter].ToString().LastIndexOf('\\');
						if (lastSlashIndex != -1) 
						{
							fileName = srcMboxFiles[counter].ToString().Substring(lastSlashIndex + 1);
							fileName = fileName.Replace(StringLookup.Get(28171), "");
						}
						try 
						{
							// Database fields are cleared before and after each file, so no
							// handles carry over from one file to the next.
							currentDatabase = null;
							archiveNotesDb = null;
							databaseFilePath = outputPathTextBox.Text + StringLookup.Get(7541) + fileName + StringLookup.Get(28182);
							string strTempSavePath = outputPathTextBox.Text + StringLookup.Get(7541) + fileName + StringLookup.Get(19636);
							strTemplatePath = StringLookup.Get(28203) + notesVersion1 + StringLookup.Get(28212);
							NotesDatabase oNotesDatabase = notesSession.GetDatabase("", strTemplatePath, true);

							// The new database is created at the temporary save path from the
							// template. Reader access is then granted to a looked-up entry before
							// folders are read into it.
							archiveNotesDb = oNotesDatabase.CreateFromTemplate("", strTempSavePath, true, 0);
							archiveNotesDb.GrantAccess(StringLookup.Get(28221), ACLLEVEL.ACLLEVEL_READER);

							this.ReadFolderStructure(10, null, "", srcMboxFiles[counter].ToString(), fileName, null, null, null, null);

							currentDatabase = null;
							archiveNotesDb = null;
							oNotesDatabase = null;
						}
						catch 
						{
							// A failure while creating or filling one database ends the whole run
							// through break. The outer catch below only swallows other errors in
							// the loop body and moves on to the next file.
							string strMsg1 = StringLookup.Get(28236);
							MainWindow.TopMostMessageBox.Show(strMsg1, messageBoxCaption, MessageBoxButtons.OK);
							break;
						}
					}
					catch{}

					counter++;
				}
				try
				{
					notesSession = null;
				}
				catch{}
				
				string strMessage;
				if (cancelRequested)
					strMessage = StringLookup.Get(28361);
				else 
				{
					strMessage = StringLookup.Get(28400);
				}
				string strDestinationPath = outputPathTextBox.Text.Trim();
				// The text chosen for a cancelled or a finished run is followed by the trimmed
				// output path.
				strMessage = strMessage + StringLookup.Get(28469) + strDestinationPath;

				try
				{
					string strLogMsg = StringLookup.Get(28536) + outputPathTextBox.Text.Trim();
					LogProcessDetails(strLogMsg);
					if (cancelRequested)	
						LogProcessDetails(StringLookup.Get(28575));
					else 
						LogProcessDetails(StringLookup.Get(28630));
				}
				catch{}

				// The path is read before ResetControls runs, and this value is the folder opened
				// at the end.
				string destPath=outputPathTextBox.Text; 
				
				ResetControls();
				MainWindow.TopMostMessageBox.Show(strMessage, messageBoxCaption);
				if( outlookNotInstalled)
				{
					strMessage = StringLookup.Get(28715);
					MainWindow.TopMostMessageBox.Show(strMessage, messageBoxCaption);
				}

				// The developer log in the installation folder is opened only if it exists, and
				// the output folder only if it exists.
				string developerLog = strInstallationPath + StringLookup.Get(5857);
				if (File.Exists(developerLog))
					Process.Start(StringLookup.Get(28967), developerLog);

				if (Directory.Exists(destPath))
				{
					Process.Start(StringLookup.Get(28967), destPath);
				}
			}
			catch (Exception exc) 
			{
				// Any other exception shows its raw message and resets the form.
				System.Windows.Forms.MessageBox.Show(exc.Message);
				ResetControls();
			}
		}
	}		
}
