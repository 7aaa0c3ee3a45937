using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
	public class ExchangeTests
	{
		// An EWS store (WELNELIX_EWS_STORE) with one mailbox per address, each with its password
		// and the token the sign-in stand-in gives that account.
		private static string Store(params string[] addresses)
		{
			string store = Mail.TempFolder();
			foreach (string address in addresses)
			{
				Directory.CreateDirectory(Path.Combine(store, address));
				File.WriteAllText(Path.Combine(store, address, ".password"), "secret");
				File.WriteAllText(Path.Combine(store, address, ".token"), "access-token-for:" + address);
			}
			Environment.SetEnvironmentVariable("WELNELIX_EWS_STORE", store);
			return store;
		}

		// Scans source, picks the kind on page 4, types the account (and the output name, if any) and presses the action button.
		private static Ui Start(string source, int kind, string user, string password, bool allMailboxes = false, string name = null)
		{
			Ui ui = new Ui();
			SourceTests.ScanFolder(ui, source);
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.Do(() =>
			{
				ui.Control<ComboBox>("folderComboBox").SelectedIndex = kind;
				ui.Control<TextBox>("credentialsTextBox").Text = user;
				ui.Control<TextBox>("passwordTextBox").Text = password;
				ui.Control<TextBox>("fileNameTextBox").Text = "mail.example.com";
				ui.Control<CheckBox>("allMailboxesCheckBox").Checked = allMailboxes;
				ui.Control<CheckBox>("customPathCheckBox").Checked = name != null;
				ui.Control<CheckBox>("debugCheckBox").Checked = name != null;
				ui.Control<TextBox>("customPathTextBox").Text = name ?? string.Empty;
			});
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.WaitForJob();
			return ui;
		}

		// The completion box comes after the worker has reset the form.
		private static void WaitForMessage(Ui ui, string start)
		{
			for (int i = 0; i < 100 && !ui.Messages.ToArray().Any(m => m.StartsWith(start)); i++)
				Thread.Sleep(100);
			Assert.Contains(ui.Messages, m => m.StartsWith(start));
		}

		// Subjects of the messages in each folder of a mailbox whose name ends with suffix.
		private static string[] Subjects(string mailbox, string suffix)
		{
			string folder = Directory.GetDirectories(mailbox).Single(d => d.EndsWith(suffix));
			return Directory.GetFiles(folder, "*.eml").OrderBy(f => f).Select(f => MimeKit.MimeMessage.Load(f).Subject).ToArray();
		}

		[Theory]
		[InlineData(25)]
		[InlineData(26)]
		[InlineData(14)]
		public void OneMailboxGetsEachMboxFileInItsOwnFolder(int kind)
		{
			string store = Store("bob@example.com");
			using (Ui ui = Start(Mail.SourceFolder(), kind, "bob@example.com", "secret"))
			{
				WaitForMessage(ui, "Migration has been successfully completed.");
				string mailbox = Path.Combine(store, "bob@example.com");
				Assert.Equal(new[] { "Alpha one", "Alpha two" }, Subjects(mailbox, "_a.mbx"));
				Assert.Equal(new[] { "Beta one", "Beta two" }, Subjects(mailbox, "_b.mbx"));
			}
		}

		// A user's folder below the source folder maps to that user's mailbox, as a file directly in it does,
		// and not to a later mailbox whose name holds it in other case; an output name set in the options does not stop Start.
		[Theory]
		[InlineData(24, "", null)]
		[InlineData(25, "secret", null)]
		[InlineData(25, "secret", "Imported")]
		public void AllMailboxesMapsEachUserFolderOrFileToItsMailboxAndUploadsEach(int kind, string password, string name)
		{
			string store = Store("admin@example.com", "alice@example.com", "Alice_Martin@example.com", "bob@example.com");
			string source = Mail.TempFolder();
			Directory.CreateDirectory(Path.Combine(source, "alice"));
			Mail.WriteMbox(Path.Combine(source, "alice", "Inbox.mbx"), "Alpha");
			Mail.WriteMbox(Path.Combine(source, "bob.mbx"), "Beta");
			using (Ui ui = Start(source, kind, "admin@example.com", password, true, name))
			{
				DataGridView grid = ui.Control<DataGridView>("mappingGrid");
				Assert.Equal(new[] { "alice:alice@example.com   (alice@example.com)", "bob.mbx:bob@example.com   (bob@example.com)" },
					ui.Run(() => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ":" + r.Cells[1].Value).OrderBy(r => r).ToArray()));
				ui.Call("OnStartProcessClick", null, EventArgs.Empty);
				ui.WaitForJob();
				WaitForMessage(ui, "Migration has been successfully completed.");
				Assert.Equal(new[] { "Alpha one", "Alpha two" }, Subjects(Path.Combine(store, "alice@example.com"), "_Inbox.mbx"));
				Assert.Equal(new[] { "Beta one", "Beta two" }, Subjects(Path.Combine(store, "bob@example.com"), "_bob.mbx"));
				Assert.Empty(Directory.GetFiles(Path.Combine(store, "admin@example.com"), "*.eml", SearchOption.AllDirectories));
			}
		}

		// A folder the server refuses (a file holds its name) stops the run with the server's error.
		[Theory]
		[InlineData(24, "")]
		[InlineData(25, "secret")]
		public void AllMailboxesStopsWithTheErrorOfAFolderTheServerRefuses(int kind, string password)
		{
			string store = Store("admin@example.com", "bob@example.com");
			string source = Mail.TempFolder();
			Mail.WriteMbox(Path.Combine(source, "bob.mbx"), "Beta");
			using (Ui ui = Start(source, kind, "admin@example.com", password, true))
			{
				File.WriteAllText(Path.Combine(store, "bob@example.com", ui.Run(() => ui.Control<TextBox>("outputPathTextBox").Text) + "_bob.mbx"), "");
				ui.Call("OnStartProcessClick", null, EventArgs.Empty);
				ui.WaitForJob();
				Assert.Contains(ui.Messages, m => m.Contains("_bob.mbx"));
			}
		}

		// "Pick user mailboxes...": the grid maps each source to the picked mailbox of its user.
		[Fact]
		public void PickedMailboxesGetTheirUsersSources()
		{
			string store = Store("admin@example.com", "alice@example.com", "bob@example.com", "carol@example.com");
			string source = Mail.TempFolder();
			Mail.WriteMbox(Path.Combine(source, "alice.mbx"), "Alpha");
			Mail.WriteMbox(Path.Combine(source, "bob.mbx"), "Beta");
			using (Ui ui = Start(source, 26, "admin@example.com", "secret", true))
			{
				ui.Form.BeginInvoke(new Action(() => ui.Control<CheckBox>("searchMailsCheckBox").Checked = true));
				SearchMails dialog = null;
				for (int i = 0; i < 100 && dialog == null; i++, Thread.Sleep(100))
					dialog = ui.Run(() => Application.OpenForms.OfType<SearchMails>().FirstOrDefault());
				Assert.NotNull(dialog);
				ui.Do(() =>
				{
					CheckedListBox list = UploadTests.Field<CheckedListBox>(dialog, "mailboxList");
					for (int i = 0; i < list.Items.Count; i++)
						list.SetItemChecked(i, list.Items[i].ToString().StartsWith("alice") || list.Items[i].ToString().StartsWith("bob"));
					UploadTests.Field<Button>(dialog, "okButton").PerformClick();
				});
				ui.WaitForJob();
				ui.Call("OnStartProcessClick", null, EventArgs.Empty);
				ui.WaitForJob();
				WaitForMessage(ui, "Migration has been successfully completed.");
				Assert.Equal(new[] { "Alpha one", "Alpha two" }, Subjects(Path.Combine(store, "alice@example.com"), "_alice.mbx"));
				Assert.Equal(new[] { "Beta one", "Beta two" }, Subjects(Path.Combine(store, "bob@example.com"), "_bob.mbx"));
			}
		}

		[Theory]
		[InlineData(25, "bob@example.com", "", "Please enter valid UserName / Password and Exchange Server name.")]
		[InlineData(25, "bob@example.com", "wrong", "Please enter valid UserName / Password and Exchange Server name.")]
		[InlineData(24, "", "", "Please enter valid Office 365 UserName.")]
		[InlineData(14, "bob@example.com", "", "Please enter valid Office 365 UserName / Password.")]
		[InlineData(25, "bob@example.com", "secret", "Please enter valid UserName / Password and Exchange Server name.", true)]
		public void AnEmptyFieldOrARefusedSignInShowsTheMessage(int kind, string user, string password, string message, bool noMailboxInfo = false)
		{
			// noMailboxInfo: the sign-in is taken, but the mailbox info fails (a file holds the Inbox's name).
			string store = Store("bob@example.com");
			if (noMailboxInfo)
				File.WriteAllText(Path.Combine(store, "bob@example.com", "Inbox"), "");
			using (Ui ui = Start(Mail.SourceFolder(), kind, user, password))
			{
				Assert.Equal(new[] { message }, ui.Messages);
				Assert.Null(ui.Get<Aspose.Email.Clients.Exchange.WebService.IEWSClient>("ewsClient"));
			}
		}
	}
}
