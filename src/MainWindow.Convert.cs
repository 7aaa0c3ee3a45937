/*
 * Converts one mail source at a time. ReadSourceMessages lazily yields each message of an mbox
 * file, or of the PST folders left checked in folderTree, together with a backslash folder path.
 * ReadFolderStructure then filters each message, names it and hands it to the writer its mode
 * selects. PST folders come from a depth-first walk in PstFolders, and their check state is copied
 * from the UI thread through TreeNodesOf before any PST message is read. UniquePath keeps
 * per-message files from overwriting each other, and in mode 6 the rows gathered in the loop
 * become a CSV once the loop ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// The converter every worker calls once per source file: reads each message of srcFile (an
		/// mbox file, or the folders of a PST that are checked in the tree), stops at cancelRequested,
		/// passes each message through the filters and hands it to the writer that the mode names.
		/// </summary>
		private void ReadFolderStructure(int mode, FolderInfo folderInfo, string destPath, string srcFile, string name,
			ExchangeFolderInfo exchangeFolderInfo, ImapClient imapClient, Chilkat.Imap chilkatImapClient, MailBee.ImapMail.Imap mailBeeImapClient)
		{
			// Takes the text after the last backslash; with no backslash LastIndexOf gives -1, so
			// the whole string is kept.
			string fileName = srcFile.Substring(srcFile.LastIndexOf('\\') + 1);
			string sourceName = Path.GetFileNameWithoutExtension(fileName);
			int messageCount = 0;
			List<string> reportRows = new List<string>();
			FolderInfo pstFolder = null;
			// In mode 0 the target folder is resolved again only when the folder path differs from
			// the previous message's, so consecutive messages of one folder reuse pstFolder.
			string pstFolderKey = null;
			// Starting at 0 means the first message in year-split mode always differs from pstYear
			// and triggers CreatePstYearWise.
			int pstYear = 0;
			// "One file per source (all)" hands no folder: the messages go into the root of the store at
			// currentPstPath, which the first source creates, without the source's folder levels.
			PersonalStorage flatStore = null;
			if (mode == 0 && folderInfo == null)
			{
				bool exists = File.Exists(currentPstPath);
				// An existing store is opened and added to by later sources; the display name is
				// set only when this call creates the file.
				flatStore = exists ? PersonalStorage.FromFile(currentPstPath, true) : PersonalStorage.Create(currentPstPath, FileFormatVersion.Unicode);
				if (!exists)
					flatStore.Store.ChangeDisplayName(currentDisplayName);
				folderInfo = flatStore.RootFolder;
			}
			// The enumeration is lazy, so the PST or mbox reader stays open during the loop and is
			// disposed when the loop ends, a break included.
			foreach (KeyValuePair<string, MapiMessage> item in ReadSourceMessages(srcFile, sourceName))
			{
				// Cancellation is checked once per message; after a break the flat store is still
				// disposed and the mode 6 report still written.
				if (cancelRequested)
					break;
				MapiMessage mapiMessage = item.Value;
				MailMessage mailMessage = mapiMessage.ToMailMessage();
				string sender = mailMessage.From.Count == 0 ? string.Empty : mailMessage.From[0].Address;
				// Filtered-out messages are skipped before messageCount rises, so the count, and
				// the fallback names built from it, cover only kept messages.
				if (customPathCheckBox.Checked && !MatchesFilter(mapiMessage, sender, mailMessage.Date))
					continue;
				messageCount++;
				currentFolderName = item.Key;
				string folderPath = Path.Combine(destPath, item.Key);
				string baseName = BuildMessageFileName(mapiMessage, mailMessage, messageCount);
				// With no usable name the running count is used, e.g. the third kept message
				// becomes 3 before normalizing and sanitizing.
				if (baseName.Length == 0)
					baseName = messageCount.ToString();
				NormalizeText(ref baseName);
				baseName = SanitizeFileName(ref baseName);
				switch (mode)
				{
					case 0:
						if (item.Key != pstFolderKey)
						{
							pstFolderKey = item.Key;
							// The source's own name, or any folder in flat mode, maps to the given
							// folder itself; other paths get their subfolder chain found or
							// created under it.
							pstFolder = item.Key == sourceName || flatStore != null ? folderInfo : PstFolderChain(folderInfo, item.Key);
						}
						// With pstSplitIndex at 6, each change of year between one message and the
						// next calls CreatePstYearWise, which can swap pstFolder through ref;
						// other split settings check size before every message.
						if (splitPstCheckBox.Checked && pstSplitIndex == 6)
						{
							if (mailMessage.Date.Year != pstYear)
							{
								pstYear = mailMessage.Date.Year;
								CreatePstYearWise(ref pstFolder, string.Empty, item.Key, folderInfo, pstYear);
							}
						}
						else if (splitPstCheckBox.Checked)
							CheckPstSize(ref pstFolder, string.Empty, item.Key);
						pstFolder.AddMessage(mapiMessage);
						break;
					case 12:
						// Mode 12 writes into the shared mboxWriter, which this method neither
						// opens nor closes.
						mboxWriter.WriteMessage(mailMessage);
						break;
					case 1:
						Directory.CreateDirectory(folderPath);
						mailMessage.Save(UniquePath(folderPath, baseName, ".eml"), SaveOptions.DefaultEml);
						SaveAttachments(mapiMessage, baseName, fileName);
						break;
					case 2:
						Directory.CreateDirectory(folderPath);
						mapiMessage.Save(UniquePath(folderPath, baseName, ".msg"));
						break;
					case 3:
					case 23:
						// The folder path becomes nested directories plus a file, e.g. Inbox\Work
						// under destPath gives Inbox/Work.mbox; the writer is opened and disposed
						// for every message.
						string mboxPath = Path.Combine(destPath, item.Key.Replace('\\', Path.DirectorySeparatorChar) + ".mbox");
						Directory.CreateDirectory(Path.GetDirectoryName(mboxPath));
						using (MboxrdStorageWriter writer = new MboxrdStorageWriter(mboxPath, true))
							writer.WriteMessage(mailMessage);
						break;
					case 4:
						string subfolderPath = Path.Combine(destPath, item.Key.Replace('\\', Path.DirectorySeparatorChar));
						Directory.CreateDirectory(subfolderPath);
						mailMessage.Save(UniquePath(subfolderPath, baseName, ".eml"), SaveOptions.DefaultEml);
						break;
					case 5:
						Directory.CreateDirectory(folderPath);
						ConvertMessageToHtml(mailMessage, mapiMessage, UniquePath(folderPath, baseName, ".html"), folderPath);
						break;
					case 6:
						reportRows.Add(BuildMessageRecord(mapiMessage, mailMessage, Path.Combine(destPath, "Attachments")));
						break;
					case 8:
						Directory.CreateDirectory(folderPath);
						mailMessage.Save(UniquePath(folderPath, baseName, ".html"), SaveOptions.DefaultHtml);
						break;
					case 7:
					case 16:
						Directory.CreateDirectory(folderPath);
						mailMessage.Save(UniquePath(folderPath, baseName, ".mhtml"), SaveOptions.DefaultMhtml);
						break;
					case 19:
						Directory.CreateDirectory(folderPath);
						mailMessage.Save(UniquePath(folderPath, baseName, ".emlx"), SaveOptions.DefaultEmlx);
						break;
					case 20:
						Directory.CreateDirectory(folderPath);
						// Mode 20 ignores baseName and uses a random 12-character name, with
						// UniquePath still guarding against a clash.
						mailMessage.Save(UniquePath(folderPath, GenerateRandomUpperName(12), ".eml"), SaveOptions.DefaultEml);
						break;
					case 9:
					case 22:
						WriteArchiveMessage(mode, destPath, item.Key, baseName, mailMessage, mapiMessage);
						break;
					case 10:
						WriteNotesDocument(name, item.Key, mailMessage, mapiMessage);
						break;
					case 11:
					case 24:
						UploadToExchange(mode, exchangeFolderInfo, item.Key, mailMessage, mapiMessage);
						break;
					case 21:
						UploadToMailbox(destPath, item.Key, mailMessage, mapiMessage, imapClient, chilkatImapClient, mailBeeImapClient);
						break;
				}
			}
			// The flat store stays open for the whole loop and is disposed only once, after all
			// messages of this source are added.
			if (flatStore != null)
				flatStore.Dispose();
			if (mode == 6)
				WriteReport(destPath, sourceName, reportRows);
			// Progress is the source's 1-based position in srcMboxFiles; a file missing from the
			// list gives 0.
			SetStatusMessage(srcMboxFiles.IndexOf(srcFile) + 1);
		}

		/// <summary>
		/// The messages of a source file with the folder each stands in: an mbox file is one folder
		/// named after the file; a PST gives its folders whose tree nodes are not unchecked.
		/// </summary>
		private IEnumerable<KeyValuePair<string, MapiMessage>> ReadSourceMessages(string srcFile, string sourceName)
		{
			// Only the extension decides the format, without regard to case; every other file is
			// read as mbox.
			if (srcFile.ToLower().EndsWith(".pst"))
			{
				using (PersonalStorage pst = PersonalStorage.FromFile(srcFile, false))
				{
					List<string> uncheckedFolders = new List<string>();
					// A folder is skipped only when its own node is unchecked; a folder with no
					// node, or a checked child of an unchecked parent, is still read.
					foreach (TreeNodeInfo node in TreeNodesOf(srcFile))
						if (!node.Checked)
							uncheckedFolders.Add(node.Path);
					foreach (KeyValuePair<string, FolderInfo> folder in PstFolders(pst.RootFolder, string.Empty))
					{
						if (uncheckedFolders.Contains(folder.Key))
							continue;
						foreach (MessageInfo info in folder.Value.GetContents())
							yield return new KeyValuePair<string, MapiMessage>(folder.Key, pst.ExtractMessage(info));
					}
				}
				yield break;
			}
			using (MboxrdStorageReader reader = new MboxrdStorageReader(srcFile))
			{
				MailMessage message;
				while ((message = reader.ReadNextMessage()) != null)
					yield return new KeyValuePair<string, MapiMessage>(sourceName, MapiMessage.FromMailMessage(message));
			}
		}

		private IEnumerable<KeyValuePair<string, FolderInfo>> PstFolders(FolderInfo folder, string path)
		{
			foreach (FolderInfo subFolder in folder.GetSubFolders())
			{
				// Paths join display names with backslashes, e.g. Top\Inbox, the same form
				// CollectFolderNodes builds, so the unchecked list can match them.
				string subPath = path.Length == 0 ? subFolder.DisplayName : path + "\\" + subFolder.DisplayName;
				// A folder is yielded before its subfolders, so messages arrive parent first.
				yield return new KeyValuePair<string, FolderInfo>(subPath, subFolder);
				foreach (KeyValuePair<string, FolderInfo> inner in PstFolders(subFolder, subPath))
					yield return inner;
			}
		}

		/// <summary>
		/// A copy of one node's path and check state, so the worker thread uses the data without
		/// touching the control.
		/// </summary>
		private struct TreeNodeInfo
		{
			public string Path;
			public bool Checked;
		}

		/// <summary>
		/// The folder nodes under the tree node of srcFile, with their paths below it.
		/// </summary>
		private List<TreeNodeInfo> TreeNodesOf(string srcFile)
		{
			List<TreeNodeInfo> nodes = new List<TreeNodeInfo>();
			// Invoke blocks until the UI thread has finished the walk, so the list is complete
			// when returned.
			folderTree.Invoke(new System.Windows.Forms.MethodInvoker(() =>
			{
				foreach (System.Windows.Forms.TreeNode root in folderTree.Nodes)
					CollectFileNodes(root, srcFile, nodes);
			}));
			return nodes;
		}

		private void CollectFileNodes(System.Windows.Forms.TreeNode node, string srcFile, List<TreeNodeInfo> nodes)
		{
			// Drops the first segment of FullPath, e.g. root Files with child C:\mail\a.pst gives
			// C:\mail\a.pst; Level > 0 keeps a root node from matching.
			string path = node.FullPath.Substring(node.FullPath.IndexOf('\\') + 1);
			if (node.Level > 0 && path == srcFile)
			{
				foreach (System.Windows.Forms.TreeNode child in node.Nodes)
					CollectFolderNodes(child, string.Empty, nodes);
				// Nodes below a matching file node are not searched for further file matches.
				return;
			}
			foreach (System.Windows.Forms.TreeNode child in node.Nodes)
				CollectFileNodes(child, srcFile, nodes);
		}

		private void CollectFolderNodes(System.Windows.Forms.TreeNode node, string parent, List<TreeNodeInfo> nodes)
		{
			string path = parent.Length == 0 ? node.Text : parent + "\\" + node.Text;
			nodes.Add(new TreeNodeInfo { Path = path, Checked = node.Checked });
			foreach (System.Windows.Forms.TreeNode child in node.Nodes)
				CollectFolderNodes(child, path, nodes);
		}

		private static FolderInfo PstFolderChain(FolderInfo folder, string path)
		{
			foreach (string name in path.Split('\\'))
				folder = folder.GetSubFolder(name) ?? folder.AddSubFolder(name);
			return folder;
		}

		private static string UniquePath(string folder, string baseName, string extension)
		{
			string path = Path.Combine(folder, baseName + extension);
			// Counts up from 1 until a free name is found: with a.eml and a_1.eml present the
			// result is a_2.eml.
			for (int i = 1; File.Exists(path); i++)
				path = Path.Combine(folder, baseName + "_" + i + extension);
			return path;
		}

		/// <summary>
		/// The report of mode 6: a header row (the chosen language's labels where it has them), then a row a message.
		/// </summary>
		private void WriteReport(string destPath, string sourceName, List<string> rows)
		{
			string subject = "Subject", from = "From", to = "To", cc = "Cc", date = "Date", size = "Size", error = "Error";
			SetFolderLabels(ref subject, ref from, ref to, ref cc, ref date, ref size, ref error);
			// In the order of BuildMessageRecord's eight fields; size and error have no field there.
			rows.Insert(0, string.Join(",", new[] { date, subject, "Body", from, to, cc, "Attachments", "Attachment folder" }));
			// The CSV is named after the source and replaces any file of that name.
			File.WriteAllLines(Path.Combine(destPath, sourceName + ".csv"), rows);
		}
	}
}
