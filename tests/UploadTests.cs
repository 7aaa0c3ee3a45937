using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MailKit;
using Xunit;

namespace WelneLix.Tests
{
	// Uploads to the local dovecot (tests/imap-server.sh: user1..user3, password "secret") through kinds 27, 29
	// and 15, and to the local Gmail store (WELNELIX_GMAIL_STORE) through kind 13.
	public class UploadTests
	{
		// Walks to page 4 with source, picks kind, names the target folder (the options' custom name; none
		// if name is null) and fills the boxes; start (if true) presses the action button and waits for the job.
		private static Ui Upload(string source, int kind, string name, Dictionary<string, string> boxes, bool start = true)
		{
			if (kind != 13)
				MakeInboxes();
			Ui ui = new Ui();
			SourceTests.ScanFolder(ui, source);
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.Do(() =>
			{
				ui.Control<ComboBox>("folderComboBox").SelectedIndex = kind;
				ui.Control<CheckBox>("customPathCheckBox").Checked = name != null;
				ui.Control<CheckBox>("debugCheckBox").Checked = name != null;
				ui.Control<TextBox>("customPathTextBox").Text = name ?? string.Empty;
				foreach (KeyValuePair<string, string> box in boxes)
					ui.Control<TextBox>(box.Key).Text = box.Value;
			});
			if (start)
				Run(ui, "NextStepClicked");
			return ui;
		}

		// Calls the handler and waits for the job. ResetControls clears workerThread before RunMailboxUpload
		// shows its summary (and tries to open the log), so Ui.WaitForJob can end early: the thread is
		// kept while it runs and joined.
		private static void Run(Ui ui, string handler)
		{
			FieldInfo field = typeof(MainWindow).GetField("workerThread", BindingFlags.Instance | BindingFlags.NonPublic);
			Thread seen = null;
			bool done = false;
			Thread watch = new Thread(() => { while (!Volatile.Read(ref done)) { seen = (Thread)field.GetValue(ui.Form) ?? seen; Thread.Sleep(1); } });
			watch.Start();
			ui.Call(handler, null, EventArgs.Empty);
			ui.WaitForJob();
			Volatile.Write(ref done, true);
			watch.Join();
			if (seen != null)
				Assert.True(seen.Join(120000));
		}

		// Kinds 15, 29 and 30 connect to a host the code takes from a lookup: WELNELIX_IMAP_HOST points the
		// IMAP stand-in at the local server for the call.
		private static Ui UploadByLookupHost(int kind, string name)
		{
			Environment.SetEnvironmentVariable("WELNELIX_IMAP_HOST", "127.0.0.1");
			try { return Upload(Mail.SourceFolder(), kind, name, new Dictionary<string, string> { { "credentialsTextBox", "user1" }, { "passwordTextBox", "secret" } }); }
			finally { Environment.SetEnvironmentVariable("WELNELIX_IMAP_HOST", null); }
		}

		private static Dictionary<string, string> Boxes(string user, string password, string host = "127.0.0.1", string port = "143")
		{
			return new Dictionary<string, string> { { "credentialsTextBox", user }, { "passwordTextBox", password }, { "fileNameTextBox", host }, { "domainTextBox", port } };
		}

		// The login check reads the inbox by its lookup name: that placeholder folder is made for the try (NOTES.md).
		private static void MakeInboxes()
		{
			foreach (string user in new[] { "user1", "user2", "user3" })
				using (MailKit.Net.Imap.ImapClient client = Connect(user))
					if (!client.GetFolders(client.PersonalNamespaces[0]).Any(f => f.FullName == Resources.StringLookup.Get(27992)))
						client.GetFolder(client.PersonalNamespaces[0]).Create(Resources.StringLookup.Get(27992), true);
		}

		private static MailKit.Net.Imap.ImapClient Connect(string user)
		{
			MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
			client.ServerCertificateValidationCallback = (s, c, ch, e) => true;
			client.Connect("127.0.0.1", 143, MailKit.Security.SecureSocketOptions.Auto);
			client.Authenticate(user, "secret");
			return client;
		}

