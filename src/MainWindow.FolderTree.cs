using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
namespace WelneLix
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Recursively adds every mailbox or database file in path under tn, then a folder node for
		/// each subfolder that holds such a file at any depth. Stops taking files and folders once
		/// isCancelled is set; a subfolder with a folder below it that cannot be read is scanned
		/// level by level; any other IO error ends the scan of this level silently.
		/// </summary>
		private void ScanDirectory(string path, System.Windows.Forms.TreeNode tn)
		{
			try
			{
				string strTemp = String.Empty;
				// Only this level's files are listed here. Subfolders are handled after the loop,
				// so a folder's own stores are added under tn before its subfolder nodes.
				string[] strOtherFiles = Directory.GetFiles(path, "*", SearchOption.TopDirectoryOnly);
				for (int iCtr = 0; iCtr < strOtherFiles.Length; iCtr++)
				{
					if (isCancelled)
						break;
					strTemp = strOtherFiles[iCtr];
					if (strTemp.ToLower().EndsWith(".box") ||
						strTemp.ToLower().EndsWith(".mbx") ||
						strTemp.ToLower().EndsWith(".pst") ||
						strTemp.ToLower().StartsWith(".box"))
					{
						string strName = String.Empty;
						// The node text is everything after the last separator. For example,
						// C:\mail\a.pst gives a.pst. With no separator the name stays empty.
						int index1 = strTemp.ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (index1 != -1)
						{
							strName = strTemp.ToString().Substring(index1 + 1);
						}
						this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, strName, 23, 23 });
						// AddTreeNode is invoked on the UI thread and leaves the node it created in
						// currentTreeNode, so this must be read right after the Invoke returns and
						// before any other AddTreeNode call.
						TreeNode tnTemp = currentTreeNode;
						// The node is added before the file is opened. If OpenSourceFile returns
						// false, the node stays with image 23 and gets no child.
						bool bFile = OpenSourceFile(tnTemp, strTemp, true);
						if (bFile)
						{
							SetNodeIcon(tnTemp);
							// The literal has no '/', so AddPathNodes adds one child with that
							// exact text under the file node and does not expand the file node.
							AddPathNodes("strSourceDirectory", tnTemp);
						}
					}
					else
					{
						// A file without a known extension is sniffed instead. It counts as a
						// database only if its first line begins with one of the two headers.
						bool bDatabase = false;
						try
						{
							System.IO.StreamReader SR = null;
							SR = new System.IO.StreamReader(strTemp);
							if (SR != null)
							{
								//Read the first line of text
								string line1 = SR.ReadLine();
								// IndexOf(...) == 0 requires the header at the very start of the
								// line. A file that cannot be opened or read leaves bDatabase
								// false, because the empty catch swallows the error.
								if (line1 != null && (line1.IndexOf("SQLite format 3") == 0 || line1.IndexOf("/**/PRAGMA foreign_keys") == 0))
								{
									bDatabase = true;
								}
								//close the file
								SR.Close();
							}
						}
						catch
						{
						}
						if (bDatabase)
						{
							string strName = String.Empty;
							int index1 = strTemp.ToString().LastIndexOf(Path.DirectorySeparatorChar);
							if (index1 != -1)
							{
								strName = strTemp.ToString().Substring(index1 + 1);
							}
							this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, strName, 23, 23 });
							TreeNode tnTemp = currentTreeNode;
							bool bFile = OpenSourceFile(tnTemp, strTemp, true);
							if (bFile)
							{
								SetNodeIcon(tnTemp);
								AddPathNodes("strSourceDirectory", tnTemp);
							}
						}
					}
				}
				strTemp = String.Empty;
				// strOtherFiles is reused for this level's subfolders. A subfolder gets a node
				// only if a store is found somewhere below it.
				strOtherFiles = Directory.GetDirectories(path, "*", SearchOption.TopDirectoryOnly);
				for (int iCtr = 0; iCtr < strOtherFiles.Length; iCtr++)
				{
					if (isCancelled)
						break;
					strTemp = strOtherFiles[iCtr];
					string strName = String.Empty;
					int index1 = strTemp.ToString().LastIndexOf(Path.DirectorySeparatorChar);
					if (index1 != -1)
					{
						strName = strTemp.ToString().Substring(index1 + 1);
					}
					string[] strSubFolderFiles = new string[0];
					bool bScanFolder = false;
					try
					{
						// Lists every file at any depth below the subfolder. The list is used only
						// to decide whether the subfolder deserves a node.
						strSubFolderFiles = Directory.GetFiles(strTemp, "*", SearchOption.AllDirectories);
					}
					catch (UnauthorizedAccessException)
					{
						// A folder below cannot be read, so the whole listing fails: this folder
						// is then scanned level by level, like any other.
						bScanFolder = true;
					}
					// An empty subfolder with no access error is skipped entirely.
					if (strSubFolderFiles.Length > 0 || bScanFolder)
					{
						// The search stops at the first matching file. Non-matching files are each
						// opened to read their first line, so the cost grows with the number of
						// files below.
						for (int iIndex = 0; iIndex < strSubFolderFiles.Length; iIndex++)
						{
							string strName1 = strSubFolderFiles[iIndex];
							if (strName1.ToLower().EndsWith(".box") ||
								strName1.ToLower().EndsWith(".mbx") ||
								strName1.ToLower().EndsWith(".pst") ||
								strName1.ToLower().StartsWith(".box"))
							{
								bScanFolder = true;
								break;
							}
							else
							{
								bool bDatabase = false;
								try
								{
									System.IO.StreamReader SR = null;
									SR = new System.IO.StreamReader(strName1);
									if (SR != null)
									{
										//Read the first line of text
										string line1 = SR.ReadLine();
										if (line1 != null && (line1.IndexOf("SQLite format 3") == 0 || line1.IndexOf("/**/PRAGMA foreign_keys") == 0))
										{
											bDatabase = true;
										}
										//close the file
										SR.Close();
									}
								}
								catch
								{
								}
								if (bDatabase)
								{
									bScanFolder = true;
									break;
								}
							}
						}
						if (bScanFolder)
						{
							// Adds the folder node with image 22, then recurses with that node as
							// the new parent, taking currentTreeNode straight after the Invoke.
							this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, strName, 22, 22 });
							TreeNode tnTemp = currentTreeNode;
							ScanDirectory(strTemp, tnTemp);
						}
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Splits path on '/' and adds one tree level per segment, reusing an existing child with
		/// the same key. Each call handles one segment and recurses for the rest. For Inbox/Work,
		/// Inbox (image 3) goes under tn, the path becomes Work, and that is added under Inbox. Any
		/// error stops silently.
		/// </summary>
		private void AddPathNodes(string path, System.Windows.Forms.TreeNode tn)
		{
			try
			{
				string fullString = String.Empty;
				bool bTokenString = true;
				while (bTokenString)
				{
					int iIndex = path.IndexOf('/', 0);
					if (iIndex != -1)
					{
						bTokenString = true;
						fullString = path.Substring(0, iIndex);
					}
					else
					{
						bTokenString = false;
						fullString = path;
					}
					string strName = fullString;
					int iTreeImageIndex = 22;
					// The checks run in order and the first match wins. Any segment containing
					// "new", such as News, gets image 3. Sent Items gets 17, and a name matching
					// nothing keeps 22.
					if (strName.ToLower().Trim().Contains("new") ||
						strName.ToLower().Trim().Contains("new mail") ||
						strName.ToLower().Trim().Contains("new messages") ||
						strName.ToLower().Trim().Contains("inbox"))
					{
						iTreeImageIndex = 3;
					}
					else if (strName.ToLower().Trim().Contains("contacts"))
					{
						iTreeImageIndex = 2;
					}
					else if (strName.ToLower().Trim().Contains("drafts"))
					{
						iTreeImageIndex = 4;
					}
					else if (strName.ToLower().Trim().Contains("deleted"))
					{
						iTreeImageIndex = 5;
					}
					else if (strName.ToLower().Trim().Contains("spam"))
					{
						iTreeImageIndex = 8;
					}
					else if (strName.ToLower().Trim().Contains("sent"))
					{
						iTreeImageIndex = 17;
					}
					else if (strName.ToLower().Trim().Contains("task"))
					{
						iTreeImageIndex = 13;
					}
					else if (strName.ToLower().Trim().Contains("journal"))
					{
						iTreeImageIndex = 18;
					}

					System.Windows.Forms.TreeNode tnTemp = null;
					// Checking the key first keeps repeated paths from creating duplicate
					// siblings.
					if (!tn.Nodes.ContainsKey(strName))
					{
						this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, strName, iTreeImageIndex, iTreeImageIndex });
						tnTemp = currentTreeNode;
						// The parent is expanded for every segment except the marker child added
						// after opening a file.
						if (strName != "strSourceDirectory")
						{
							ExpandNode(tn);
						}
					}
					else
						tnTemp = tn.Nodes[strName];
					if (bTokenString)
					{
						// Drops the segment and its slash. With a trailing slash, as in A/, the
						// remainder is empty and the loop ends after A.
						path = path.Remove(0, iIndex + 1);
						if (path.Length > 0)
						{
							AddPathNodes(path, tnTemp);
							return;
						}
						bTokenString = false;
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Recreates an empty "libs" folder under tempRootFolder, then builds the tree: a machine
		/// root, a source-directory node, then the scanned folder or the files picked in the
		/// dialog.
		/// </summary>
		public void FillTree()
		{
			// "libs" is appended with no separator, so tempRootFolder must already end with one.
			string tmpPSTFolder = tempRootFolder;
			tmpPSTFolder += "libs";
			//Creat a temporary directory to store the PST file
			try
			{
				if (!Directory.Exists(tmpPSTFolder))
				{
					Directory.CreateDirectory(tmpPSTFolder);
				}
				else
				{
					// An existing folder is deleted with its contents and recreated, so each fill
					// starts with an empty folder. Failures here are ignored and the fill goes on.
					Directory.Delete(tmpPSTFolder, true);
					Directory.CreateDirectory(tmpPSTFolder);
				}
			}
			catch { }
			try
			{
				ignoredNodes.Clear();
				// useChosenFiles is set by the browse dialog. When it is false, the folder typed
				// in searchTextBox is scanned instead of using chosen files.
				if (!useChosenFiles)
				{
					// A null parent makes the machine-name node a top-level root. The
					// source-directory node is then added under it.
					this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { null, 
						System.Environment.MachineName, 21, 21 });
					TreeNode tn = currentTreeNode;
					this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, 
						strSourceDirectory, 0, 0 });
					tn = currentTreeNode;
					// In this branch strSourceDirectory is only the node's label. The scan reads
					// the path typed in searchTextBox.
					ScanDirectory(searchTextBox.Text, tn);
					RefreshTreeView();
				}
				else
				{
					string fileName = String.Empty;
					string[] strTemp = importFileDialog.FileNames;
					int len = strTemp.Length;
					if (strTemp.Length > 0)
					{
						// The directory of the first chosen file becomes strSourceDirectory. If
						// that path has no separator, no nodes are added, but lastFolderPath is
						// still set and the view is refreshed.
						int istrAt1 = strTemp[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (istrAt1 != -1)
						{
							strSourceDirectory = strTemp[0].ToString().Substring(0, istrAt1);
							this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { null, 
								System.Environment.MachineName, 21, 21 });
							TreeNode tn = currentTreeNode;
							this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, 
								strSourceDirectory, 0, 0 });
							tn = currentTreeNode;

							for (int iCtr = 0; iCtr < len; iCtr++)
							{
								fileName = strTemp[iCtr];
								string strDbName = String.Empty;
								int index1 = fileName.ToString().LastIndexOf(Path.DirectorySeparatorChar);
								if (index1 != -1)
								{
									strDbName = fileName.ToString().Substring(index1 + 1);
								}
								// Names longer than five characters ending in .nsf lose that text.
								// For example, mail.nsf becomes mail. Replace removes every .nsf
								// occurrence, not only the last.
								if (strDbName.Length > 5)
								{
									string strExtension = strDbName.Substring(strDbName.Length - 4, 4);
									if (strExtension == ".nsf")
										strDbName = strDbName.Replace(".nsf", "");
								}
								this.folderTree.Invoke(new AddTreeNodeHandler(AddTreeNode), new object[] { tn, 
									strDbName, 23, 23 });
								TreeNode tnTemp = currentTreeNode;
								bool bFilePresent = OpenSourceFile(tnTemp, fileName, true);
								if (bFilePresent)
								{
									SetNodeIcon(tnTemp);
									AddPathNodes("strSourceDirectory", tnTemp);
								}
							}
						}
						lastFolderPath = strTemp[0];
						RefreshTreeView();
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// Adds a child keyed by ParentFolder and shown as value, picks its image from the name or
		/// the folder's container class, and records the name and full path in folderInfoList. An
		/// empty value adds nothing. An exception after the Add leaves the node without a list
		/// entry.
		/// </summary>
		public void AddNode(string ParentFolder, System.Windows.Forms.TreeNodeCollection nodes, string value, Aspose.Email.Storage.Pst.FolderInfo folderInfo)
		{
			try
			{
				if (value.Length > 0)
				{
					System.Windows.Forms.TreeNode tn = nodes.Add(ParentFolder, value);
					if (value.ToLower().Trim().Contains("inbox") ||
						folderInfo.ContainerClass.IndexOf("General", 0) == 0)
					{
						// Add appends, so nodes[nodes.Count - 1] is the node just created. The
						// first matching branch sets its image.
						nodes[nodes.Count - 1].ImageIndex = 3;
					}
					else if (value.ToLower().Trim().Contains("drafts"))
					{
						nodes[nodes.Count - 1].ImageIndex = 4;
					}
					else if (value.ToLower().Trim().Contains("deleted"))
					{
						nodes[nodes.Count - 1].ImageIndex = 5;
					}
					else if (value.ToLower().Trim().Contains("spam"))
					{
						nodes[nodes.Count - 1].ImageIndex = 8;
					}
					else if (value.ToLower().Trim().Contains("contacts") || folderInfo.ContainerClass == "IPF.Note.SMIME.SignedEncrypt")
					{
						nodes[nodes.Count - 1].ImageIndex = 2;
					}
					else if (value.ToLower().Trim().Contains("inbox"))
					{
						nodes[nodes.Count - 1].ImageIndex = 14;
					}
					else if (value.ToLower().Trim().Contains("sent"))
					{
						nodes[nodes.Count - 1].ImageIndex = 17;
					}
					else if (value.ToLower().Trim().Contains("journal"))
					{
						nodes[nodes.Count - 1].ImageIndex = 18;
					}
					else if (value.ToLower().Trim().Contains("task"))
					{
						nodes[nodes.Count - 1].ImageIndex = 9;
					}
					else if (value.ToLower().Trim().Contains("task"))
					{
						nodes[nodes.Count - 1].ImageIndex = 13;
					}
					else if (value.ToLower().Trim().Contains("conversation action settings"))
					{
						nodes[nodes.Count - 1].ImageIndex = 6;
					}
					FolderInfoClass folderInfoClass = new FolderInfoClass();
					folderInfoClass.FolderName = value;
					folderInfoClass.Parent = folderInfo.RetrieveFullPath();
					folderInfoList.Add(folderInfoClass);
				}
			}
			catch { }
		}
		/// <summary>
		/// Re-invokes itself on the form's thread when called from the worker. Otherwise it resets
		/// the scan state, sorts the tree, and selects and expands the first root.
		/// </summary>
		private void RefreshTreeView()
		{
			try
			{
				if (!this.folderTree.InvokeRequired)
				{
					this.actionButton2.Visible = false;
					// Clearing isCancelled here lets the next scan run after a cancelled one.
					isCancelled = false;
					this.credentialsGroup.Visible = false;
					this.folderTree.Sort();
					if (this.folderTree.Nodes.Count > 0)
					{
						lastFolderPath = this.folderTree.Nodes[0].FullPath;
						this.folderTree.SelectedNode = this.folderTree.Nodes[0];

						this.folderTree.Focus();
						// The inner catch covers a root with no children, where FirstNode is null
						// and Expand throws.
						try
						{
							this.folderTree.SelectedNode.Expand();
							TreeNode tn = this.folderTree.SelectedNode.FirstNode;
							tn.Expand();
						}
						catch
						{
						}
					}
					else
					{
						// With an empty tree, lastFolderPath falls back to the source directory.
						lastFolderPath = strSourceDirectory;
						this.folderTree.ExpandAll();
						this.folderTree.Focus();
					}
				}
				else
				{
					RefreshTreeDelegate cm = new RefreshTreeDelegate(RefreshTreeView);
					this.Invoke(cm, new object[] { });
				}
			}
			catch
			{
			}
		}
		private void OnFillTreeDoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				FillTree();
			}
			catch
			{
			}
		}
		private void OnBrowseClick(object sender, EventArgs e)
		{
			try
			{
				// The folder list is emptied before each browse, whatever the dialog result.
				folderInfoList.Clear();
				DialogResult dr = this.importFileDialog.ShowDialog();
				if (dr != DialogResult.Cancel)
				{
					// Any result other than Cancel switches FillTree to the chosen-files branch.
					// Nothing in this handler switches it back.
					useChosenFiles = true;
					string[] strTemp = importFileDialog.FileNames;
					int len = strTemp.Length;
					if (len > 0)
					{
						int istrAt1 = strTemp[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if (istrAt1 != -1)
						{
							string strDisplayName = strTemp[0].Substring(0, istrAt1);
							searchTextBox.Text = strDisplayName;
						}
					}
				}
			}
			catch
			{
				this.credentialsGroup.Visible = false;
			}
		}

		private void OnStopScanClick(object sender, EventArgs e)
		{
			string strText = "The work is not finished. Are you sure you want to cancel this job?";
			MessageBoxButtons btn = MessageBoxButtons.YesNo;
			// Answering No clears the flag again, so the scan goes on.
			DialogResult dr = MessageBox.Show(strText, messageBoxCaption, btn, MessageBoxIcon.Question);

			if (dr == DialogResult.Yes)
				isCancelled = true;
			else
				isCancelled = false;
		}
		private void OnPstSplitChanged(object sender, EventArgs e)
		{
			// Only the selected position is stored. Its meaning is up to the code that reads
			// pstSplitIndex.
			pstSplitIndex = pstSplitComboBox.SelectedIndex;
		}
		private void OnSplitPstCheckedChanged(object sender, EventArgs e)
		{
			// The split-size choice can be changed only while splitting is checked.
			if (splitPstCheckBox.Checked)
				pstSplitComboBox.Enabled = true;
			else
				pstSplitComboBox.Enabled = false;
		}
		private void OnPlaceholderClick(object sender, EventArgs e)
		{
		}
		private void OpenHelpLink(object sender, EventArgs e)
		{
			// Passes the help address to Process.Start, which hands it to the system's default
			// handler.
			System.Diagnostics.Process.Start("https://docs.example/index.php?title=PST_Migrator#Tutorials");
		}
		private void OnSpacerClick(object sender, EventArgs e)
		{
		}
		private void OnSecondComboChanged(object sender, EventArgs e)
		{
			// Stores only the selected position of the format combo box.
			formatIndex = formatComboBox.SelectedIndex;
		}
		private void OnNormalizeNamesCheckedChanged(object sender, EventArgs e)
		{
			// The format choice is enabled only while name normalizing is checked.
			if (normalizeNamesCheckBox.Checked)
				formatComboBox.Enabled = true;
			else
				formatComboBox.Enabled = false;
		}
		private void OnFooterLoad(object sender, EventArgs e)
		{
		}
		private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Reacts only to data rows in the third column. The row index is kept in the menu's
			// Tag so the menu's handlers know which row was clicked.
			if (e.RowIndex >= 0 && e.ColumnIndex == 2)
			{
				accountMenu.Tag = e.RowIndex;
				accountMenu.Show(Cursor.Position);
			}
		}
		private void OnStartProcessClick(object sender, EventArgs e)
		{
			bool bCheck = true;
			displayItems.Clear();
			foreach (DataGridViewRow dr in mappingGrid.Rows)
			{
				try
				{
					// A row whose second cell is null throws here, and that row is skipped.
					string strOne = (dr.Cells[1].Value).ToString();
					try
					{
						// Drops everything up to the first backslash, then every "...." and any
						// remaining backslashes. For example, PC\....Inbox becomes Inbox.
						int istrAt1 = strOne.IndexOf("\\", 0);
						if (istrAt1 != -1)
						{
							strOne = strOne.Remove(0, istrAt1 + 1);
							strOne = strOne.Replace("....", "");
							strOne = strOne.Replace("\\", "");
						}
					}
					catch
					{
					}
					displayItems.Add(strOne);
					// bCheck stays true only if every readable row yields the marker name, or the
					// grid has no usable rows. In that case the user is asked to pick a folder
					// first.
					if (strOne != "strSourceDirectory")
						bCheck = false;
				}
				catch
				{
				}
			}
			if (bCheck)
			{
				string strText = "Please first select a folder on the left side, then click on 'Check Archiving' button above.";
				MessageBoxButtons btn = MessageBoxButtons.OK;
				MessageBox.Show(strText, messageBoxCaption, btn, MessageBoxIcon.Exclamation);
			}
			else
			{
				exportButton.Enabled = false;
				mainTabs.SelectedIndex = 0;
				// outputKind chooses the action: 24 starts the worker thread, 25 or 26 start
				// the Exchange thread, and any other value starts a conversion only when the
				// anonymous option is visible and checked.
				if (outputKind == 24)
				{
					StartWorkerThread();
				}
				else if (outputKind == 25 || outputKind == 26)
				{
					StartExchangeThread();
				}
				else if (anonymousCheckBox.Checked && anonymousCheckBox.Visible)
				{
					// With the anonymous option active, an unchecked auth option runs the
					// conversion worker and a checked one runs StartConversion.
					if (!authOptionCheckBox.Checked)
						StartConversionWorker();
					else
						StartConversion();
				}
			}
		}
		private void ResetResultView(object sender, EventArgs e)
		{
			mainTabs.SelectedIndex = 0;
			progressBar.Visible = false;
			statusLabel2.Visible = false;
			statusLabel2.Text = "";
			// Puts the result tab back to its start state: progress display hidden, account and
			// output controls hidden, credential fields shown and enabled.
			notesFormName = "Run Google Migration";
			accountCombo.Enabled = false;
			accountCombo.Visible = false;
			filterLabel.Visible = false;
			outputPathLabel.Visible = false;
			outputPathTextBox.Visible = false;
			browseButton2.Visible = false;
			accountLabel.Visible = true;
			credentialsTextBox.Visible = true;
			// outputKind 24 needs no password, so the password label and box are hidden only for
			// that kind.
			if (outputKind == 24)
			{
				passwordLabel2.Visible = false;
				passwordTextBox.Visible = false;
			}
			else
			{
				passwordLabel2.Visible = true;
				passwordTextBox.Visible = true;
			}
			credentialsTextBox.Enabled = true;
			passwordTextBox.Enabled = true;
			fileNameTextBox.Enabled = true;
			domainTextBox.Enabled = true;
			actionButton.Text = "required";
		}

	}
}
