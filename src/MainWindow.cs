/*
 * A Windows Forms window whose fields hold connection and export state for several mail sources
 * and stores (Exchange web services, three IMAP libraries, PST, MBOX, Domino databases, Google and
 * Microsoft sign-in), alongside the designer-created controls. The constructor builds the
 * controls, loads rich text from the string resource table into the output box, applies the
 * starting view mode and attaches the mapping grid's columns. DetectOutlookInstallation turns an
 * encoded resource string into a registry subkey name with GetBytes, probes HKEY_CLASSES_ROOT
 * under it, sets three installation flags from what it finds and picks the window title from those
 * flags. The Client property lets other code read or replace the Exchange client held in
 * ewsClient.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelneLix
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		private Google.Apis.Auth.OAuth2.UserCredential googleUserCredential;

		private int formatIndex;

		private Aspose.Email.PersonalInfo.Contact[] contacts;

		// Imap Variable Declaration
		private Chilkat.Imap chilkatImap;

		/// <summary>
		/// These IMAP client fields come from different libraries and sit side by side; none has an
		/// initializer, so each is null until assigned.
		/// </summary>
		private Aspose.Email.Clients.Imap.ImapClient asposeImapClient;

		private MailBee.ImapMail.Imap mailBeeImap;

		private System.Windows.Forms.TreeNode currentTreeNode;

		private int pstSplitIndex;

		private Aspose.Email.Storage.Pst.FolderInfo lastFolder;

		private bool isPstLoaded;

		private string currentMboxFile;
		private string mailboxAddress;
		private string currentPstPath;
		private string currentDisplayName;

		/// <summary>
		/// The session and the three database fields have no initializers, so all four are null
		/// until assigned.
		/// </summary>
		private Domino.NotesSession notesSession;
		private Domino.NotesDatabase primaryNotesDb;
		private Domino.NotesDatabase archiveNotesDb;
		private Domino.NotesDatabase currentDatabase;

		private string notesServerPath;
		private string lastFileName;
		private string localRootPath;

		private Aspose.Email.Clients.Exchange.WebService.IEWSClient ewsClient;

		private Aspose.Email.Clients.Exchange.ExchangeMailboxInfo mailboxInfo;
		private Aspose.Email.Clients.Exchange.ExchangeMailboxInfo activeMailboxInfo;
		private Aspose.Email.Clients.Exchange.ExchangeFolderInfo exchangeFolder;

		public List<string> ListSelectedPath;

		private int accountIndex;
		private int outputKind;

		public string strSourceDirectory;

		private bool cancelRequested;

		private System.Threading.Thread workerThread;

		private string currentFolderName;

		private System.Threading.Thread searchThread;

		private System.Windows.Forms.TreeNode rootNode;

		/// <summary>
		/// Both flags, and isLegacyOffice further down, are set by DetectOutlookInstallation. It
		/// first sets all three to true and clears them only once the second registry value is
		/// found.
		/// </summary>
		private bool outlookNotInstalled;
		private bool isEarlyNotesVersion;

		private System.Windows.Forms.TabControl mainTabs;
		private System.Windows.Forms.TabPage pstTab;
		private System.Windows.Forms.Button convertButton;
		private System.Windows.Forms.ImageList smallImageList;
		private System.Windows.Forms.ImageList largeImageList;
		private System.Windows.Forms.RichTextBox rtfOutput;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel headerPanel;
		private System.Windows.Forms.Label headerLabel;
		private System.Windows.Forms.Panel sourcePanel;
		private System.Windows.Forms.Panel destinationPanel;
		private System.Windows.Forms.Label destinationLabel;
		private System.Windows.Forms.Panel optionsPanel;
		private System.Windows.Forms.Label optionsLabel;
		private System.Windows.Forms.Panel footerPanel;
		private System.Windows.Forms.Label footerLabel;
		private System.Windows.Forms.Button actionButton;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Panel progressPanel;
		private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
		private System.Windows.Forms.ToolStripSeparator fileMenuSeparator;
		private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
		private System.Windows.Forms.ToolStripSeparator exitMenuSeparator;
		private System.Windows.Forms.ToolStripMenuItem importMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportMenuItem;
		private System.Windows.Forms.ToolStripSeparator exportMenuSeparator;
		private System.Windows.Forms.ToolStripMenuItem aboutMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
		private System.Windows.Forms.ContextMenuStrip folderContextMenu;
		private System.Windows.Forms.TabPage logTab;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.LinkLabel websiteLink;
		private System.Windows.Forms.Label supportLabel;
		private System.Windows.Forms.LinkLabel supportLink;
		private System.Windows.Forms.Label licenseLabel;
		private System.Windows.Forms.Label copyrightLabel;
		private System.Windows.Forms.Label buildLabel;
		private System.Windows.Forms.Label expiryLabel;
		private System.Windows.Forms.LinkLabel purchaseLink;
		private System.Windows.Forms.FolderBrowserDialog folderBrowser;
		private System.Windows.Forms.SaveFileDialog outputFileDialog;
		private System.Windows.Forms.OpenFileDialog inputFileDialog;
		private System.ComponentModel.BackgroundWorker exportWorker2;
		private System.Windows.Forms.Panel filterPanel;
		private System.Windows.Forms.ComboBox accountCombo;
		private System.Windows.Forms.Label filterLabel;
		private System.Windows.Forms.Label accountLabel;
		private System.Windows.Forms.TextBox credentialsTextBox;
		private System.Windows.Forms.Label passwordLabel2;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Button browseButton2;
		private System.Windows.Forms.Label outputPathLabel;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.ComboBox folderComboBox;
		private System.Windows.Forms.TextBox outputPathTextBox;
		private System.Windows.Forms.Label statusLabel2;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Panel buttonPanel;
		private System.Windows.Forms.Panel treePanel;
		private System.Windows.Forms.TextBox searchTextBox;
		private System.Windows.Forms.TreeView folderTree;
		private System.Windows.Forms.Label treeLabel;
		private System.Windows.Forms.Label mailboxLabel;
		private System.Windows.Forms.Label serverLabel;
		private System.Windows.Forms.CheckBox saveBesideSourceCheckBox;
		private System.Windows.Forms.Button backButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button browseButton;
		private System.ComponentModel.BackgroundWorker loadWorker;
		private System.Windows.Forms.Button stopButton;
		private System.Windows.Forms.ImageList treeImageList;
		private System.Windows.Forms.OpenFileDialog importFileDialog;
		private System.Windows.Forms.Label importLabel;
		private System.Windows.Forms.GroupBox credentialsGroup;
		private System.Windows.Forms.Button actionButton2;
		private System.Windows.Forms.Label loginLabel;
		private System.Windows.Forms.ProgressBar loginProgressBar;
		private System.Windows.Forms.CheckBox splitPstCheckBox;
		private System.Windows.Forms.CheckBox singleFolderCheckBox;
		private System.Windows.Forms.ComboBox pstSplitComboBox;
		private System.Windows.Forms.CheckBox headerOptionCheckBox;
		private System.Windows.Forms.CheckBox sourceCheckBox;
		private System.Windows.Forms.Label outputPathLabel2;
		private System.Windows.Forms.TextBox domainTextBox;
		private System.Windows.Forms.Label domainLabel;
		private System.Windows.Forms.TextBox fileNameTextBox;
		private System.Windows.Forms.Label hostLabel;
		private System.Windows.Forms.CheckBox compressCheckBox;
		private System.Windows.Forms.CheckBox authOptionCheckBox;
		private System.Windows.Forms.Label formatLabel;
		private System.Windows.Forms.RadioButton mboxRadioButton;
		private System.Windows.Forms.RadioButton emlRadioButton;
		private System.Windows.Forms.Label modeLabel;
		private System.Windows.Forms.CheckBox allMailboxesCheckBox;
		private System.Windows.Forms.ComboBox formatComboBox;
		private System.Windows.Forms.CheckBox normalizeNamesCheckBox;
		private System.Windows.Forms.TabPage resultsTab;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn pathColumn;
		private System.Windows.Forms.DataGridViewButtonColumn removeColumn;
		private System.Windows.Forms.ContextMenuStrip accountMenu;
		private System.Windows.Forms.Panel resultsPanel;
		private System.Windows.Forms.Panel gridPanel;
		private System.Windows.Forms.Button exportButton;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.Label busyLabel;
		private System.ComponentModel.BackgroundWorker exportWorker;
		private System.Windows.Forms.CheckBox autoStartCheckBox;
		private System.Windows.Forms.CheckBox showLogCheckBox;
		private System.Windows.Forms.TabPage settingsTab;
		private System.Windows.Forms.CheckBox customPathCheckBox;
		private System.Windows.Forms.Panel settingsPanel;
		private System.Windows.Forms.Button saveSettingsButton;
		private System.Windows.Forms.Button loadSettingsButton;
		private System.Windows.Forms.TextBox customPathTextBox;
		private System.Windows.Forms.CheckBox debugCheckBox;
		private System.Windows.Forms.Label timeoutLabel;
		private System.Windows.Forms.Button testConnectionButton;
		private System.Windows.Forms.TextBox portTextBox;
		private System.Windows.Forms.CheckBox useSslCheckBox;
		private System.Windows.Forms.Label proxyLabel;
		private System.Windows.Forms.CheckBox senderFilterCheckBox;
		private System.Windows.Forms.Label certificateLabel;
		private System.Windows.Forms.TextBox senderFilterTextBox;
		private System.Windows.Forms.CheckBox dateFilterCheckBox;
		private System.Windows.Forms.TextBox recipientFilterTextBox;
		private System.Windows.Forms.DateTimePicker toDatePicker;
		private System.Windows.Forms.TextBox subjectFilterTextBox;
		private System.Windows.Forms.DateTimePicker fromDatePicker;
		private System.Windows.Forms.CheckBox subjectFilterCheckBox;
		private System.Windows.Forms.CheckBox recipientFilterCheckBox;
		private System.Windows.Forms.SaveFileDialog reportSaveDialog;
		private System.Windows.Forms.OpenFileDialog configOpenDialog;
		private System.Windows.Forms.CheckBox autoUpdateCheckBox;
		private System.Windows.Forms.Label authInfoLabel;
		private System.Windows.Forms.Label authDetailLabel;
		private System.Windows.Forms.Label versionInfoLabel;
		private System.Windows.Forms.CheckBox anonymousCheckBox;
		private System.Windows.Forms.Panel diagnosticsPanel;
		private System.Windows.Forms.Label diagnosticsLabel;
		private System.Windows.Forms.CheckBox searchMailsCheckBox;
		private System.Windows.Forms.GroupBox optionsGroup;
		private System.Windows.Forms.DataGridView mappingGrid;
		private System.Windows.Forms.CheckBox preserveFoldersCheckBox;
		private System.Windows.Forms.CheckBox flattenFoldersCheckBox;
		private System.Windows.Forms.CheckBox createIndexCheckBox;

		private string tempRootFolder = string.Empty;
		/// <summary>
		/// Field initializers run before the constructor body, so this default name is read from
		/// the string resource table before InitializeComponent runs.
		/// </summary>
		private string baseFileName = Resources.StringLookup.GetString(5447);
		private int clientKind = 0;
		/// <summary>
		/// Starting at -1 puts the value outside every zero-based row index, so it cannot be
		/// mistaken for the first row.
		/// </summary>
		private int selectedRowIndex = -1;
		private bool enableImapLog = true;
		private System.Net.NetworkCredential oauthCredential = null;
		private string authorizationCode = string.Empty;
		private Microsoft.Identity.Client.IPublicClientApplication authApplication = null;
		private string defaultTenantId = Resources.StringLookup.GetString(49359);
		private int lastSelectedIndex = -1;
		private System.Windows.Forms.TreeNode lastSelectedNode = null;
		private List<System.Windows.Forms.TreeNode> ignoredNodes = new List<System.Windows.Forms.TreeNode>();
		private Google.Apis.Gmail.v1.GmailService gmailService = null;
		private string gmailUserId = string.Empty;
		private bool attachmentsSaved = false;
		private string exportBasePath = string.Empty;
		private string exchangeUrl = string.Empty;
		private string exchangeUserName = string.Empty;
		private string exchangeDomain = string.Empty;
		private string lastSetting = string.Empty;
		private Aspose.Email.Storage.Mbox.MboxrdStorageWriter mboxWriter = null;
		private List<string> sourceMailboxNames = new List<string>();
		private List<string> displayItems = new List<string>();
		private bool isCancelRequested = false;
		private bool isPaused = false;
		private List<string> pendingFiles = new List<string>();
		private List<string> batchEmailIds = new List<string>();
		private List<string> batchPasswords = new List<string>();
		private string lastErrorMessage = string.Empty;
		private int lastErrorCode = -1;
		private int progressCount = 0;
		private Random randomGenerator = new Random();
		private bool folderCreated = false;

		public string strInstallationPath = string.Empty;

		private string currentFolderPath = string.Empty;
		private string mboxExportPath = string.Empty;
		/// <summary>
		/// 993 is the standard port for IMAP over implicit TLS, and it stays in effect until the
		/// field is reassigned.
		/// </summary>
		private int imapPort = 993;
		private string imapUser = string.Empty;
		private string imapPassword = string.Empty;
		private string host = string.Empty;
		private string proxyHost = string.Empty;
		private string proxyUser = string.Empty;
		/// <summary>
		/// Unlike the string fields around it, this starts as null rather than empty.
		/// string.IsNullOrEmpty treats both the same, but an equality test against string.Empty
		/// does not.
		/// </summary>
		private string certificatePath = null;
		private string lastFolderPath = string.Empty;
		private List<FolderInfoClass> folderInfoList = new List<FolderInfoClass>();
		private bool useChosenFiles = false;
		private int exportedItemCount = 0;
		private Aspose.Email.Storage.Pst.PersonalStorage currentStorage = null;
		private string currentMboxPath = string.Empty;

		public System.Collections.ArrayList srcMboxFiles = new System.Collections.ArrayList();

		private bool isMboxSelected = false;
		private string notesFilePath = string.Empty;
		private string notesMailFile = string.Empty;

		public bool blNsfURL = false;

		private string databaseFilePath = string.Empty;
		private string notesViewName = string.Empty;
		private string notesFormName = string.Empty;
		private bool isLegacyOffice = false;
		private bool isCancelled = false;
		private string windowTitle = string.Empty;
		private string launchArguments = string.Empty;
		private string messageBoxCaption = string.Empty;
		/// <summary>
		/// The constructor passes this to ApplyViewMode, so the form starts in mode 1.
		/// </summary>
		private int defaultViewMode = 1;
		/// <summary>
		/// A new Stopwatch starts out stopped at zero elapsed time and measures nothing until Start
		/// is called.
		/// </summary>
		private System.Diagnostics.Stopwatch elapsedTimer = new System.Diagnostics.Stopwatch();
		private System.ComponentModel.IContainer componentContainer = null;
		private bool isBusy = false;
		private bool isLoggedIn = false;
		private bool isSearching = false;
		private bool isSyncing = false;
		private bool isPreviewing = false;
		private bool isLoadingFolders = false;
		private string lastSavedPath = string.Empty;
		private string lastOpenedPath = string.Empty;
		private string tempDirectory = string.Empty;

		/// <summary>
		/// Initializes MainWindow-instance
		/// </summary>
		public MainWindow()
		{
			// This has to run first because it creates the controls used on the next lines; before
			// it runs, rtfOutput and mappingGrid are still null.
			InitializeComponent();
			// Assigning Rtf parses the resource text as Rich Text Format, and RichTextBox throws
			// ArgumentException if the text is not valid RTF.
			rtfOutput.Rtf = Resources.StringLookup.GetString(49454);
			ApplyViewMode(defaultViewMode);
			// AddRange keeps the order given, so the grid shows the name column, then the path
			// column, then removeColumn's button column.
			mappingGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.nameColumn, this.pathColumn, this.removeColumn });
		}

		/// <summary>
		/// Get or Set the Client
		/// </summary>
		public Aspose.Email.Clients.Exchange.WebService.IEWSClient Client
		{
			get
			{
				// Returns whatever was last assigned, or null if nothing was.
				return ewsClient;
			}

			set
			{
				ewsClient = value;
			}
		}

		/// <summary>
		/// Sets outlookNotInstalled, isEarlyNotesVersion and isLegacyOffice from two registry
		/// values under HKEY_CLASSES_ROOT, then sets the message box caption and the window title.
		/// Every path that fails to reach the second value leaves all three flags true, including a
		/// missing key, an empty value or a caught exception. The only return statement returns
		/// true, so callers learn the outcome from the flags and the title, not from the result.
		/// </summary>
		private bool DetectOutlookInstallation()
		{
			outlookNotInstalled = true;
			isEarlyNotesVersion = true;
			isLegacyOffice = true;

			// The subkey name is not stored as plain text. Its UTF-8 bytes are XORed with 10 by
			// GetBytes and decoded back into a string.
			string Encvalue = Resources.StringLookup.GetString(4199);
			byte[] bytes;
			bytes = System.Text.Encoding.UTF8.GetBytes(Encvalue);
			byte[] Out = GetBytes(bytes, 10);

			// The decoded name is kept in launchArguments and reused below as the end of the
			// second key path.
			launchArguments = System.Text.Encoding.UTF8.GetString(Out);

			try
			{
				// OpenSubKey returns null when the key is absent, which skips all detection and
				// leaves the flags true.
				Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(launchArguments);
				if (rootKey != null)
				{
					try
					{
						// Reading the install path has its own try block, so a failure here does
						// not stop the version check that follows.
						object objInstallPath = rootKey.GetValue(Resources.StringLookup.GetString(4224));
						if (objInstallPath != null && objInstallPath.ToString() != "")
						{
							// strInstallationPath keeps its empty initial value when the registry
							// value is missing or blank.
							strInstallationPath = objInstallPath.ToString();
						}

					}
					catch { }

					// This read sits outside the inner try block, so a failure jumps to the outer
					// catch with all flags still true.
					object objRelVersion = rootKey.GetValue(Resources.StringLookup.GetString(4241));
					if (objRelVersion != null && objRelVersion.ToString() != "")
					{
						// The second key path is a resource prefix followed by the decoded name,
						// and rootKey now refers to that key instead of the first one.
						rootKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Resources.StringLookup.GetString(4268) + launchArguments);
						if (rootKey != null)
						{
							objRelVersion = rootKey.GetValue(Resources.StringLookup.GetString(4283));
							if (objRelVersion != null && objRelVersion.ToString() != "")
							{
								// Both registry values exist, so all three flags are cleared
								// before the version string narrows them down.
								outlookNotInstalled = false;
								isEarlyNotesVersion = false;
								isLegacyOffice = false;

								string version = string.Empty;
								version = objRelVersion.ToString();
								// These are exact string comparisons. A match on the first string
								// keeps isEarlyNotesVersion false, the second sets it true, and
								// the third sets both it and isLegacyOffice true. A version that
								// matches none leaves all three flags false.
								if (version == Resources.StringLookup.GetString(4292))
									isEarlyNotesVersion = false;
								else if (version == Resources.StringLookup.GetString(4295))
									isEarlyNotesVersion = true;
								else if (version == Resources.StringLookup.GetString(4298))
								{
									isEarlyNotesVersion = true;
									isLegacyOffice = true;
								}
							}
						}
					}
				}
			}
			catch (System.Exception)
			{
			}

			// The caption comes from the same resource in both branches; only the title and the
			// button visibility differ.
			if (outlookNotInstalled)
			{
				messageBoxCaption = Resources.StringLookup.GetString(4301);
				windowTitle = Resources.StringLookup.GetString(4356);
			}
			else
			{
				messageBoxCaption = Resources.StringLookup.GetString(4301);
				// The combined test has to come before isEarlyNotesVersion alone. If the order
				// were swapped, the third version case (both flags true) would get the second
				// title.
				if (isEarlyNotesVersion && isLegacyOffice)
					windowTitle = Resources.StringLookup.GetString(4437);
				else if (isEarlyNotesVersion)
					windowTitle = Resources.StringLookup.GetString(4542);
				else
					windowTitle = Resources.StringLookup.GetString(4635);

				// Back and Next stay as the designer left them while outlookNotInstalled is true,
				// and are hidden only on this branch.
				backButton.Visible = false;
				nextButton.Visible = false;
			}
			// Both branches reach this line, so the form title follows the result of the latest
			// detection run.
			this.Text = windowTitle;
			return true;

		}

		/// <summary>
		/// Returns a new array of the same length with each byte XORed with iValue, and applying it
		/// twice with the same value gives back the input. An empty array gives an empty result.
		/// With iValue below 0 or above 255, the XOR falls outside 0–255 and Convert.ToByte throws
		/// OverflowException.
		/// </summary>
		public byte[] GetBytes(byte[] szData, int iValue)
		{
			byte[] Out = new byte[szData.Length];
			for (int i = 0; i < szData.Length; i++)
			{
				// With iValue 10, the byte 0x41 (65) XOR 0x0A gives 0x4B (75), and XORing 0x4B
				// with 0x0A gives 0x41 again.
				Out[i] = Convert.ToByte(szData[i] ^ iValue);
			}
			return Out;
		}
	}
}