		// The subjects in each folder of user that holds messages and whose full name holds name, read with MailKit.
		private static Dictionary<string, string[]> ReadBack(string user, string name)
		{
			Dictionary<string, string[]> folders = new Dictionary<string, string[]>();
			using (MailKit.Net.Imap.ImapClient client = Connect(user))
			{
				foreach (IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0]).Where(f => f.FullName.Contains(name)))
				{
					folder.Open(FolderAccess.ReadOnly);
					if (folder.Count > 0)
						folders[folder.FullName] = folder.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).OrderBy(s => s).ToArray();
				}
				client.Disconnect(true);
			}
			return folders;
		}

		private static string NewName()
		{
			return "up" + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		[Fact]
		public void Kind27UploadsBothMailboxesIntoTheLocalServer()
		{
			string name = NewName();
			using (Ui ui = Upload(Mail.SourceFolder(), 27, name, Boxes("user1", "secret")))
			{
				Dictionary<string, string[]> folders = ReadBack("user1", name);
				Assert.Contains(new[] { "Alpha one", "Alpha two" }, folders.Values);
				Assert.Contains(new[] { "Beta one", "Beta two" }, folders.Values);
				Assert.Equal(4, folders.Values.Sum(v => v.Length));
				Assert.Contains(ui.Messages, m => m.StartsWith(Resources.StringLookup.Get(28400) + Resources.StringLookup.Get(30812)));
			}
		}

		[Fact]
		public void Kind27PutsAPstsCheckedFoldersIntoSubfolders()
		{
			string name = NewName();
			using (Ui ui = Upload(Mail.PstFolder(), 27, name, Boxes("user1", "secret"), false))
			{
				SourceTests.UncheckJunk(ui);
				Run(ui, "NextStepClicked");
				Dictionary<string, string[]> folders = ReadBack("user1", name);
				Assert.Equal(2, folders.Count);
				Assert.Equal(new[] { "Pst one", "Pst two" }, folders.Single(f => f.Key.EndsWith("Inbox")).Value);
				Assert.Equal(new[] { "Pst one" }, folders.Single(f => f.Key.EndsWith("Inbox.Projects")).Value);
			}
		}

		[Fact]
		public void Kind29UploadsEveryMessageIntoTheFolderItMakesOnTheHostTheSettingNames()
		{
			string name = NewName();
			using (Ui ui = UploadByLookupHost(29, name))
			{
				Dictionary<string, string[]> folders = ReadBack("user1", name);
				Assert.Equal(new[] { name }, folders.Keys);
				Assert.Equal(new[] { "Alpha one", "Alpha two", "Beta one", "Beta two" }, folders[name]);
			}
		}

		// Kind 15's first login adds its suffix to the name; the server refuses it, and the retry logs in as typed.
		[Fact]
		public void Kind15LogsInWithTheNameAsTypedAfterItsFirstTry()
		{
			string name = NewName();
			using (Ui ui = UploadByLookupHost(15, name))
			{
				Dictionary<string, string[]> folders = ReadBack("user1", name);
				Assert.Equal(2, folders.Count);
				Assert.Equal(new[] { "Alpha one", "Alpha two" }, folders[name + Resources.StringLookup.Get(24856) + "a.mbx"]);
				Assert.Equal(new[] { "Beta one", "Beta two" }, folders[name + Resources.StringLookup.Get(24856) + "b.mbx"]);
			}
		}

		[Fact]
		public void AWrongPasswordOrAnEmptyFieldShowsTheMessageAndUploadsNothing()
		{
			string name = NewName();
			using (Ui ui = Upload(Mail.SourceFolder(), 27, name, Boxes("user1", "wrong")))
				Assert.Equal(Resources.StringLookup.Get(27463), ui.Messages.Last());
			using (Ui ui = Upload(Mail.SourceFolder(), 27, name, Boxes("user1", "secret", "")))
				Assert.Equal(new[] { Resources.StringLookup.Get(26023) }, ui.Messages.Distinct());
			using (Ui ui = Upload(Mail.SourceFolder(), 27, name, Boxes("", "secret")))
				Assert.Equal(new[] { Resources.StringLookup.Get(25556) }, ui.Messages.Distinct());
			Assert.Empty(ReadBack("user1", name));
		}

		[Fact]
		public void TheChilkatRouteStaysRefused()
		{
			using (Ui ui = Upload(Mail.SourceFolder(), 27, NewName(), Boxes("user1", "secret"), false))
			{
				ui.Do(() => ui.Control<CheckBox>("authOptionCheckBox").Checked = true);
				Run(ui, "NextStepClicked");
				Assert.Equal(new[] { Resources.StringLookup.Get(25706) }, ui.Messages);
			}
		}

		[Fact]
		public void BatchModeUploadsEachMailboxToItsAccountASubfolderByItsName()
		{
			// The target folder keeps its default name here (the custom name option resets the form when the
			// mapping tab is left), so the mailbox files have names of their own.
			string name = NewName(), source = Mail.TempFolder();
			Mail.WriteMbox(Path.Combine(source, "a" + name + ".mbx"), "Alpha");
			Directory.CreateDirectory(Path.Combine(source, "c" + name));
			Mail.WriteMbox(Path.Combine(source, "c" + name, "c" + name + ".mbx"), "Gamma");
			using (Ui ui = Upload(source, 27, null, new Dictionary<string, string>(), false))
			{
				// Ticking batch mode shows the BatchModeTarget dialog modally; a user fills it and presses OK.
				ui.Form.BeginInvoke(new Action(() => ui.Control<CheckBox>("anonymousCheckBox").Checked = true));
				Form dialog = null;
				for (int i = 0; i < 100 && dialog == null; i++, Thread.Sleep(100))
					dialog = ui.Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is BatchModeTarget));
				Assert.NotNull(dialog);
				ui.Do(() =>
				{
					Field<TextBox>(dialog, "hostTextBox").Text = "127.0.0.1";
					Field<TextBox>(dialog, "portTextBox").Text = "143";
					Field<TextBox>(dialog, "accountsTextBox").Text = "user2 secret\r\nuser3 secret";
					Field<Button>(dialog, "okButton").PerformClick();
				});
				ui.WaitForJob();
				// The mapping grid lists the mailboxes; each row gets its account from the row menu.
				ui.Do(() =>
				{
					ContextMenuStrip menu = ui.Control<ContextMenuStrip>("accountMenu");
					for (int row = 0; row < 2; row++)
					{
						menu.Tag = row;
						menu.Items[row].PerformClick();
					}
				});
				Assert.Equal(new[] { "user2", "user3" }, ui.Run(() => ui.Control<DataGridView>("mappingGrid").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray()));
				Run(ui, "OnStartProcessClick");
				Assert.Equal(new[] { new[] { "Alpha one", "Alpha two" } }, ReadBack("user2", name).Values);
				Assert.Equal(new[] { new[] { "Gamma one", "Gamma two" } }, ReadBack("user3", name).Values);
			}
		}

		[Fact]
		public void Kind13PutsTheMessagesUnderALabelInTheGmailStore()
		{
			string store = Mail.TempFolder();
			Environment.SetEnvironmentVariable("WELNELIX_GMAIL_STORE", store);
			string name = NewName();
			using (Ui ui = Upload(Mail.SourceFolder(), 13, name, new Dictionary<string, string> { { "credentialsTextBox", "tester@example.com" } }))
			{
				string user = Path.Combine(store, "tester@example.com");
				Dictionary<string, string> labels = File.ReadAllLines(Path.Combine(user, "labels.txt")).Where(l => l.Contains(name)).ToDictionary(l => l.Split('\t')[0], l => l.Split('\t')[1]);
				Assert.Equal(2, labels.Count);
				string[] messages = Directory.GetFiles(Path.Combine(user, "messages"), "*.eml");
				Assert.Equal(4, messages.Length);
				string[] subjects = messages.Select(m => labels[File.ReadAllText(Path.ChangeExtension(m, ".labels")).Trim()] + ":" + MimeKit.MimeMessage.Load(m).Subject).ToArray();
				Assert.Equal(2, subjects.Count(s => s.Contains("a.mbx:Alpha")));
				Assert.Equal(2, subjects.Count(s => s.Contains("b.mbx:Beta")));
			}
			using (Ui ui = Upload(Mail.SourceFolder(), 13, name, new Dictionary<string, string>()))
				Assert.Equal(new[] { Resources.StringLookup.Get(25049) }, ui.Messages);
		}

		internal static T Field<T>(Form form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
		}
	}
}
