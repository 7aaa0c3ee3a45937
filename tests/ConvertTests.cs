/*
 * Drives the converter window end to end through the Ui helper: it scans a source, chooses an
 * output kind and folder on page 4, presses the action button, waits for the job and then checks
 * the files written. Convert is shared with the archive tests. Its options callback runs after the
 * kind and folder are set and before the job starts, so a test can tick settings or delete a
 * scanned source at that point. The tests check message counts for each file kind and what ends up
 * in the files: PST folders, MSG fields, HTML attachment links, a missing template, the subject
 * filter and saving beside the source.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
	public class ConvertTests
	{
		// Scans a source of a.mbx and sub/b.mbx, picks the output kind and folder on page 4 and
		// presses the action button, as a user would; returns when the job's worker has ended.
		internal static Ui Convert(int kind, string output, Action<Ui> options = null, string source = null)
		{
			Ui ui = new Ui();
			SourceTests.ScanFolder(ui, source ?? Mail.SourceFolder());
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.Do(() => ui.Control<ComboBox>("folderComboBox").SelectedIndex = kind);
			// With a null output the text box keeps what the window filled in; the
			// save-beside-source test relies on this.
			if (output != null)
				ui.Do(() => ui.Control<TextBox>("outputPathTextBox").Text = output);
			if (options != null)
				options(ui);
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.WaitForJob();
			return ui;
		}

		private static string[] Files(string folder, string pattern)
		{
			// Searches subfolders too, because kinds write into per-source or per-folder
			// subfolders.
			return Directory.GetFiles(folder, pattern, SearchOption.AllDirectories);
		}

		/// <summary>
		/// The count is per message for per-message kinds (2 + 2 = 4) and per source file for kinds
		/// 6, 7, 8 and 23, which write one .mbox or .csv for each of a.mbx and b.mbx.
		/// </summary>
		[Theory]
		[InlineData(1, "*.eml", 4)]
		[InlineData(2, "*.msg", 4)]
		[InlineData(3, "*.msg", 4)]
		[InlineData(11, "*.msg", 4)]
		[InlineData(12, "*.emlx", 4)]
		[InlineData(16, "*.html", 4)]
		[InlineData(19, "*.mhtml", 4)]
		[InlineData(4, "*.eml", 4)]
		[InlineData(5, "*.eml", 4)]
		[InlineData(8, "*.csv", 2)]
		[InlineData(9, "*.mhtml", 4)]
		[InlineData(10, "*.html", 4)]
		[InlineData(6, "*.mbox", 2)]
		[InlineData(7, "*.mbox", 2)]
		[InlineData(23, "*.mbox", 2)]
		public void FileKindWritesEveryMessage(int kind, string pattern, int count)
		{
			string output = Mail.TempFolder();
			using (Ui ui = Convert(kind, output))
			{
				Assert.Equal(count, Files(output, pattern).Length);
				Assert.NotEmpty(ui.Messages);
			}
		}

		// A source gone since the scan is named in the final message; a TempFolder that was not moved stays.
		[Fact]
		public void Kind23ReportsAFailedSourceAndKeepsAnUnmovedTempFolder()
		{
			// gone is assigned inside the options callback, so it holds the deleted source's path
			// by the time the final message is checked.
			string output = Mail.TempFolder(), kept = Path.Combine(output, "TempFolder", "keep.txt"), gone = null;
			Directory.CreateDirectory(Path.GetDirectoryName(kept));
			File.WriteAllText(kept, "kept");
			using (Ui ui = Convert(23, output, u => File.Delete((gone = u.Get<System.Collections.ArrayList>("srcMboxFiles")[0].ToString()).Replace('\\', '/'))))
			{
				Assert.True(File.Exists(kept));
				// The path expected in the message is the one the scan recorded, before its
				// backslashes were turned into slashes for the delete.
				Assert.Contains(ui.Messages, m => m.StartsWith("Extraction Completed with errors...\n" + gone));
			}
		}

		[Fact]
		public void Kind6WritesAPstsCheckedFoldersAndSubfolders()
		{
			string output = Mail.TempFolder();
			// The PST source is used with SourceTests.UncheckJunk as the options, so only the
			// folders left checked are converted.
			using (Convert(6, output, SourceTests.UncheckJunk, Mail.PstFolder()))
			{
				string[] files = Files(output, "*.mbox");
				Assert.Equal(new[] { "Inbox.mbox", "Projects.mbox" }, files.Select(Path.GetFileName).OrderBy(f => f));
				// Projects is a subfolder of Inbox, so its mbox is written inside a folder named
				// Inbox.
				Assert.Equal("Inbox", Path.GetFileName(Path.GetDirectoryName(files.Single(f => f.EndsWith("Projects.mbox")))));
				// Counts messages by their Subject: header lines, so Inbox.mbox must hold exactly
				// two.
				Assert.Equal(2, File.ReadAllLines(files.Single(f => f.EndsWith("Inbox.mbox"))).Count(l => l.StartsWith("Subject:")));
			}
		}

		[Fact]
		public void Kind2WritesOutlookMsgFiles()
		{
			string output = Mail.TempFolder();
			using (Convert(2, output))
			{
				// Exactly one of the written .msg files may have the subject "Alpha two"; its
				// sender and single attachment are then checked.
				MsgReader.Outlook.Storage.Message msg = Assert.Single(Files(output, "*.msg").Select(f => new MsgReader.Outlook.Storage.Message(f, FileAccess.Read)), m => m.Subject == "Alpha two");
				Assert.Equal("carol@example.com", msg.Sender.Email);
				Assert.Equal("note.txt", ((MsgReader.Outlook.Storage.Attachment)Assert.Single(msg.Attachments)).FileName);
			}
		}

		// An HTML message with an unnamed inline image still gets its attachment's link in the page.
		[Fact]
		public void Kind16LinksAttachmentsBesideAnUnnamedInlinePart()
		{
			string source = Mail.TempFolder(), output = Mail.TempFolder();
			// The image part has a Content-ID but no file name, while note.txt is a named
			// attachment; the page must still link note.txt.
			File.WriteAllText(Path.Combine(source, "h.mbx"), "From a@example.com Mon Jan  6 10:00:00 2020\nFrom: a@example.com\nSubject: Pic\n"
				+ "MIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"b\"\n\n--b\nContent-Type: text/html\n\n<p>hi <img src=\"cid:i1\"></p>\n"
				+ "--b\nContent-Type: image/png\nContent-ID: <i1>\nContent-Transfer-Encoding: base64\n\niVBORw0K\n"
				+ "--b\nContent-Type: text/plain; name=\"note.txt\"\nContent-Disposition: attachment; filename=\"note.txt\"\n\nx\n--b--\n\n");
			using (Convert(16, output, null, source))
				Assert.Contains("note.txt", File.ReadAllText(Assert.Single(Files(output, "*.html"))));
		}

		// Without its page template, kind 16 does not report a completed conversion.
		[Fact]
		public void Kind16WithoutItsTemplateDoesNotReportSuccess()
		{
			string template = Resources.StringLookup.Get(7541) + Resources.StringLookup.Get(36791);
			// The template is renamed for the test and renamed back in finally, so a failing
			// assert does not leave it missing for later tests.
			File.Move(template, template + ".off");
			try
			{
				using (Ui ui = Convert(16, Mail.TempFolder()))
					Assert.DoesNotContain(ui.Messages, m => m.StartsWith(Resources.MessageBoxResources.CreatingConversion));
			}
			finally
			{
				File.Move(template + ".off", template);
			}
		}

		// The Settings tab's filters count only with "Use the settings below" ticked.
		[Theory]
		[InlineData(true, 2)]
		[InlineData(false, 4)]
		public void SubjectFilterAppliesOnlyWithTheSettingsSwitch(bool useSettings, int count)
		{
			string output = Mail.TempFolder();
			using (Ui ui = Convert(1, output, u => u.Do(() =>
			{
				u.Control<CheckBox>("customPathCheckBox").Checked = useSettings;
				u.Control<CheckBox>("subjectFilterCheckBox").Checked = true;
				u.Control<TextBox>("subjectFilterTextBox").Text = "two";
			})))
			{
				string[] files = Files(output, "*.eml");
				// Two of the four fixture messages contain "two" (Alpha two, Beta two), so the
				// filter leaves 2; without the switch all 4 are written, and not all of them
				// contain it.
				Assert.Equal(count, files.Length);
				Assert.Equal(useSettings, files.All(f => File.ReadAllText(f).Contains("two")));
			}
		}

		// "Save beside the source folder" puts the output in the source folder's parent.
		[Fact]
		public void SaveBesideTheSourceFolderWritesIntoItsParent()
		{
			string parent = Mail.TempFolder();
			// The source is made at parent/box and no output folder is typed, so the four .eml
			// files found under parent can only come from the save-beside setting.
			using (Ui ui = Convert(1, null, u => u.Do(() => u.Control<CheckBox>("saveBesideSourceCheckBox").Checked = true), Mail.SourceFolder(Path.Combine(parent, "box"))))
			{
				Assert.Equal(4, Files(parent, "*.eml").Length);
			}
		}
	}
}
