/*
 * Drives the folder page of the wizard: scanning a source into the tree, the checked mailboxes
 * reaching srcMboxFiles, the warning when nothing is checked, and a stopped scan. defaultViewMode
 * tracks the page, 3 for the folder tree and 4 after it. Flatten lists a node with all its
 * descendants, so searches reach nested folders.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
	public class SourceTests
	{
		// Walks the wizard to page 3 with folder as the source, as the Browse dialog sets it.
		internal static void ScanFolder(Ui ui, string folder)
		{
			ui.Do(() => ui.Control<TextBox>("searchTextBox").Text = folder);
			ui.Set("strSourceDirectory", folder);
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.Call("NextStepClicked", null, EventArgs.Empty);
			ui.WaitForJob();
		}

		[Fact]
		public void ScanShowsBothMailboxesAndTheCheckedOnesReachTheFileList()
		{
			string folder = Mail.SourceFolder();
			using (Ui ui = new Ui())
			{
				// The path box is read-only, so ScanFolder writes its text through the UI thread
				// and sets strSourceDirectory directly.
				Assert.True(ui.Control<TextBox>("searchTextBox").ReadOnly);
				ScanFolder(ui, folder);
				string[] paths = ui.Run(() => ui.Control<TreeView>("folderTree").Nodes.Cast<TreeNode>().SelectMany(Flatten).Select(n => n.FullPath).ToArray());
				// FullPath joins node texts with the tree's path separator, a backslash unless it
				// is changed.
				Assert.Contains(paths, p => p.EndsWith("\\a.mbx"));
				Assert.Contains(paths, p => p.EndsWith("\\sub\\b.mbx"));

				ui.Call("NextStepClicked", null, EventArgs.Empty);
				ArrayList files = ui.Get<ArrayList>("srcMboxFiles");
				// Sorted before comparing, so the order the list was filled in does not matter.
				Assert.Equal(new[] { folder + "\\a.mbx", folder + "\\sub\\b.mbx" }, files.Cast<string>().OrderBy(f => f).ToArray());
				Assert.Equal(4, ui.Get<int>("defaultViewMode"));
			}
		}

		[Fact]
		public void NothingCheckedWarnsAndStaysOnTheFolderPage()
		{
			string folder = Mail.SourceFolder();
			using (Ui ui = new Ui())
			{
				ScanFolder(ui, folder);
				// Clearing the first top-level node's check is enough here for Next to warn with
				// lookup 5154 and keep the page at 3.
				ui.Do(() => ui.Control<TreeView>("folderTree").Nodes[0].Checked = false);
				ui.Call("NextStepClicked", null, EventArgs.Empty);
				Assert.Equal(new[] { Resources.StringLookup.Get(5154) }, ui.Messages);
				Assert.Equal(3, ui.Get<int>("defaultViewMode"));
			}
		}

		// Yes on the stop question ends a running scan's walk through subfolders too.
		[Fact]
		public void CancelledScanAddsNoFolders()
		{
			using (Ui ui = new Ui())
			{
				ui.Answer = DialogResult.Yes;
				ui.Call("OnStopScanClick", null, EventArgs.Empty);
				TreeNode root = ui.Run(() => ui.Control<TreeView>("folderTree").Nodes.Add("root"));
				// ScanDirectory runs on the UI thread after the stop request was answered Yes, and
				// the test requires it to add no nodes under root.
				ui.Call("ScanDirectory", Mail.SourceFolder(), root);
				Assert.Equal(0, ui.Run(() => root.Nodes.Count));
			}
		}

		// Unchecks the tree node of a PST's Junk folder; the job reads the tree when it runs.
		internal static void UncheckJunk(Ui ui)
		{
			ui.Do(() => ui.Control<TreeView>("folderTree").Nodes.Cast<TreeNode>().SelectMany(Flatten).Single(n => n.Text == "Junk").Checked = false);
		}

		private static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNode node)
		{
			return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Flatten));
		}
	}
}
