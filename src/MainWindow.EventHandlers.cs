/*
 * Handles the wizard form's folder selection, tree checkbox behaviour and web links. Picking a
 * source folder clears the collected folder list and resets the export flag, then stores the
 * chosen path in both the search box and the source-directory field. Checking or unchecking a tree
 * node copies that state to its children. Each child change raises the after-check event again, so
 * the state cascades down the whole subtree. Root nodes are drawn without checkboxes, and the link
 * handlers pass fixed addresses to the shell.
 */
using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TIFFConverterWizard;

namespace WelneLix
{
    partial class MainWindow
    {
        private void OnFirstLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void OnSecondLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void OnThirdLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void BrowseSourceFolder(object sender, EventArgs e)
        {
            try
            {
                // Cleared before the dialog opens, so even a cancelled pick leaves the list empty.
                folderInfoList.Clear();
                FolderSelect.FolderSelectDialog folderSelectDialog = new FolderSelect.FolderSelectDialog();
                // ShowDialog returns true only when the user confirms a folder; on cancel the text
                // box, path and export flag keep their earlier values.
                if (folderSelectDialog.ShowDialog(Handle))
                {
                    searchTextBox.Text = folderSelectDialog.FileName;
                    // A new source folder replaces any files chosen earlier.
                    useChosenFiles = false;
                    strSourceDirectory = folderSelectDialog.FileName;
                }
            }
            catch
            {
                // Any exception from the dialog ends up here and only hides the credentials group;
                // the path fields are unchanged, but the folder list has already been cleared.
                credentialsGroup.Visible = false;
            }
        }

        private void OnFormLoaded(object sender, EventArgs e)
        {
        }

        private void OnTreeNodeAfterCheck(object sender, TreeViewEventArgs e)
        {
            // Expanding first keeps the children visible while their checkmarks change.
            e.Node.ExpandAll();
            // Leaf nodes have nothing to pass on. Example: checking a root with two children, each
            // holding one grandchild, sets both children, and their own after-check events then
            // set both grandchildren.
            if (e.Node.Nodes.Count != 0)
            {
                if (e.Node.Checked)
                {
                    CheckChildNodes(e.Node);
                }
                else
                {
                    UncheckChildNodes(e.Node);
                }
            }
        }

        private void OnDrawTreeNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Only top-level nodes have their checkbox hidden; deeper levels keep theirs, so only
            // they can be checked by the user.
            if (e.Node.Level == 0)
            {
                TreeViewExtensions.HideCheckBox(e.Node);
            }
            // Lets the system draw the node normally after the checkbox change.
            e.DrawDefault = true;
        }

        private void CheckChildNodes(TreeNode treeNode)
        {
            // Copies the parent's current Checked value to each direct child only; deeper levels
            // are reached through the after-check events these assignments raise.
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = treeNode.Checked;
            }
        }

        private void UncheckChildNodes(TreeNode treeNode)
        {
            // Same copy of the parent's state as when checking, so an unchecked parent clears each
            // child, and those children clear their own children through the same event.
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = treeNode.Checked;
            }
        }

        private void OnEventOne(object sender, EventArgs e)
        {
        }

        private void OnEventTwo(object sender, EventArgs e)
        {
        }

        private void OnEventThree(object sender, EventArgs e)
        {
        }

        private void OnEventFour(object sender, EventArgs e)
        {
        }

        private void OnEventFive(object sender, EventArgs e)
        {
        }

        private void OnEventSix(object sender, EventArgs e)
        {
        }

        private void OnPaintOne(object sender, PaintEventArgs e)
        {
        }

        private void OnEventSeven(object sender, EventArgs e)
        {
        }

        private void OnEventEight(object sender, EventArgs e)
        {
        }

        private void OnPaintTwo(object sender, PaintEventArgs e)
        {
        }

        private void OnEventNine(object sender, EventArgs e)
        {
        }

        private void OnPaintThree(object sender, PaintEventArgs e)
        {
        }

        private void OnPaintFour(object sender, PaintEventArgs e)
        {
        }

        private void OnPaintFive(object sender, PaintEventArgs e)
        {
        }

        private void OnEventTen(object sender, EventArgs e)
        {
        }

        private void OnPaintSix(object sender, PaintEventArgs e)
        {
        }

        private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void OnEventEleven(object sender, EventArgs e)
        {
        }

        private void OnEventTwelve(object sender, EventArgs e)
        {
        }

        private void OnEventThirteen(object sender, EventArgs e)
        {
        }

        private void OnEventFourteen(object sender, EventArgs e)
        {
        }

        private void OnEventFifteen(object sender, EventArgs e)
        {
        }

        private void OnPaintSeven(object sender, PaintEventArgs e)
        {
        }

        private void OnEventSixteen(object sender, EventArgs e)
        {
        }

        private void OnEventSeventeen(object sender, EventArgs e)
        {
        }

        private void OnEventEighteen(object sender, EventArgs e)
        {
        }

        private void OnEventNineteen(object sender, EventArgs e)
        {
        }

        private void OnEventTwenty(object sender, EventArgs e)
        {
        }

        private void OnEventTwentyOne(object sender, EventArgs e)
        {
        }

        private void OnEventTwentyTwo(object sender, EventArgs e)
        {
        }

        private void OpenFirstWebsite(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // On .NET Framework, Process.Start uses the shell by default, so an address opens in
            // the user's default browser.
            Process.Start(new ProcessStartInfo("https://www.vendor.example/download/nsf-to-pst-converter-setup.exe"));
        }

        private void OpenSecondWebsite(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://purchase.aspose.com/pricing/email/net"));
        }

        private void OpenThirdWebsite(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process process = Process.Start(new ProcessStartInfo("https://shop.vendor.example/cart.php?a=add&pid=120"));
        }

        private void OnEventTwentyThree(object sender, EventArgs e)
        {
        }
    }
}
