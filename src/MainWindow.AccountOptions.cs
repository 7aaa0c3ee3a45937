/*
 * Handles option changes on the main window's account and mapping screens. Several handlers switch
 * credential, host, password and directory fields between shown and hidden. Two handlers open a
 * modal dialog, for a batch target or a user search, and copy its results into form-level state.
 * The batch handler puts the first email/password pair into the credential boxes and then calls
 * NextStepClicked. The search handler builds entries of the form "name  ( 'account' )" in
 * displayItems, which become context-menu items and pre-fill the account column of mappingGrid,
 * with one row per source mailbox name.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Drawing.Imaging;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using Microsoft.Identity.Client;
using Syncfusion.Licensing;



namespace WelneLix
{
    public partial class MainWindow : Form
    {
      
       


		/// <summary>
		/// When the anonymous box is both ticked and shown, the single-credential fields are hidden
		/// and a BatchModeTarget dialog collects the account lists before the step advances; in
		/// every other case the hidden fields are shown again.
		/// </summary>
		private void OnUseCustomServerChanged(object sender, EventArgs e)
		{
			
				if(anonymousCheckBox.Checked && anonymousCheckBox.Visible)
				{
					
					
					credentialsTextBox.Visible = false;
					passwordTextBox.Visible=false;
					accountLabel.Visible=false;
					passwordLabel2.Visible=false;
					// The host and port fields are shown or hidden only when outputKind is 27.
					if(outputKind==27)
					{
						fileNameTextBox.Visible=false;
						domainTextBox.Visible=false;
						hostLabel.Visible=false;
						domainLabel.Visible = false;
					}
					
					BatchModeTarget frmBatchTarget=new BatchModeTarget(outputKind);
                    // Any exception while setting the caption is swallowed, so the dialog still
                    // opens.
                    try
                    {
                        frmBatchTarget.strMessageBoxCaption = messageBoxCaption;
                    }
                    catch { }
					frmBatchTarget.ShowDialog();
					// Any button other than 2 cancels the flow by unticking the box, and only
					// button 2 copies the dialog's results into the form.
					if(frmBatchTarget.iButtonPressed != 2)
						anonymousCheckBox.Checked=false;
					else
					{
						if(outputKind==27)
						{
							fileNameTextBox.Text=frmBatchTarget.strHost;
							domainTextBox.Text=frmBatchTarget.strPortNo;
						}

					// The full lists are kept in batchEmailIds and batchPasswords, and only entry
					// 0 goes into the visible boxes before NextStepClicked runs with the same
					// sender and event args.
					batchEmailIds = frmBatchTarget.strSourceEmailID;
					batchPasswords = frmBatchTarget.strSourcePwd;


					credentialsTextBox.Text = batchEmailIds[0];
					passwordTextBox.Text = batchPasswords[0];

					NextStepClicked(sender,e);

					}
				
				}
				else
				{
					credentialsTextBox.Visible = true;
					passwordTextBox.Visible=true;
					accountLabel.Visible=true;
					passwordLabel2.Visible=true;
					if(outputKind==27)
					{
						fileNameTextBox.Visible=true;
						domainTextBox.Visible=true;
						hostLabel.Visible=true;
						domainLabel.Visible = true;
					}
				}
				
			
		}

		private void OnSearchMailsChanged(object sender, EventArgs e)
		{
			List<string> accountsSelected = new List<string>();
			List<string> userNames = new List<string>();

			// if Search All UserMailboxes is selected, show GUI to select users
			if(searchMailsCheckBox.Checked)
			{
				// The box is unticked straight away, so it works as a one-shot trigger rather than
				// a lasting setting.
				searchMailsCheckBox.Checked = false;
				SearchMails objsreachmail = new SearchMails(contacts, outputKind);
                try
                {
                    objsreachmail.strMessageBoxCaption = messageBoxCaption;
                    objsreachmail.iListViewSelectedIndex = outputKind;
                }
                catch { }
				objsreachmail.ShowDialog();
			
				
			
				// Any result other than button 2 returns early and leaves the grid, list and menu
				// as they were.
				if(objsreachmail.iButtonPressed==2)
				{
					// Grid rows, pick items and menu entries are cleared before refilling, so
					// repeated selections do not stack. Row p below then lines up with
					// sourceMailboxNames[p].
					mappingGrid.Rows.Clear();
					displayItems.Clear();
					accountMenu.Items.Clear();
					

					userNames = objsreachmail.strUserName;
					accountsSelected = objsreachmail.strAccountsSelected;

					// userNames and accountsSelected are paired by index, and the count of
					// userNames sets the number of passes.
					for(int i=0;i<userNames.Count;i++)    
					{
						try
						{
							string strAccount=accountsSelected[i];
							string strUser = userNames[i];
							// Entries read as name, two spaces, then the account in quotes, e.g.
							// "Ann  ( 'acct1' )". A pair whose index is past the end of accountsSelected
							// throws and is skipped.
							string strEntry = strUser + "  ( '" + strAccount  + "' )";
							displayItems.Add(strEntry);
						}
						catch{}
					
					}
				}

				else
					return;
			}
			else
				return;

			// Search all mailboxes on server
			if(displayItems.Count==0)
			{
				int iCount = 0;
				for(int i=0; i < contacts.Length; i++)
				{
					try
					{
						string stremailid = ((Aspose.Email.MailAddress)contacts[i].EmailAddresses[0] ).Address;
						if(stremailid.IndexOf("SMTP:",0,StringComparison.OrdinalIgnoreCase)==0)
						{
							if(contacts[i].EmailAddresses.Count>1)
							{
								stremailid = ((Aspose.Email.MailAddress)contacts[i].EmailAddresses[1] ).Address;
							}
						}

						ListViewItem item1 = new ListViewItem();
                        
						string[] wordlist = stremailid.Split(new Char [] {','});
						string strEntry = contacts[i].DisplayName + "  ( '" + wordlist[0] + "' )";
						displayItems.Add(strEntry);

					}
					catch{}
				}
			}

			// Hides the progress display, switches to tab index 2 and enables export.
			statusLabel2.Visible=false;
			statusLabel2.Text="";
			progressBar.Visible=false;
			mainTabs.SelectedIndex = 2;
		  
			exportButton.Enabled = true;

			for(int p=0;p < sourceMailboxNames.Count;p++)    
			{
				try
				{
					// Each new row starts with the mailbox name, the placeholder "Select Account"
					// and "Start".
					mappingGrid.Rows.Add();   
					this.mappingGrid.Rows[p].Cells[0].Value = sourceMailboxNames[p];   
					this.mappingGrid.Rows[p].Cells[1].Value = "Select Account";     
					mappingGrid.Rows[p].Cells[2].Value = "Start";  
				}
				catch{}
			}

			ToolStripMenuItem accountname = null;
			for(int i=0;i<displayItems.Count;i++)
			{
				try
				{
					// Every menu item is wired to OnContextMenuItemClick, and menu order follows
					// displayItems.
					accountname = (ToolStripMenuItem)accountMenu.Items.Add(displayItems[i]);                                    
				accountname.Click += new EventHandler(OnContextMenuItemClick);
				}
				catch{}
			}

			// select the matching mailbox for each user automatically
			for(int i = 0; i < sourceMailboxNames.Count; i++ )    
			{
				try
				{
					String strheaderuser= sourceMailboxNames[i];
					for(int j=0;j < displayItems.Count;j++)    
					{
						try
						{
						// A row first looks for an entry containing the full name, case-sensitive
						// and then case-insensitive. The first hit fills the row and ends the
						// search for that row.
						if(displayItems[j].Contains(sourceMailboxNames[i]))
						{
							this.mappingGrid.Rows[i].Cells[1].Value = displayItems[j];   
							break;
						}
						else if(displayItems[j].IndexOf(sourceMailboxNames[i],0,StringComparison.OrdinalIgnoreCase)!=-1)
						{
							this.mappingGrid.Rows[i].Cells[1].Value = displayItems[j];   
							break;
						}
						else 
						{
							string strname=strheaderuser;
							int pos = strname.IndexOf('@');
							if(pos == -1)
								pos = strname.IndexOf('.');
							if(pos!=-1)
							{
								strname = strname.Substring(0,pos);
								if(displayItems[j].Contains(strname))
								{
									this.mappingGrid.Rows[i].Cells[1].Value = displayItems[j];   
								
								}
								else if(displayItems[j].IndexOf(strname,0,StringComparison.OrdinalIgnoreCase)!=-1)
								{
									this.mappingGrid.Rows[i].Cells[1].Value = displayItems[j];   
								
								}
							}
						}
						}
						catch{}
					}
				}
				catch{}
			}
			

		}

		/// <summary>
		/// Keeps headerOptionCheckBox ticked exactly when flattenFoldersCheckBox is ticked.
		/// </summary>
		private void OnSelectAllChanged(object sender, EventArgs e)
		{
			if(flattenFoldersCheckBox.Checked)
			{
				headerOptionCheckBox.Checked = true;
			}
			else
			{
				headerOptionCheckBox.Checked = false;
			}

		}

		/// <summary>
		/// Ticking createIndexCheckBox hides the auth option and the password fields. Unticking
		/// shows them again, clears the passwordLabel2 text and resets both info label texts. The
		/// ticked branch leaves all label texts unchanged.
		/// </summary>
		private void OnHideAuthChanged(object sender, EventArgs e)
		{
			if(createIndexCheckBox.Checked)
			{
				authOptionCheckBox.Visible = false;
				passwordLabel2.Visible = false;
				passwordTextBox.Visible = false;
				authInfoLabel.Visible = true;
				authDetailLabel.Visible = true;
			}
			else
			{
				authOptionCheckBox.Visible = true;
				passwordLabel2.Visible = true;
				passwordTextBox.Visible = true;
				passwordLabel2.Text = "";
				authDetailLabel.Visible = true;
				authInfoLabel.Visible = true;
			
				// The detail label's text depends on whether outputKind is 28.
				if(outputKind==28)
					authDetailLabel.Text="IP Address";
				else
					authDetailLabel.Text="Profile Mailbox";

				authInfoLabel.Visible = true;
				authInfoLabel.Text = "Temp Directory";
			}
		}

		/// <summary>
		/// Adds rootNode and expands it and its first child, so rootNode must have at least one
		/// child or Nodes[0] throws.
		/// </summary>
		private void AddRootNode ()
		{

			folderTree.Nodes.Add(rootNode);
			folderTree.Nodes[0].Expand ();
			folderTree.Nodes[0].Nodes[0].Expand ();
		}

		/// <summary>
		/// Shows a MessageBox whose owner is a hidden form marked TopMost.
		/// </summary>
		public static class TopMostMessageBox
		{
			/// <summary>
			/// The shorter overloads default to an empty title and an OK button only.
			/// </summary>
			public static DialogResult Show(string message)
			{
				return Show(message, string.Empty, MessageBoxButtons.OK);
			}

			public static DialogResult Show(string message, string title)
			{
				return Show(message, title, MessageBoxButtons.OK);
			}

			public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
			{
				// The owner is a 1x1 form placed manually, using coordinates taken from the
				// virtual screen bounds.
				Form topmostForm = new Form();
				topmostForm.Size = new Size(1, 1);
				topmostForm.StartPosition = FormStartPosition.Manual;
				Rectangle rect = SystemInformation.VirtualScreen;

				// Move the form off-screen so it cannot be seen.
				topmostForm.Location = new Point(
					rect.Bottom + 10,
					rect.Right + 10);

				topmostForm.Show();
				// Make sure it's the last window displayed. This has no effect
				// on the actual modal dialog, since it hasn't been shown yet.
				topmostForm.Focus();
				topmostForm.BringToFront();
				// Assign topmost as the owner of the MessageBox. This
				// actually makes the messagebox owned by the form, but
				// seems to work for display purposes.
				topmostForm.TopMost = true;
				DialogResult returnval = MessageBox.Show(topmostForm, message, title, buttons);
				// The owner form is disposed once MessageBox.Show returns, so each call creates
				// and discards its own form.
				topmostForm.Dispose();   // clean-up
				return returnval;
			}
		}

	}

}
