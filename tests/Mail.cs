using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace WelneLix.Tests
{
	// Test data: mbox files written as text, a folder of them, and a fresh temporary folder.
	public static class Mail
	{
		public static string TempFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "wl-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(path);
			return path;
		}

		// An mbox file of two messages; the second has an attachment. subjects name them.
		public static void WriteMbox(string path, string subjectPrefix, int year = 2020)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("From alice@example.com Mon Jan  6 10:00:00 " + year + "\n");
			sb.Append("From: Alice <alice@example.com>\nTo: bob@example.com\nSubject: " + subjectPrefix + " one\n");
			sb.Append("Date: Mon, 06 Jan " + year + " 10:00:00 +0000\nMessage-ID: <" + Guid.NewGuid() + "@example.com>\n\nHello one\n>From the archive\n\n");
			sb.Append("From carol@example.com Tue Feb  4 11:00:00 " + (year + 1) + "\n");
			sb.Append("From: Carol <carol@example.com>\nTo: bob@example.com\nSubject: " + subjectPrefix + " two\n");
			sb.Append("Date: Tue, 04 Feb " + (year + 1) + " 11:00:00 +0000\nMessage-ID: <" + Guid.NewGuid() + "@example.com>\n");
			sb.Append("MIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"b1\"\n\n--b1\nContent-Type: text/plain\n\nHello two\n");
			sb.Append("--b1\nContent-Type: text/plain; name=\"note.txt\"\nContent-Disposition: attachment; filename=\"note.txt\"\n\nattached text\n--b1--\n\n");
			File.WriteAllText(path, sb.ToString());
		}

		// A source folder holding a.mbx and sub/b.mbx; a new temporary one unless folder is given.
		public static string SourceFolder(string folder = null)
		{
			folder = folder ?? TempFolder();
			Directory.CreateDirectory(folder);
			WriteMbox(Path.Combine(folder, "a.mbx"), "Alpha");
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			WriteMbox(Path.Combine(folder, "sub", "b.mbx"), "Beta");
			return folder;
		}

		// A source folder holding box.pst: Inbox with "Pst one" and "Pst two", Inbox\Projects with "Pst one", Junk with "Pst two".
		public static string PstFolder()
		{
			string folder = TempFolder(), mbox = Path.Combine(TempFolder(), "m.mbx");
			WriteMbox(mbox, "Pst");
			List<MapiMessage> messages = new List<MapiMessage>();
			using (MboxrdStorageReader reader = new MboxrdStorageReader(mbox))
				for (MailMessage message; (message = reader.ReadNextMessage()) != null;)
					messages.Add(MapiMessage.FromMailMessage(message));
			using (PersonalStorage pst = PersonalStorage.Create(Path.Combine(folder, "box.pst"), FileFormatVersion.Unicode))
			{
				FolderInfo inbox = pst.RootFolder.AddSubFolder("Inbox");
				inbox.AddMessage(messages[0]);
				inbox.AddMessage(messages[1]);
				inbox.AddSubFolder("Projects").AddMessage(messages[0]);
				pst.RootFolder.AddSubFolder("Junk").AddMessage(messages[1]);
			}
			return folder;
		}
	}
}
