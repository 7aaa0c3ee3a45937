/*
 * Worker threads report progress through these form methods, which run all control updates on the
 * UI thread. Each method checks InvokeRequired and, when called from another thread, calls itself
 * again through the form's Invoke. ShowProgress drives the mapping step. Code 0 clears the grid,
 * the destination list and the context menu, then sets the column header from outputKind. Code
 * 1 adds one row per sourceMailboxNames entry, fills accountMenu with destination names and preselects a
 * destination for each row by substring matching. The other methods set status texts, tree node
 * icons and expansion, the busy label and the output path box, and ApplyLicenses registers each
 * component and then sets default connection values.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using Aspose.Email;
using Aspose.Email.PersonalInfo;
using Syncfusion.Licensing;
using Resources;

namespace WelneLix
{
	/// <summary>
	/// Main Class to handel all operations
	/// </summary>
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Subscribe to the "SelectedIndexChanged" Event
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="e"></param>
		private void OnAccountComboChanged(object ob, System.EventArgs e)
		{
			// ComboBox reports -1 when nothing is selected, and that value is stored unchanged in
			// accountIndex.
			accountIndex = accountCombo.SelectedIndex;
		}

		/// <summary>
		/// Updates the Progress bar as per value its receives
		/// </summary>
		/// <param name="iProgressValue"></param>
		private void ShowProgress(int iProgressValue)
		{
			try
			{
				// All controls on the form share the UI thread, so this check decides the
				// marshalling for the whole method; Invoke is synchronous, so the worker waits
				// until the UI thread has run the call.
				if (this.filterPanel.InvokeRequired)
				{
					UpdateProgressHandler sl = new UpdateProgressHandler(ShowProgress);
					object[] arg = { iProgressValue };
					this.Invoke(sl, arg);
				}
				else
				{
					progressBar.Visible = true;
					statusLabel2.Visible = true;
					// Zero and negative codes are signals, not positions, so only positive values
					// reach the bar; a value outside the bar's Minimum–Maximum range makes the
					// setter throw, and the outer catch then ends the call before any step below.
					if (iProgressValue > 0)
					{
						progressBar.Value = iProgressValue;
					}
					try
					{
						// Code 0 starts a new load by clearing rows, destination names and menu
						// items, so the row indexes used by code 1 start from zero.
						if (iProgressValue == 0)
						{
							statusLabel2.Visible = true;
							statusLabel2.Text = "Loading... ";
							exportButton.Enabled = false;
							mappingGrid.Rows.Clear();
							displayItems.Clear();
							accountMenu.Items.Clear();
							// The label depends on outputKind: 24 gives the GSuite header, 25
							// or 26 the Exchange header, and any other value relabels the column,
							// the tab and the options group for Gmail.
							if (outputKind == 24)
							{
								mappingGrid.Columns[1].HeaderText = "GSuite Users";
							}
							else if (outputKind == 25 || outputKind == 26)
							{
								mappingGrid.Columns[1].HeaderText = "Exchange Users";
							}
							else
							{
								resultsTab.Text = "Gmail Users";

								mappingGrid.Columns[1].HeaderText = "Gmail Users";
								optionsGroup.Text = "Select the Gmail accounts";
							}
						}
						else if (iProgressValue == 1)
						{
							// Code 1 finishes the load; for outputKind 24 to 26 the
							// destinations come from contacts, otherwise from batchEmailIds.
							if (outputKind == 24 || outputKind == 25 || outputKind == 26)
							{
								List<string> accountsSelected = new List<string>();
								List<string> userNames = new List<string>();

								// With 100 or more contacts, a SearchMails dialog lets the user
								// pick accounts, and its lists are read only when iButtonPressed
								// is 2.
								if (contacts.Length >= 100)
								{
									SearchMails frm = new SearchMails(contacts, outputKind);
									try
									{
										frm.strMessageBoxCaption = messageBoxCaption;
										frm.iListViewSelectedIndex = outputKind;
									}
									catch
									{

									}
									frm.ShowDialog();
									if (frm.iButtonPressed == 2)
									{
										userNames = frm.strUserName;
										accountsSelected = frm.strAccountsSelected;
										// Each item joins strUserName[i] and
										// strAccountsSelected[i] as "name   (account)"; the loop
										// runs over strUserName, and an index missing from the
										// other list is skipped by the catch.
										for (int i = 0; i < userNames.Count; i++)
										{
											try
											{
												String strAccount = accountsSelected[i];
												String strUser = userNames[i];
												String strEntry = strUser + "   (" + strAccount + ")";
												displayItems.Add(strEntry);
											}
											catch
											{
											}
										}
									}
									frm.Dispose();
								}

								// If the dialog was not shown or produced no items, every contact
								// becomes a destination instead.
								if (displayItems.Count == 0)
								{

									for (int i = 0; i < contacts.Length; ++i)
									{
										try
										{
											string str = ((MailAddress)contacts[i].EmailAddresses[0]).Address;

											// An address beginning with UserCN, in any case, is
											// replaced by the contact's second address when one
											// exists.
											if (str.IndexOf("UserCN", 0, StringComparison.OrdinalIgnoreCase) == 0)
											{
												if (contacts[i].EmailAddresses.Count > 1)
												{
													str = ((MailAddress)contacts[i].EmailAddresses[1]).Address;
												}
											}

											string[] strArrUSer = str.Split(',');

											string strEntry = contacts[i].DisplayName + "   (" + strArrUSer[0] + ")";
											displayItems.Add(strEntry);
										}
										catch
										{
										}
									}
								}
								// Removing and reinserting the tab puts resultsTab at index 2
								// wherever it was before, so selecting index 2 shows it.
								this.mainTabs.TabPages.Remove(resultsTab);
								this.mainTabs.TabPages.Insert(2, resultsTab);
								statusLabel2.Visible = false;
								statusLabel2.Text = "";
								progressBar.Visible = false;
								this.mainTabs.SelectedIndex = 2;
								exportButton.Enabled = true;
								// Rows are added in order so that row i holds sourceMailboxNames[i]; the
								// matching loop below depends on this pairing.
								for (int i = 0; i < sourceMailboxNames.Count; ++i)
								{
									try
									{
										mappingGrid.Rows.Add();
										mappingGrid.Rows[i].Cells[0].Value = sourceMailboxNames[i];
										mappingGrid.Rows[i].Cells[1].Value = "Select User";
										mappingGrid.Rows[i].Cells[2].Value = "--";
									}
									catch
									{
									}
								}

								ToolStripMenuItem t = null;
								for (int i = 0; i < displayItems.Count; ++i)
								{
									try
									{
										// Items.Add(string) returns a ToolStripItem, which is cast
										// here so the click handler can be attached.
										t = (ToolStripMenuItem)this.accountMenu.Items.Add(displayItems[i]);
										t.Click += new System.EventHandler(this.OnContextMenuItemClick);
									}
									catch
									{
									}
								}

								// Each source name is tested against every destination: first the
								// full name case-sensitively, then case-insensitively, then only
								// the part before '@', or before the first '.' when there is no
								// '@'. A full-name match breaks the loop, so the first such
								// destination is kept; of the part matches, the last one wins.
								for (int i = 0; i < sourceMailboxNames.Count; ++i)
								{
									try
									{
										string strSourceName = sourceMailboxNames[i];
										for (int j = 0; j < displayItems.Count; ++j)
										{
											try
											{
												string strTarget = displayItems[j];
												if (strTarget.Contains(strSourceName))
												{
													mappingGrid.Rows[i].Cells[1].Value = strTarget;
													break;
												}
												else if (strTarget.IndexOf(strSourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
												{
													mappingGrid.Rows[i].Cells[1].Value = strTarget;
													break;
												}
												else
												{
													string strNamePart = strSourceName;
													int iPartEnd = strNamePart.IndexOf('@');
													if (iPartEnd == -1)
														iPartEnd = strNamePart.IndexOf('.');
													if (iPartEnd != -1)
													{
														strNamePart = strNamePart.Substring(0, iPartEnd);

														if (strTarget.Contains(strNamePart))
														{
															mappingGrid.Rows[i].Cells[1].Value = strTarget;
															continue;
														}
														else if (strTarget.IndexOf(strNamePart, 0, StringComparison.OrdinalIgnoreCase) != -1)
														{
															mappingGrid.Rows[i].Cells[1].Value = strTarget;
															continue;
														}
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
							}
							else
							{
								// This path builds the same tab, rows and menu, but takes the
								// destinations from batchEmailIds.
								this.mainTabs.TabPages.Remove(resultsTab);
								this.mainTabs.TabPages.Insert(2, resultsTab);
								statusLabel2.Visible = false;
								statusLabel2.Text = "";
								progressBar.Visible = false;
								this.mainTabs.SelectedIndex = 2;
								exportButton.Enabled = true;

								for (int i = 0; i < sourceMailboxNames.Count; ++i)
								{
									try
									{
										int rowCount = mappingGrid.Rows.Add();
										mappingGrid.Rows[i].Cells[0].Value = sourceMailboxNames[i];
										mappingGrid.Rows[i].Cells[1].Value = "Select User";
										mappingGrid.Rows[i].Cells[2].Value = "--";

									}
									catch
									{

									}
								}

								ToolStripMenuItem t = null;
								for (int i = 0; i < batchEmailIds.Count; ++i)
								{
									try
									{
										t = (ToolStripMenuItem)this.accountMenu.Items.Add(batchEmailIds[i]);
										t.Click += new System.EventHandler(this.OnContextMenuItemClick);
									}
									catch
									{
									}
								}

								for (int i = 0; i < sourceMailboxNames.Count; ++i)
								{
									try
									{
										String strSourceName = sourceMailboxNames[i];
										for (int j = 0; j < batchEmailIds.Count; ++j)
										{
											try
											{
												// strSourceName is reset on every pass because the fallback
												// below shortens it.
												strSourceName = sourceMailboxNames[i];
												string strTarget = batchEmailIds[j];

												// A full-name match breaks the loop, so the first
												// such destination is kept.
												if (strTarget.Contains(strSourceName))
												{
													mappingGrid.Rows[i].Cells[1].Value = strTarget;
													break;
												}
												else if (strTarget.IndexOf(strSourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
												{
													mappingGrid.Rows[i].Cells[1].Value = strTarget;
													break;
												}
												else
												{

													int iPartEnd = strSourceName.IndexOf('.');
													if (iPartEnd != -1)
													{
														strSourceName = strSourceName.Substring(0, iPartEnd);
														if (strTarget.Contains(strSourceName))
														{
															mappingGrid.Rows[i].Cells[1].Value = strTarget;
														}
														else if (strTarget.IndexOf(strSourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
														{
															mappingGrid.Rows[i].Cells[1].Value = strTarget;
														}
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
							}
						}
						else if (iProgressValue == -1)
						{
							// Code -1 leaves the grid as code 0 cleared it and only shows the
							// no-account message.
							statusLabel2.Visible = true;
							statusLabel2.Text = "No Account Found in selected Mailbox.";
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
		/// Sets the icon of the passed node
		/// </summary>
		/// <param name="node"></param>
		private void SetNodeIcon(TreeNode node)
		{
			try
			{
				if (this.folderTree.InvokeRequired)
				{
					SetNodeIconHandler sl = new SetNodeIconHandler(SetNodeIcon);
					object[] arg = { node };
					this.Invoke(sl, arg);
				}
				else
				{
					// The normal and selected image indexes are set to the same value, so the icon
					// does not change when the node is selected.
					node.ImageIndex = 24;
					node.SelectedImageIndex = 24;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Expands passed node for TreeView
		/// </summary>
		/// <param name="node"></param>
		private void ExpandNode(TreeNode node)
		{
			try
			{
				if (this.folderTree.InvokeRequired)
				{
					ExpandNodeHandler sl = new ExpandNodeHandler(ExpandNode);
					object[] arg = { node };
					this.Invoke(sl, arg);
				}
				else
				{
					node.Expand();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shows or hides the busy label
		/// </summary>
		/// <param name="bShow"></param>
		private void SetBusyVisible(Boolean bShow)
		{
			try
			{
				if (this.filterPanel.InvokeRequired)
				{
					SetBusyVisibleHandler sl = new SetBusyVisibleHandler(SetBusyVisible);
					object[] arg = { bShow };
					this.Invoke(sl, arg);
				}
				else
				{
					if (bShow)
					{
						busyLabel.Visible = true;
					}
					else
					{
						busyLabel.Visible = false;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reports compaction progress: positive values move the bar, and each code maps to a
		/// status text.
		/// </summary>
		private void ReportProgressStatus(int iProgressValue)
		{
			try
			{
				if (this.filterPanel.InvokeRequired)
				{
					SetProgressStatusHandler sl = new SetProgressStatusHandler(ReportProgressStatus);
					object[] arg = { iProgressValue };
					this.Invoke(sl, arg);
				}
				else
				{
					progressBar.Visible = true;
					statusLabel2.Visible = true;
					if (iProgressValue > 0)
					{
						progressBar.Value = iProgressValue;
					}
				}
			}
			catch
			{
			}

			try
			{
				if (statusLabel2.InvokeRequired)
				{
					SetProgressStatusHandler sl = new SetProgressStatusHandler(ReportProgressStatus);
					object[] arg = { iProgressValue };
					this.Invoke(sl, arg);
				}
				else
				{
					if (iProgressValue == -1)
					{
						statusLabel2.Visible = true;
						statusLabel2.Text = "Check Mailboxes to start Compaction.";
					}
					else if (iProgressValue == -2)
					{
						statusLabel2.Visible = true;
						string str = string.Empty;
						// Code -2 names the mailbox held in currentFolderName.
						str = "Compaction complete for mailbox " + currentFolderName;
						statusLabel2.Text = str;
					}
					else if (iProgressValue == 0)
					{
						statusLabel2.Visible = true;
						statusLabel2.Text = "Mailbox Compaction tool";
					}
					else if (iProgressValue == 1)
					{
						statusLabel2.Visible = true;
						string str1 = string.Empty;
						// For code 1 and other values, the text puts currentFolderName directly
						// before the message and the count; a count of 3 gives "...Mailbox
						// Compaction for 3 mailbox is complete."
						str1 = str1 + currentFolderName + "Mailbox Compaction for " + iProgressValue.ToString() + " mailbox is complete.";
						statusLabel2.Text = str1;
					}
					else
					{
						statusLabel2.Visible = true;
						string str2 = string.Empty;
						str2 = str2 + currentFolderName + "Mailbox Compaction for " + iProgressValue.ToString() + " mailbox is complete.";
						statusLabel2.Text = str2;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		///  Updates the status label and progress bar during migration
		/// </summary>
		/// <param name="iProgressValue"></param>
		private void SetStatusMessage(int iProgressValue)
		{
			try
			{
				if (this.filterPanel.InvokeRequired)
				{
					SetStatusMessageHandler sl = new SetStatusMessageHandler(SetStatusMessage);
					object[] arg = { iProgressValue };
					this.Invoke(sl, arg);
				}
				else
				{
					// In the first block, codes -1 and -2 show a prompt chosen by outputKind
					// and hide the bar, -3 shows a wait message, and any other value shows the bar
					// and moves it only when positive.
					if (iProgressValue == -1)
					{
						statusLabel2.Visible = true;
						// With outputKind 22 a looked-up string replaces the literal prompt.
						if (this.outputKind == 22)
							statusLabel2.Text = StringLookup.Get(20740);
						else
							statusLabel2.Text = "Check Mailboxes to start migration.";
						progressBar.Visible = false;
					}
					else if (iProgressValue == -2)
					{
						statusLabel2.Visible = true;
						if (this.outputKind == 22)
							statusLabel2.Text = "Check Exchange Mails Mailboxes to start migration.";
						else if (this.outputKind == 23)
							statusLabel2.Text = "Check Exchange Public Folder Mailboxes to start migration.";
						else
							statusLabel2.Text = "Check Exchange Admin Mailboxes to start migration.";
						progressBar.Visible = false;
					}
					else if (iProgressValue == -3)
					{
						statusLabel2.Visible = true;
						statusLabel2.Text = "Creating session folder, please wait...";
					}
					else
					{
						progressBar.Visible = true;
						statusLabel2.Visible = true;
						if (iProgressValue > 0)
						{
							progressBar.Value = iProgressValue;
						}
					}
				}
			}
			catch
			{
			}

			// The second block repeats the texts for -1 to -3 and adds folder-creation texts for 0
			// and for counts of 1 and above.
			try
			{
				if (statusLabel2.InvokeRequired)
				{
					SetStatusMessageHandler sl = new SetStatusMessageHandler(SetStatusMessage);
					object[] arg = { iProgressValue };
					this.Invoke(sl, arg);
				}
				else
				{
					if (iProgressValue == -1)
					{
						statusLabel2.Visible = true;
						if (this.outputKind == 22)
							statusLabel2.Text = StringLookup.Get(20740);
						else
							statusLabel2.Text = "Check Mailboxes to start migration.";
						progressBar.Visible = false;
					}
					else if (iProgressValue == -2)
					{
						statusLabel2.Visible = true;
						if (this.outputKind == 22)
							statusLabel2.Text = "Check Exchange Mails Mailboxes to start migration.";
						else if (this.outputKind == 23)
							statusLabel2.Text = "Check Exchange Public Folder Mailboxes to start migration.";
						else
							statusLabel2.Text = "Check Exchange Admin Mailboxes to start migration.";
						progressBar.Visible = false;
					}
					else if (iProgressValue == -3)
					{
						statusLabel2.Visible = true;
						statusLabel2.Text = "Creating session folder, please wait...";
					}
					else if (iProgressValue == 0)
					{
						statusLabel2.Visible = true;
						statusLabel2.Text = "Please wait, creating folders from selected mailboxes...";
					}
					else if (iProgressValue == 1)
					{
						statusLabel2.Visible = true;
						string str = string.Empty;
						str = str + "Folder creation complete for " + " mailbox";
						statusLabel2.Text = str;
					}
					else if (iProgressValue > 1)
					{
						// Counts above 1 appear in the text, so 4 gives "Folder creation complete
						// for 4 mailboxes", while a count of 1 gives the text without a number.
						statusLabel2.Visible = true;
						string str = string.Empty;
						str = str + "Folder creation complete for " + iProgressValue.ToString() + " mailboxes";
						statusLabel2.Text = str;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Registers the licenses of the used components and sets the default connection values
		/// </summary>
		private void ApplyLicenses()
		{
			// Each component is registered in its own try block, so a failure in one leaves the
			// others registered.
			try
			{
				// The license is decoded from Base64 as UTF-8 text, encoded again and wrapped in a
				// MemoryStream for SetLicense; input that is not valid Base64 throws
				// FormatException, and that license is then skipped without notice.
				byte[] licenseData = Convert.FromBase64String("YOUR_ASPOSE_LICENSE_BASE64");
				string licenseText = Encoding.UTF8.GetString(licenseData);
				MemoryStream licenseStream = new MemoryStream(Encoding.UTF8.GetBytes(licenseText));
				new Aspose.Email.License().SetLicense(licenseStream);
			}
			catch
			{
			}

			try
			{
				// MailBee takes its key as a plain string through a global setting, not a stream.
				MailBee.Global.LicenseKey = "YOUR_MAILBEE_LICENSE_KEY";
			}
			catch
			{
			}

			try
			{
				byte[] licenseData = Convert.FromBase64String("YOUR_ASPOSE_LICENSE_BASE64");
				string licenseText = Encoding.UTF8.GetString(licenseData);
				MemoryStream licenseStream = new MemoryStream(Encoding.UTF8.GetBytes(licenseText));
				new Aspose.Pdf.License().SetLicense(licenseStream);
			}
			catch (Exception)
			{
			}

			try
			{
				byte[] licenseData = Convert.FromBase64String("YOUR_ASPOSE_LICENSE_BASE64");
				string licenseText = Encoding.UTF8.GetString(licenseData);
				MemoryStream licenseStream = new MemoryStream(Encoding.UTF8.GetBytes(licenseText));
				new Aspose.Words.License().SetLicense(licenseStream);
			}
			catch (Exception)
			{
			}

			try
			{
				SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
			}
			catch (Exception)
			{
			}

			// These defaults are set even when every license call failed; exchangeUrl,
			// exchangeUserName and lastSetting come from StringLookup entries, and the domain
			// starts empty.
			authorizationCode = "YOUR_AUTHORIZATION_CODE";
			exchangeUrl = StringLookup.Get(24363);
			exchangeUserName = StringLookup.Get(24507);
			exchangeDomain = "";
			lastSetting = StringLookup.Get(24578);
		}

		/// <summary>
		/// Sets the text of the output path box
		/// </summary>
		/// <param name="strText"></param>
		private void SetOutputPathText(string strText)
		{
			try
			{
				if (this.filterPanel.InvokeRequired)
				{
					SetOutputPathTextHandler sl = new SetOutputPathTextHandler(SetOutputPathText);
					object[] arg = { strText };
					this.Invoke(sl, arg);
				}
				else
				{
					outputPathTextBox.Text = strText;
				}
			}
			catch
			{
			}
		}
	}
}
