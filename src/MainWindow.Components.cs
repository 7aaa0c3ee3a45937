/*
 * Builds the main window in code. Put sizes, labels and parents each control. InitializeComponent
 * creates the wizard panels on the first tab, adds the About, Settings and Mapping tabs, and wires
 * their handlers. ShowPage shows the panels of one page at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelneLix
{
	public partial class MainWindow
	{
		private static T Put<T>(Control parent, T c, int x, int y, int w, int h, string text) where T : Control
		{
			c.SetBounds(x, y, w, h);
			if (text != null) c.Text = text;
			parent.Controls.Add(c);
			return c;
		}

		private void InitializeComponent()
		{
			componentContainer = new System.ComponentModel.Container();
			mainTabs = new TabControl(); pstTab = new TabPage(); logTab = new TabPage(); settingsTab = new TabPage(); resultsTab = new TabPage();
			headerPanel = new Panel(); buttonPanel = new Panel(); footerPanel = new Panel(); sourcePanel = new Panel(); treePanel = new Panel();
			destinationPanel = new Panel(); filterPanel = new Panel(); optionsPanel = new Panel(); progressPanel = new Panel(); diagnosticsPanel = new Panel();
			resultsPanel = new Panel(); gridPanel = new Panel(); settingsPanel = new Panel();
			optionsGroup = new GroupBox(); credentialsGroup = new GroupBox();
			rtfOutput = new RichTextBox(); folderTree = new TreeView(); mappingGrid = new DataGridView();
			progressBar = new ProgressBar();
			toDatePicker = new DateTimePicker(); fromDatePicker = new DateTimePicker();
			folderComboBox = new ComboBox(); accountCombo = new ComboBox(); formatComboBox = new ComboBox(); pstSplitComboBox = new ComboBox();
			mboxRadioButton = new RadioButton(); emlRadioButton = new RadioButton();
			websiteLink = new LinkLabel(); supportLink = new LinkLabel(); purchaseLink = new LinkLabel();
			treeImageList = new ImageList(componentContainer); smallImageList = new ImageList(componentContainer); largeImageList = new ImageList(componentContainer);
			folderContextMenu = new ContextMenuStrip(componentContainer); accountMenu = new ContextMenuStrip(componentContainer);
			fileMenuItem = new ToolStripMenuItem(); importMenuItem = new ToolStripMenuItem(); exportMenuItem = new ToolStripMenuItem(); exitMenuItem = new ToolStripMenuItem();
			helpMenuItem = new ToolStripMenuItem(); aboutMenuItem = new ToolStripMenuItem();
			fileMenuSeparator = new ToolStripSeparator(); exitMenuSeparator = new ToolStripSeparator(); exportMenuSeparator = new ToolStripSeparator();
			folderBrowser = new FolderBrowserDialog(); outputFileDialog = new SaveFileDialog(); reportSaveDialog = new SaveFileDialog();
			inputFileDialog = new OpenFileDialog(); importFileDialog = new OpenFileDialog(); configOpenDialog = new OpenFileDialog();
			exportWorker = new System.ComponentModel.BackgroundWorker(); exportWorker2 = new System.ComponentModel.BackgroundWorker(); loadWorker = new System.ComponentModel.BackgroundWorker();
			nameColumn = new DataGridViewTextBoxColumn(); pathColumn = new DataGridViewTextBoxColumn(); removeColumn = new DataGridViewButtonColumn();

			SuspendLayout();
			ClientSize = new Size(780, 580);
			MinimumSize = new Size(796, 619);
			StartPosition = FormStartPosition.CenterScreen;
			Load += OnMainWindowLoad;
			FormClosing += HandleFormClosing;

			for (int i = 0; i < 25; i++) treeImageList.Images.Add(new Bitmap(16, 16));
			smallImageList.ImageSize = new Size(16, 16);
			largeImageList.ImageSize = new Size(32, 32);
			importFileDialog.Multiselect = true;
			folderBrowser.ShowNewFolderButton = true;
			exportWorker2.DoWork += OnProcessDoWork;
			loadWorker.DoWork += OnFillTreeDoWork;
			exportWorker.DoWork += OnLoadSelectedFileDoWork;

			// Form frame: menu, header, tabs, footer buttons.
			MenuStrip menu = new MenuStrip();
			fileMenuItem.Text = "File";
			importMenuItem.Text = "Select files...";
			importMenuItem.Click += OnBrowseClick;
			exportMenuItem.Text = "Export"; exportMenuItem.Visible = false; exportMenuSeparator.Visible = false;
			exitMenuItem.Text = "Exit";
			exitMenuItem.Click += (s, e) => Close();
			fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { importMenuItem, exportMenuSeparator, exportMenuItem, fileMenuSeparator, exitMenuItem });
			helpMenuItem.Text = "Help";
			aboutMenuItem.Text = "Tutorials";
			aboutMenuItem.Click += OpenHelpLink;
			exitMenuSeparator.Visible = false;
			helpMenuItem.DropDownItems.AddRange(new ToolStripItem[] { aboutMenuItem, exitMenuSeparator });
			menu.Items.AddRange(new ToolStripItem[] { fileMenuItem, helpMenuItem });

			mainTabs.Dock = DockStyle.Fill;
			headerPanel.Dock = DockStyle.Top; headerPanel.Height = 44;
			Put(headerPanel, headerLabel = new Label(), 12, 12, 520, 22, "Mailbox conversion").Font = new Font(Font.FontFamily, 11f, FontStyle.Bold);
			Put(headerPanel, statusLabel = new Label(), 560, 14, 200, 20, "").TextAlign = ContentAlignment.TopRight;
			buttonPanel.Dock = DockStyle.Bottom; buttonPanel.Height = 44;
			Put(buttonPanel, actionButton = new Button(), 662, 9, 100, 27, "Next >").Click += NextStepClicked;
			Put(buttonPanel, convertButton = new Button(), 556, 9, 100, 27, "Convert").Visible = false;
			Put(buttonPanel, cancelButton = new Button(), 450, 9, 100, 27, "Cancel").Visible = false;
			Controls.Add(mainTabs); Controls.Add(headerPanel); Controls.Add(buttonPanel); Controls.Add(menu);
			MainMenuStrip = menu;

			pstTab.Text = Resources.StringLookup.Get(4830);
			logTab.Text = "About";
			settingsTab.Text = "Settings";
			resultsTab.Text = "Mapping";
			mainTabs.TabPages.AddRange(new TabPage[] { pstTab, logTab, settingsTab, resultsTab });

			// Page 1: introduction text and the mail client tools.
			rtfOutput.Dock = DockStyle.Fill; rtfOutput.ReadOnly = true; rtfOutput.BackColor = SystemColors.Window;
			footerPanel.Dock = DockStyle.Bottom; footerPanel.Height = 40;
			Put(footerPanel, footerLabel = new Label(), 10, 12, 300, 20, "Mail client tools:");
			Put(footerPanel, nextButton = new Button(), 320, 7, 120, 27, "Run helper").Click += HandleRunToolClick;
			Put(footerPanel, backButton = new Button(), 446, 7, 120, 27, "Help").Click += HandleOpenHelpClick;

			// Page 2: source folder.
			sourcePanel.Dock = DockStyle.Fill;
			Put(sourcePanel, importLabel = new Label(), 16, 20, 700, 20, "Choose the folder that holds the mailbox files.");
			Put(sourcePanel, mailboxLabel = new Label(), 16, 58, 100, 20, "Source folder:");
			Put(sourcePanel, searchTextBox = new TextBox(), 120, 55, 500, 22, null); searchTextBox.ReadOnly = true;
			Put(sourcePanel, browseButton = new Button(), 630, 53, 100, 26, "Browse...").Click += BrowseSourceFolder;
			Put(sourcePanel, serverLabel = new Label(), 16, 95, 300, 20, "").Visible = false;
			Put(sourcePanel, sourceCheckBox = new CheckBox(), 120, 90, 300, 22, "Source option").Visible = false;

			// Page 3: folder tree and the loading box.
			treePanel.Dock = DockStyle.Fill;
			folderTree.Dock = DockStyle.Fill; folderTree.CheckBoxes = true; folderTree.DrawMode = TreeViewDrawMode.OwnerDrawText;
			folderTree.ImageList = treeImageList; folderTree.HideSelection = false;
			folderTree.AfterCheck += OnTreeNodeAfterCheck;
			folderTree.DrawNode += OnDrawTreeNode;
			folderTree.AfterSelect += OnNodeSelecting;
			treeLabel = new Label { Dock = DockStyle.Top, Height = 24, Text = "Select the folders to convert:", TextAlign = ContentAlignment.MiddleLeft };
			credentialsGroup.Dock = DockStyle.Bottom; credentialsGroup.Height = 62; credentialsGroup.Text = "Loading"; credentialsGroup.Visible = false;
			Put(credentialsGroup, loginLabel = new Label(), 10, 18, 560, 18, "");
			Put(credentialsGroup, loginProgressBar = new ProgressBar(), 10, 38, 560, 16, null).Style = ProgressBarStyle.Marquee;
			Put(credentialsGroup, actionButton2 = new Button(), 600, 22, 100, 27, "Stop").Click += OnStopScanClick;
			treePanel.Controls.Add(folderTree); treePanel.Controls.Add(treeLabel); treePanel.Controls.Add(credentialsGroup);

			// Page 4: output kind, destination or account, options and progress.
			destinationPanel.Dock = DockStyle.Top; destinationPanel.Height = 100;
			Put(destinationPanel, destinationLabel = new Label(), 10, 11, 105, 20, "Convert to:");
			Put(destinationPanel, folderComboBox, 120, 8, 300, 22, null).DropDownStyle = ComboBoxStyle.DropDownList;
			for (int i = 0; i <= 30; i++) folderComboBox.Items.Add(i.ToString());
			folderComboBox.SelectedIndexChanged += HandleOutputKindChanged;
			Put(destinationPanel, outputPathLabel = new Label(), 10, 41, 105, 20, "Destination:");
			Put(destinationPanel, outputPathTextBox = new TextBox(), 120, 38, 520, 22, null);
			Put(destinationPanel, browseButton2 = new Button(), 648, 36, 100, 26, "Browse...").Click += BrowseOutputPath;
			Put(destinationPanel, outputPathLabel2 = new Label(), 10, 41, 105, 20, "").Visible = false;
			Put(destinationPanel, accountLabel = new Label(), 10, 41, 105, 20, "Account:");
			Put(destinationPanel, credentialsTextBox = new TextBox(), 120, 38, 260, 22, null);
			Put(destinationPanel, passwordLabel2 = new Label(), 392, 41, 90, 20, "Password:");
			Put(destinationPanel, passwordTextBox = new TextBox(), 488, 38, 260, 22, null).UseSystemPasswordChar = true;
			Put(destinationPanel, passwordLabel = new Label(), 392, 41, 90, 20, "").Visible = false;
			Put(destinationPanel, hostLabel = new Label(), 10, 71, 105, 20, "Server:");
			Put(destinationPanel, fileNameTextBox = new TextBox(), 120, 68, 260, 22, null);
			Put(destinationPanel, domainLabel = new Label(), 392, 71, 90, 20, "Port:");
			Put(destinationPanel, domainTextBox = new TextBox(), 488, 68, 80, 22, null);
			filterPanel.SetBounds(0, 66, 390, 30); destinationPanel.Controls.Add(filterPanel);
			Put(filterPanel, filterLabel = new Label(), 10, 5, 105, 20, "File names:");
			Put(filterPanel, accountCombo, 120, 2, 260, 22, null).DropDownStyle = ComboBoxStyle.DropDownList;
			for (int i = 0; i <= 9; i++) accountCombo.Items.Add("Name layout " + i);
			accountCombo.SelectedIndexChanged += OnAccountComboChanged;

			optionsPanel.Dock = DockStyle.Fill;
			optionsLabel = new Label { Dock = DockStyle.Top, Height = 20, Text = "Options for the chosen output:" };
			optionsGroup.Dock = DockStyle.Fill; optionsGroup.Text = "Options";
			optionsPanel.Controls.Add(optionsGroup); optionsPanel.Controls.Add(optionsLabel);
			Put(optionsGroup, headerOptionCheckBox = new CheckBox(), 10, 20, 240, 22, "One output file per source");
			Put(optionsGroup, splitPstCheckBox = new CheckBox(), 10, 44, 130, 22, "Split at size:").CheckedChanged += OnSplitPstCheckedChanged;
			Put(optionsGroup, pstSplitComboBox, 142, 44, 100, 22, null).DropDownStyle = ComboBoxStyle.DropDownList;
			pstSplitComboBox.Items.AddRange(new object[] { "2 GB", "5 GB", "10 GB", "20 GB", "30 GB", "40 GB", "By year" });
			pstSplitComboBox.Enabled = false;
			pstSplitComboBox.SelectedIndexChanged += OnPstSplitChanged;
			Put(optionsGroup, singleFolderCheckBox = new CheckBox(), 10, 68, 240, 22, "All into one folder");
			Put(optionsGroup, saveBesideSourceCheckBox = new CheckBox(), 10, 92, 240, 22, "Save beside the source folder").CheckedChanged += HandleSourceFolderCheckedChanged;
			Put(optionsGroup, flattenFoldersCheckBox = new CheckBox(), 10, 116, 240, 22, "One file per source (all)").CheckedChanged += OnSelectAllChanged;
			Put(optionsGroup, normalizeNamesCheckBox = new CheckBox(), 10, 140, 130, 22, "Rename folders:").CheckedChanged += OnNormalizeNamesCheckedChanged;
			Put(optionsGroup, formatComboBox, 142, 140, 100, 22, null).DropDownStyle = ComboBoxStyle.DropDownList;
			for (int i = 0; i <= 9; i++) formatComboBox.Items.Add("Format " + i);
			formatComboBox.Enabled = false;
			formatComboBox.SelectedIndexChanged += OnFormatIndexChanged;
			Put(optionsGroup, formatLabel = new Label(), 10, 164, 100, 20, "").Visible = false;
			Put(optionsGroup, mboxRadioButton = new RadioButton(), 10, 164, 110, 22, "Option 1").Visible = false;
			Put(optionsGroup, emlRadioButton = new RadioButton(), 130, 164, 110, 22, "Option 2").Visible = false;
			Put(optionsGroup, compressCheckBox = new CheckBox(), 260, 20, 240, 22, "Map well-known folders");
			Put(optionsGroup, createIndexCheckBox = new CheckBox(), 260, 44, 240, 22, "Sign in without password").CheckedChanged += OnHideAuthChanged;
			Put(optionsGroup, authOptionCheckBox = new CheckBox(), 260, 68, 240, 22, "Use IMAP");
			Put(optionsGroup, authInfoLabel = new Label(), 260, 92, 240, 20, "");
			Put(optionsGroup, authDetailLabel = new Label(), 260, 112, 240, 20, "");
			Put(optionsGroup, anonymousCheckBox = new CheckBox(), 260, 136, 240, 22, "Batch mode").CheckedChanged += OnUseCustomServerChanged;
			Put(optionsGroup, versionInfoLabel = new Label(), 260, 160, 240, 20, "One account per line in batch mode");
			Put(optionsGroup, allMailboxesCheckBox = new CheckBox(), 510, 20, 240, 22, "All mailboxes").CheckedChanged += OnMergeCheckedChanged;
			Put(optionsGroup, modeLabel = new Label(), 510, 44, 240, 20, "");
			Put(optionsGroup, showLogCheckBox = new CheckBox(), 510, 66, 240, 22, "Into the mailbox root");
			Put(optionsGroup, autoStartCheckBox = new CheckBox(), 510, 90, 240, 22, "Start automatically");
			Put(optionsGroup, preserveFoldersCheckBox = new CheckBox(), 510, 114, 240, 22, "Keep folders").Visible = false;
			Put(optionsGroup, diagnosticsPanel, 506, 114, 246, 50, null);
			Put(diagnosticsPanel, searchMailsCheckBox = new CheckBox(), 4, 0, 240, 22, "Pick user mailboxes...").CheckedChanged += OnSearchMailsChanged;
			searchMailsCheckBox.Visible = false;
			Put(diagnosticsPanel, diagnosticsLabel = new Label(), 4, 24, 240, 20, "").Visible = false;

			progressPanel.Dock = DockStyle.Bottom; progressPanel.Height = 36;
			Put(progressPanel, progressBar, 10, 8, 420, 20, null).Visible = false;
			Put(progressPanel, statusLabel2 = new Label(), 440, 10, 320, 20, "").Visible = false;
			Put(progressPanel, busyLabel = new Label(), 440, 10, 320, 20, "").Visible = false;
			Put(progressPanel, stopButton = new Button(), 660, 5, 100, 27, "Stop").Visible = false;
			pstTab.Controls.AddRange(new Control[] { rtfOutput, footerPanel, sourcePanel, treePanel, optionsPanel, progressPanel, destinationPanel });

			// About tab.
			Put(logTab, versionLabel = new Label(), 20, 20, 400, 20, "Version " + Application.ProductVersion);
			Put(logTab, buildLabel = new Label(), 20, 44, 400, 20, "");
			Put(logTab, licenseLabel = new Label(), 20, 76, 400, 20, "Licence:");
			Put(logTab, expiryLabel = new Label(), 20, 100, 400, 20, "");
			Put(logTab, purchaseLink, 20, 124, 400, 20, "Buy a licence").LinkClicked += OpenThirdWebsite;
			Put(logTab, supportLabel = new Label(), 20, 156, 400, 20, "Links:");
			Put(logTab, websiteLink, 20, 180, 400, 20, "Download setup").LinkClicked += OpenFirstWebsite;
			Put(logTab, supportLink, 20, 204, 400, 20, "Component pricing").LinkClicked += OpenSecondWebsite;
			Put(logTab, copyrightLabel = new Label(), 20, 236, 400, 20, "");

			// Settings tab: message filters and the output name.
			settingsPanel.Dock = DockStyle.Fill; settingsTab.Controls.Add(settingsPanel);
			Put(settingsPanel, customPathCheckBox = new CheckBox(), 20, 16, 400, 22, "Use the settings below");
			Put(settingsPanel, subjectFilterCheckBox = new CheckBox(), 20, 48, 150, 22, "Subject contains:");
			Put(settingsPanel, subjectFilterTextBox = new TextBox(), 180, 48, 300, 22, null);
			Put(settingsPanel, senderFilterCheckBox = new CheckBox(), 20, 78, 150, 22, "Sender contains:");
			Put(settingsPanel, senderFilterTextBox = new TextBox(), 180, 78, 300, 22, null);
			Put(settingsPanel, proxyLabel = new Label(), 490, 81, 100, 20, "").Visible = false;
			Put(settingsPanel, recipientFilterCheckBox = new CheckBox(), 20, 108, 150, 22, "Recipient contains:");
			Put(settingsPanel, recipientFilterTextBox = new TextBox(), 180, 108, 300, 22, null);
			Put(settingsPanel, timeoutLabel = new Label(), 490, 111, 100, 20, "").Visible = false;
			Put(settingsPanel, dateFilterCheckBox = new CheckBox(), 20, 138, 150, 22, "Date from:");
			Put(settingsPanel, fromDatePicker, 180, 138, 130, 22, null).Format = DateTimePickerFormat.Short;
			Put(settingsPanel, certificateLabel = new Label(), 318, 141, 30, 20, "to:");
			Put(settingsPanel, toDatePicker, 350, 138, 130, 22, null).Format = DateTimePickerFormat.Short;
			Put(settingsPanel, useSslCheckBox = new CheckBox(), 20, 168, 150, 22, "Port:");
			Put(settingsPanel, portTextBox = new TextBox(), 180, 168, 80, 22, null);
			Put(settingsPanel, debugCheckBox = new CheckBox(), 20, 198, 150, 22, "Output name:");
			Put(settingsPanel, customPathTextBox = new TextBox(), 180, 198, 300, 22, null);
			Put(settingsPanel, autoUpdateCheckBox = new CheckBox(), 20, 228, 300, 22, "Update").Visible = false;
			Put(settingsPanel, saveSettingsButton = new Button(), 20, 260, 100, 27, "Save").Visible = false;
			Put(settingsPanel, loadSettingsButton = new Button(), 126, 260, 100, 27, "Load").Visible = false;
			Put(settingsPanel, testConnectionButton = new Button(), 232, 260, 100, 27, "Test").Visible = false;

			// Results tab: source-to-destination mapping grid.
			resultsPanel.Dock = DockStyle.Top; resultsPanel.Height = 40;
			Put(resultsPanel, exportButton = new Button(), 10, 7, 100, 27, "Start").Click += OnStartProcessClick;
			Put(resultsPanel, closeButton = new Button(), 116, 7, 100, 27, "Close").Click += ResetResultView;
			gridPanel.Dock = DockStyle.Fill;
			mappingGrid.Dock = DockStyle.Fill; mappingGrid.AllowUserToAddRows = false; mappingGrid.AllowUserToDeleteRows = false;
			mappingGrid.RowHeadersVisible = false; mappingGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			mappingGrid.CellClick += OnGridCellClick;
			nameColumn.HeaderText = "Source"; nameColumn.ReadOnly = true;
			pathColumn.HeaderText = "Destination"; pathColumn.ReadOnly = true;
			removeColumn.HeaderText = ""; removeColumn.Text = "..."; removeColumn.UseColumnTextForButtonValue = true; removeColumn.FillWeight = 20;
			gridPanel.Controls.Add(mappingGrid);
			resultsTab.Controls.Add(gridPanel); resultsTab.Controls.Add(resultsPanel);
			mainTabs.Click += UpdateButtonLabel;
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Shows page n of the wizard: 1 introduction, 2 source folder, 3 folder tree, 4 and on
		/// output kind, destination or account, options and progress.
		/// </summary>
		private void ShowPage(int n)
		{
			rtfOutput.Visible = footerPanel.Visible = n == 1;
			sourcePanel.Visible = n == 2;
			treePanel.Visible = n == 3;
			destinationPanel.Visible = optionsPanel.Visible = progressPanel.Visible = n >= 4;
			// Pages past 4 still read as the last step: n 5 gives "Step 4 of 4".
			statusLabel.Text = "Step " + Math.Min(n, 4) + " of 4";
		}

		private void ApplyViewMode(int n)
		{
			ShowPage(n);
		}

		/// <summary>
		/// Registers the components, detects the mail client, then sets the output kinds and
		/// options to their start state (the same order HandleRunToolClick uses).
		/// </summary>
		private void OnMainWindowLoad(object sender, EventArgs e)
		{
			ApplyLicenses();
			DetectOutlookInstallation();
			ResetFormControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && componentContainer != null)
				componentContainer.Dispose();
			base.Dispose(disposing);
		}
	}
}
