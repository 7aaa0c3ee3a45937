/*
 * Handles the wizard's Next button: each click either checks the current page and moves on, or on
 * the last page starts or cancels a conversion. On the folder page it walks each checked tree path
 * up to the mailbox file that contains it. It collects the distinct files in srcMboxFiles and
 * their top-level names in sourceMailboxNames, then falls through to the page advance at the end.
 * On later pages it checks the options, writes header lines through CreateIndexFile and builds the
 * export path. It then starts the job chosen by outputKind, either on exportWorker2 or on a new
 * workerThread. Arriving on page 3 clears the folder tree and starts loadWorker to fill it again.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Collections.Generic;


namespace WelneLix
{
	/// <summary>
	/// Main form which also serves as main Conversion logic
	/// </summary>
	
	public partial class MainWindow : Form
	{	
		/// <summary>
		/// defaultViewMode holds the current page index, and the tests compare defaultViewMode+1:
		/// index 2 checks for an empty source, index 3 collects folders, and index 4 or more starts
		/// or cancels the job.
		/// </summary>
		private void NextStepClicked(object sender, System.EventArgs e)
		{	
			// Leaving index 2 with an empty source text is refused: the tab title is changed, a
			// warning is shown and the page index stays the same.
			if(defaultViewMode+1 == 3 && searchTextBox.Text.Length==0)
			{
				mainTabs.SelectedTab.Text=(Resources.StringLookup.Get(4757));
				
				string strMessage = (Resources.StringLookup.Get(4893));

				System.Windows.Forms.MessageBoxButtons buttons =  System.Windows.Forms.MessageBoxButtons.OK;

				System.Windows.Forms.MessageBox.Show(
					strMessage,
					messageBoxCaption,
					buttons, System.Windows.Forms.MessageBoxIcon.Warning);
			}
			else
			{
				if(defaultViewMode+1 == 4) //Folder selection page
				{
					List<string> pathList;

					try
					{							
						// A busy exportWorker keeps the user on the folder page; any exception
						// thrown by this check is ignored and the step goes on.
						if(exportWorker!=null)
							if(exportWorker.IsBusy==true)
							{
								string strMessage = (Resources.StringLookup.Get(4970));

								System.Windows.Forms.MessageBoxButtons buttons =  System.Windows.Forms.MessageBoxButtons.OK;

								System.Windows.Forms.MessageBox.Show(
									strMessage,
									messageBoxCaption,
									buttons, System.Windows.Forms.MessageBoxIcon.Error);
								return;
							}
															
					}
					catch
					{
					}

					// GetCheckedPaths turns the checked nodes of folderTree into path strings;
					// with none checked the user is warned and stays on the page.
					pathList=GetCheckedPaths(folderTree.Nodes);

					//There should be atleast one folder selected
					if(pathList.Count==0)
					{
						string strMessage = (Resources.StringLookup.Get(5154));

						System.Windows.Forms.MessageBoxButtons buttons =  System.Windows.Forms.MessageBoxButtons.OK;

						System.Windows.Forms.MessageBox.Show(
							strMessage,
							messageBoxCaption,
							buttons,System.Windows.Forms.MessageBoxIcon.Warning);

						return;
					}

					// Both lists are rebuilt from scratch on every pass through this page, so
					// going back and changing the checks replaces the earlier selection.
					srcMboxFiles.Clear();
					sourceMailboxNames.Clear();

					// strSourceDirectory is the prefix stripped from each selected path below, and
					// it later becomes notesViewName.
					strSourceDirectory=searchTextBox.Text;					

					ListSelectedPath=pathList;

					for(int i=0;i<ListSelectedPath.Count;i++)
					{
						string SelectedPath = ListSelectedPath[i];					

						bool matchfound=true;
						
						bool foundValidFile=false;

						// Each pass drops the last backslash segment until the path names an
						// existing file. For example, "C:\mail\Inbox\Sub" is not a file, so it
						// becomes "C:\mail\Inbox", which is taken if it is a file. A path that
						// runs out of backslashes without ever naming a file is dropped.
						int index=-1;

						//Walk up the path until an existing file is found
						while(matchfound)
						{							
							if(File.Exists(SelectedPath)==true)
							{
								foundValidFile=true;
								break;
							}										
							else
							{							
								index=SelectedPath.LastIndexOf('\\');
								
								if(index==-1)
								{
									matchfound=false;
									break;
								}

								SelectedPath=SelectedPath.Substring(0,index);
							}													
						}			

						if(foundValidFile)
						{						
							// Duplicates are compared exactly and case-sensitively, so several
							// checked subfolders of one file add that file only once.
							bool foundmatch=false;

							for(int add=0;add<srcMboxFiles.Count;add++)
							{
								if(SelectedPath==srcMboxFiles[add].ToString())
								{
									foundmatch=true;
									break;
								}
							}

							if(!foundmatch)
							{
								srcMboxFiles.Add(SelectedPath);							
							}

							try
							{
								string strFileName=String.Empty;

								// With source "C:\mail", the path "C:\mail\Work\Inbox" gives
								// "Work" and "C:\mail\Inbox" gives "Inbox". A path no longer than
								// the source folder makes Substring throw, and the outer catch
								// then leaves the name out.
								int lastIndex=SelectedPath.LastIndexOf('\\');
							
								if(lastIndex!=-1)
								{
									// Keyed as the upload workers look a file up: by the first folder below
									// the source folder, or by its own name when it lies directly in it.
									strFileName=SelectedPath.Substring(strSourceDirectory.Length+1).Split('\\')[0];

									foundmatch=false;

									for(int i2=0;i2<sourceMailboxNames.Count;i2++)
									{
										try
										{
											// IndexOf returning 0 means strFileName starts with an
											// already stored name, ignoring case, so "Work2" is
											// not added once "Work" is present.
											if(strFileName.IndexOf(sourceMailboxNames[i2], 0, strFileName.Length,StringComparison.OrdinalIgnoreCase) == 0)
											{
												foundmatch=true;
												break;
											}
										}
										catch
										{
										}
									}							

									if(!foundmatch)
									{
										sourceMailboxNames.Add(strFileName);
									}
								}						
							}
							catch
							{
							}
						}
					}			
				}

				else if(defaultViewMode+1 > 4) //Conversion Page from here onwards
				{
					try
					{							
						// The action button carries this text only while a job runs, because it is
						// set when a job starts below; a click then asks whether to cancel instead
						// of starting again.
						if(actionButton.Text==(Resources.StringLookup.Get(5336)))
						{
							// The worker thread is suspended while the question is open and
							// resumed afterwards; either answer overwrites cancelRequested, true
							// on Yes and false on No.
							if(workerThread!=null) workerThread.Suspend();

							string strMessage = (Resources.StringLookup.Get(5345));

							System.Windows.Forms.MessageBoxButtons buttons =  System.Windows.Forms.MessageBoxButtons.YesNo;

							System.Windows.Forms.DialogResult result;

							result = System.Windows.Forms.MessageBox.Show(
								strMessage,
								messageBoxCaption,
								buttons,System.Windows.Forms.MessageBoxIcon.Question);					

							if(result==System.Windows.Forms.DialogResult.Yes)cancelRequested=true;
							else cancelRequested=false;

							if(workerThread!=null) workerThread.Resume();
							
							return;					
						}				

						notesViewName=strSourceDirectory;


						// Maximum is set before the empty check, so with no collected files it is
						// 0 when the warning appears.
						progressBar.Maximum=srcMboxFiles.Count;

						if(srcMboxFiles.Count==0)
						{
							string strMessage = (Resources.StringLookup.Get(5408));

							System.Windows.Forms.MessageBoxButtons buttons =  System.Windows.Forms.MessageBoxButtons.OK;

							System.Windows.Forms.MessageBox.Show(
								strMessage,
								messageBoxCaption,
								buttons, System.Windows.Forms.MessageBoxIcon.Warning);

							return;
						}

						// baseFileName starts as a fixed lookup value. Later comparisons against
						// the same value tell the default name, which gets a time stamp appended,
						// from a custom one.
						baseFileName=Resources.StringLookup.Get(5447);
					
						// The filter, port and custom-path checks only run when customPathCheckBox
						// is checked; each checked option with an empty text box warns and aborts
						// the click.
						if(customPathCheckBox.Checked)
						{
							if(subjectFilterCheckBox.Checked)
							{
								if(subjectFilterTextBox.Text.Length==0)
								{
									string strMessage = (Resources.StringLookup.Get(5464));

									System.Windows.Forms.MessageBoxButtons buttons =  System.Windows.Forms.MessageBoxButtons.OK;

									System.Windows.Forms.MessageBox.Show(
										strMessage,
										messageBoxCaption,
										buttons, System.Windows.Forms.MessageBoxIcon.Warning);
																
									return;
								}
							}
							if (senderFilterCheckBox.Checked)
							{
								if (senderFilterTextBox.Text.Length == 0)
								{
									string strMessage = (Resources.StringLookup.Get(5539));

									System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;

									System.Windows.Forms.MessageBox.Show(
										strMessage,
										messageBoxCaption,
										buttons, System.Windows.Forms.MessageBoxIcon.Warning);
									return;
								}
							}
							if (recipientFilterCheckBox.Checked)
							{
								if (recipientFilterTextBox.Text.Length == 0)
								{
									string strMessage = (Resources.StringLookup.Get(5608));

									System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;

									System.Windows.Forms.MessageBox.Show(
										strMessage,
										messageBoxCaption,
										buttons, System.Windows.Forms.MessageBoxIcon.Warning);
									return;
								}
							}
							if (useSslCheckBox.Checked)
							{
								if (portTextBox.Text.Length == 0)
								{
									string strMessage = (Resources.StringLookup.Get(5673));

									System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;

									System.Windows.Forms.MessageBox.Show(
										strMessage,
										messageBoxCaption,
										buttons, System.Windows.Forms.MessageBoxIcon.Warning);
									return;
								}
							}
							if (debugCheckBox.Checked)
							{
								if (customPathTextBox.Text.Length == 0)
								{
									string strMessage = (Resources.StringLookup.Get(5764));

									System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;

									System.Windows.Forms.MessageBox.Show(
										strMessage,
										messageBoxCaption,
										buttons, System.Windows.Forms.MessageBoxIcon.Warning);
									return;
								}
								// Only here does a custom name replace the default, which needs
								// both customPathCheckBox and debugCheckBox to be checked.
								baseFileName=customPathTextBox.Text;
							}
						}

						// Failures while writing these header lines are swallowed, so they never
						// stop the job from starting.
						try
						{
							string strContactFilePath=strInstallationPath + (Resources.StringLookup.Get(5857));						

							if(System.IO.File.Exists(strContactFilePath))
							{
								// When the file under strInstallationPath exists, two calls with
								// an empty string come before the header.
								CreateIndexFile("");

								CreateIndexFile("");
							}

							string strLogTime=DateTime.Now.ToString(Resources.StringLookup.Get(5886));
							
							string strIndexPath=(Resources.StringLookup.Get(5919))+strLogTime;

							//To create IndexFile,assuming all validations for path are met already						
							CreateIndexFile((Resources.StringLookup.Get(5960)));
							CreateIndexFile(strIndexPath);
							CreateIndexFile((Resources.StringLookup.Get(5960)));
							
							// outputKind picks the log line naming the chosen job, for values 0
							// to 30. Any other value writes no job line.
							if(outputKind==0)CreateIndexFile((Resources.StringLookup.Get(6118)));
							else if(outputKind==1)CreateIndexFile((Resources.StringLookup.Get(6153)));
							else if(outputKind==2)CreateIndexFile((Resources.StringLookup.Get(6188)));
							else if(outputKind==3)CreateIndexFile((Resources.StringLookup.Get(6223)));
							else if(outputKind==4)CreateIndexFile((Resources.StringLookup.Get(6260)));
							else if(outputKind==5)CreateIndexFile((Resources.StringLookup.Get(6295)));
							else if(outputKind==6)CreateIndexFile((Resources.StringLookup.Get(6332)));
							else if(outputKind==7)CreateIndexFile((Resources.StringLookup.Get(6369)));
							else if(outputKind==8)CreateIndexFile((Resources.StringLookup.Get(6404)));
							else if(outputKind==9)CreateIndexFile((Resources.StringLookup.Get(6439)));
							else if(outputKind==10)CreateIndexFile((Resources.StringLookup.Get(6474)));
							else if(outputKind==11)CreateIndexFile((Resources.StringLookup.Get(6509)));
							else if(outputKind==12)CreateIndexFile((Resources.StringLookup.Get(6572)));
							else if(outputKind==13)CreateIndexFile((Resources.StringLookup.Get(6607)));
							else if(outputKind==14)CreateIndexFile((Resources.StringLookup.Get(6646)));
							else if(outputKind==15)CreateIndexFile((Resources.StringLookup.Get(6697)));
							else if(outputKind==16)CreateIndexFile((Resources.StringLookup.Get(6736)));
							else if(outputKind==17)CreateIndexFile((Resources.StringLookup.Get(6771)));
							else if(outputKind==18)CreateIndexFile((Resources.StringLookup.Get(6822)));
							else if(outputKind==19)CreateIndexFile((Resources.StringLookup.Get(6863)));
							else if(outputKind==20)CreateIndexFile((Resources.StringLookup.Get(6906)));
							else if(outputKind==21)CreateIndexFile((Resources.StringLookup.Get(6957)));
							else if(outputKind==22)CreateIndexFile((Resources.StringLookup.Get(7044)));
							else if(outputKind==23)CreateIndexFile((Resources.StringLookup.Get(7103)));
							else if(outputKind==24)CreateIndexFile((Resources.StringLookup.Get(7174)));
							else if(outputKind==25)CreateIndexFile((Resources.StringLookup.Get(7223)));
							else if(outputKind==26)CreateIndexFile((Resources.StringLookup.Get(7282)));
							else if(outputKind==27)CreateIndexFile((Resources.StringLookup.Get(7355)));
							else if(outputKind==28)CreateIndexFile((Resources.StringLookup.Get(7392)));
							else if(outputKind==29)CreateIndexFile((Resources.StringLookup.Get(7435)));
							else if(outputKind==30)CreateIndexFile((Resources.StringLookup.Get(7482)));
						}
						catch
						{
						}

						// ReportProgressStatus is called with -1 before any job starts.
						ReportProgressStatus(-1);

						string strTimeStamp=DateTime.Now.ToString(Resources.StringLookup.Get(5886));

						// exportBasePath is the Desktop folder, a separator and baseFileName; the
						// default name also gets a second lookup string and the time stamp.
						exportBasePath=Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

						if(baseFileName!=Resources.StringLookup.Get(5447))
							exportBasePath=exportBasePath+Resources.StringLookup.Get(7541)+baseFileName;
						else
							exportBasePath=exportBasePath+Resources.StringLookup.Get(7541)+baseFileName+Resources.StringLookup.Get(7544)+strTimeStamp;

						// These ten outputKind values run on exportWorker2, a BackgroundWorker,
						// instead of a new thread, and they skip the non-empty output path check
						// below.
						if(outputKind==13 || outputKind==14 || outputKind==15 || outputKind==24 || outputKind==25 ||
							outputKind==26 || outputKind==27 || outputKind==28 || outputKind==29 || outputKind==30)
						{
							// searchMailsCheckBox and diagnosticsLabel are hidden only when
							// anonymousCheckBox is both checked and visible.
							if(anonymousCheckBox.Checked && anonymousCheckBox.Visible)
							{
								searchMailsCheckBox.Visible=false;
								diagnosticsLabel.Visible=false;
							}
							else
							{
								searchMailsCheckBox.Visible=true;
								diagnosticsLabel.Visible=true;
							}

							string strOutputTime=DateTime.Now.ToString(Resources.StringLookup.Get(5886));

							// Uses the same default-versus-custom rule as exportBasePath, but the
							// output box gets the name without the Desktop prefix.
							if(baseFileName!=Resources.StringLookup.Get(5447))
								outputPathTextBox.Text=baseFileName;
							else
								outputPathTextBox.Text=baseFileName+Resources.StringLookup.Get(7544)+strOutputTime;

							// Changing the button text here is what sends the next click into the
							// cancel branch above.
							actionButton.Text=Resources.StringLookup.Get(5336);

							credentialsTextBox.Enabled=false;
							passwordTextBox.Enabled=false;

							// Client is cleared, and the credential boxes are trimmed and locked,
							// before exportWorker2 starts.
							Client=null;

							try
							{
								credentialsTextBox.Text=credentialsTextBox.Text.Trim();
								passwordTextBox.Text=passwordTextBox.Text.Trim();
							}
							catch
							{
							}

							folderComboBox.Enabled=false;

							exportWorker2.RunWorkerAsync();
						}
						else if(outputPathTextBox.Text.Trim()!=string.Empty)
						{
							// notesFormName chooses between two groups of jobs; a value matching
							// neither lookup starts nothing.
							if(notesFormName==Resources.StringLookup.Get(7547))
							{
								// The output folder is created when missing, except for outputKind
								// 20, which builds its own folder under notesFilePath below.
								if(!Directory.Exists(outputPathTextBox.Text) && outputKind!=20)
									Directory.CreateDirectory(outputPathTextBox.Text);

								// Two separate if chains pick the thread entry: outputKind 2, 3
								// and 11 share ConvertMailboxesMode2, and 6 and 7 share
								// ExportMboxFolders.
								if(outputKind==2 || outputKind==3)
									workerThread=new Thread(new ThreadStart(ConvertMailboxesMode2));
								else if(outputKind==1)
									workerThread=new Thread(new ThreadStart(ConvertMailboxesMode1));
								else if(outputKind==4)
									workerThread=new Thread(new ThreadStart(ExtractMboxesAlternate));
								else if(outputKind==5)
									workerThread=new Thread(new ThreadStart(ExtractMboxesWithSubfolderPath));
								else if(outputKind==6 || outputKind==7)
									workerThread=new Thread(new ThreadStart(ExportMboxFolders));
								else if(outputKind==8)
									workerThread=new Thread(new ThreadStart(ExtractMboxesAndReport));
								else if(outputKind==9)
									workerThread=new Thread(new ThreadStart(ExtractMboxesGotoReport));
								else if(outputKind==10)
									workerThread=new Thread(new ThreadStart(ExtractMboxesSingleDialog));

								if(outputKind==11)
									workerThread=new Thread(new ThreadStart(ConvertMailboxesMode2));
								else if(outputKind==12)
									workerThread=new Thread(new ThreadStart(ConvertMailboxesMode19));
								else if(outputKind==16)
									workerThread=new Thread(new ThreadStart(ConvertMailboxesMode5));
								else if(outputKind==18)
								{
									// notesMailFile is built from the output path as entered, plus
									// a date-formatted folder name and a suffix; only after that
									// is the output path itself extended and created.
									string strDateFolder=DateTime.Now.ToString(Resources.StringLookup.Get(7564));

									notesMailFile=outputPathTextBox.Text;
									notesMailFile=notesMailFile+Resources.StringLookup.Get(7541)+strDateFolder+Resources.StringLookup.Get(7585);

									outputPathTextBox.Text=outputPathTextBox.Text+Resources.StringLookup.Get(7594);
									Directory.CreateDirectory(outputPathTextBox.Text);

									workerThread=new Thread(new ThreadStart(ArchiveAsTarGz));
								}
								else if(outputKind==19)
									workerThread=new Thread(new ThreadStart(ConvertMailboxesMode16));
								else if(outputKind==20 || outputKind==21)
								{
									// For 20 and 21 the account and filter controls are hidden and
									// notesFilePath is created if missing, with errors ignored.
									accountCombo.Enabled=false;
									accountCombo.Visible=false;
									filterLabel.Visible=false;

									if(!Directory.Exists(notesFilePath))
									{
										try
										{
											Directory.CreateDirectory(notesFilePath);
										}
										catch
										{
										}
									}

									// An empty file with a time-stamped name is created and closed
									// at once. A folder with the same name plus a suffix is then
									// made and becomes the output path.
									string strMboxTime=DateTime.Now.ToString(Resources.StringLookup.Get(5886));

									currentMboxPath=notesFilePath+Resources.StringLookup.Get(7541)+Resources.StringLookup.Get(7609)+strMboxTime;
									FileStream mboxStream=File.Create(currentMboxPath);
									mboxStream.Dispose();

									currentMboxPath=notesFilePath+Resources.StringLookup.Get(7541)+Resources.StringLookup.Get(7609)+strMboxTime+Resources.StringLookup.Get(7628);
									Directory.CreateDirectory(currentMboxPath);

									outputPathTextBox.Text=currentMboxPath;

									workerThread=new Thread(new ThreadStart(ConvertToMboxrd));
								}
								else if(outputKind==22)
									workerThread=new Thread(new ThreadStart(ExportPackageAndArchive));
								else if(outputKind==23)
									workerThread=new Thread(new ThreadStart(ConvertAllMboxFiles));

								// Controls are locked only when a thread entry was chosen.
								if(workerThread!=null)
								{
									actionButton.Text=Resources.StringLookup.Get(5336);
									browseButton2.Enabled=false;
									accountCombo.Enabled=false;
									folderComboBox.Enabled=false;
								}

								workerThread.Start();
							}
							else if(notesFormName==Resources.StringLookup.Get(7637))
							{
								// In the second group only outputKind 0 and 17 choose a thread
								// entry.
								if(outputKind==0)
									workerThread=new Thread(new ThreadStart(RunPstConversion));
								else if(outputKind==17)
									workerThread=new Thread(new ThreadStart(RunNotesConversion));

								if(workerThread!=null)
								{
									actionButton.Text=Resources.StringLookup.Get(5336);
									accountCombo.Enabled=false;
									folderComboBox.Enabled=false;
								}

								workerThread.Start();
							}
						}
						else
						{
							// A thread-based job with an empty output path gets a warning, and
							// ResetControls is called before returning.
							string strMessage = (Resources.StringLookup.Get(7650));

							System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;

							System.Windows.Forms.MessageBox.Show(
								strMessage,
								messageBoxCaption,
								buttons, System.Windows.Forms.MessageBoxIcon.Warning);

							ResetControls();
							return;
						}
					}
					catch(Exception ex)
					{
						// Any exception in the conversion branch is shown with its full
						// Exception.ToString text, stack trace included.
						System.Windows.Forms.MessageBox.Show(ex.ToString());
					} 

					// This branch always returns, so the page index never moves past the
					// conversion page.
					return;				
				}

				// Indexes below 2, index 2 with a source text, and the folder page after its
				// checks all reach this step; ShowPage then displays the new index.
				defaultViewMode++;			
				ShowPage(defaultViewMode);
					
				// Arriving on page 3 resets isCancelled, empties the tree and sourceMailboxNames,
				// and shows the credential controls. It then starts loadWorker so the tree is
				// filled again.
				if(defaultViewMode==3)
				{
					isCancelled=false;				

					if(rootNode!=null) rootNode.Nodes.Clear();			
					if(folderTree!=null) folderTree.Nodes.Clear();

				 	sourceMailboxNames.Clear();
				
					credentialsGroup.Visible=true;
					actionButton2.Visible=true;

					loadWorker.RunWorkerAsync();
				}
			}
		}
	}
}
