/*
 * Handles MainWindow's tab, checkbox and folder-tree events. The first three handlers switch the
 * action button between two looked-up labels and store the format index. On a tree selection,
 * ProcessSelectedNode builds a path from the selected node's ancestor names and finds the first
 * prefix that exists as a file. It then either starts exportWorker with that node and file or
 * updates lastFolderPath. The handlers share lastSelectedNode, lastFolderPath, ignoredNodes and
 * outputKind, and a selection change is refused while exportWorker is busy.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        private void UpdateButtonLabel(object sender, EventArgs e)
        {
            // The tab caption is trimmed before it is compared with the looked-up string, so
            // surrounding whitespace in the caption does not block the match.
            string tabSelected = this.mainTabs.SelectedTab.Text.Trim();
            if (tabSelected == Resources.StringLookup.Get(4830))
            {
                if (customPathCheckBox.Checked && debugCheckBox.Checked)
                {
                    ResetFormControls();
                }
                this.actionButton.Text = Resources.StringLookup.Get(4859);
                // The merge checkbox only swaps the label when outputKind is 24, 25 or 26; for any
                // other value the label stays at string 4859.
                if (outputKind == 24 || outputKind == 25 || outputKind == 26)
                {
                    if (this.allMailboxesCheckBox.Checked)
                    {
                        this.actionButton.Text = Resources.StringLookup.Get(4876);
                    }
                }
            }
        }
        private void OnFormatIndexChanged(object sender, EventArgs e)
        {
            formatIndex = formatComboBox.SelectedIndex;
        }
        private void OnMergeCheckedChanged(object sender, EventArgs e)
        {
            // Unlike UpdateButtonLabel, this checks neither the selected tab nor outputKind.
            if (allMailboxesCheckBox.Checked)
                actionButton.Text = Resources.StringLookup.Get(4876);
            else
                actionButton.Text = Resources.StringLookup.Get(4859);
        }

        private void OnNodeSelecting(object sender, TreeViewEventArgs e)
        {
            try
            {
                // While an export runs, the selection is put back to the node recorded by the last
                // ProcessSelectedNode run, and no processing happens.
                if ((exportWorker != null && exportWorker.IsBusy))
                {
                    folderTree.SelectedNode = lastSelectedNode;
                    return;
                }
            }
            catch (Exception)
            { }

            try
            {
                ProcessSelectedNode();
            }
            catch { }
        }
        /// <summary>
        /// Matches the selected node's path against the file system, then either starts
        /// exportWorker with the node and matched file or stores the resolved path in
        /// lastFolderPath.
        /// </summary>
        private void ProcessSelectedNode()
        {
            string result = string.Empty;

            try
            {
                string FilePath = string.Empty;
                List<string> PreNode = new List<string>();
                // An empty lastFolderPath ends the method at once, so nothing is processed until
                // that field holds a value.
                if (lastFolderPath != string.Empty)
                {
                    FilePath = string.Empty;
                    PreNode.Clear();
                    // PreNode holds names from the selected node up to the root, with index 0
                    // being the selected node; ancestors named like the machine are skipped.
                    PreNode.Add(folderTree.SelectedNode.Name);
                    lastSelectedNode = folderTree.SelectedNode;
                    TreeNode tnParent = folderTree.SelectedNode.Parent;
                    while (tnParent != null)
                    {
                        string ComputerName = Environment.MachineName;
                        if (tnParent.Name != ComputerName)
                        {
                            PreNode.Add(tnParent.Name);
                        }
                        tnParent = tnParent.Parent;
                    }

                    string FileCheck = string.Empty;
                    string returnValue = string.Empty;
                    bool found = false;
                    int searchIndex = 0;
                    // Prefixes are built root-first. For PreNode ["Inbox","a.pst","C:"], "C:"
                    // fails, a separator is appended, and "C:<sep>a.pst" exists at i=1, giving
                    // searchIndex 0; a match at i=0 gives -1.
                    for (int i = PreNode.Count - 1; i >= 0; i--)
                    {
                        string node = PreNode[i];
                        FileCheck += node;
                        if (File.Exists(FileCheck))
                        {
                            searchIndex = (i - 1);
                            found = true;
                            returnValue = FileCheck;
                            break;
                        }
                        else
                        {
                            // No separator follows the last name, so FileCheck ends as the full
                            // joined path when nothing matches.
                            if (i != 0)
                                FileCheck += Resources.StringLookup.Get(7541);
                        }
                    }

                    int iNodeLength = folderTree.SelectedNode.GetNodeCount(true);
                    // A lone child whose Text equals string 43522 is removed, which drops
                    // iNodeLength to 0 so the node can pass the export check.
                    if (iNodeLength == 1)
                    {
                        TreeNode tnChild = folderTree.SelectedNode.Nodes[0];
                        if (tnChild.Text == Resources.StringLookup.Get(43522))
                        {
                            folderTree.SelectedNode.Nodes.Clear();
                            iNodeLength = folderTree.SelectedNode.GetNodeCount(true);
                        }
                    }
                    bool FolderExist = false;
                    for (int i = 0; i < ignoredNodes.Count; i++)
                    {
                        // ignoredNodes is matched by reference, not by name or text.
                        if (folderTree.SelectedNode == ignoredNodes[i])
                        {
                            FolderExist = true;
                            break;
                        }
                    }
                    // The export starts only for a selected file node with no real children, or
                    // for a node in ignoredNodes, and only when CanLoadSourceFile returns
                    // true.
                    if ((searchIndex == -1 && found && iNodeLength <= 0) || FolderExist)
                    {
                        bool infoFlag = CanLoadSourceFile(folderTree.SelectedNode, returnValue, true);
                        if (infoFlag)
                        {
                            credentialsGroup.Visible = true;
                            actionButton2.Visible = true;
                            TreeNode tn = folderTree.SelectedNode;
                            List<object> lstArgument = new List<object>();
                            lstArgument.Add(tn);
                            lstArgument.Add(returnValue);
                            // The worker argument is a list of the TreeNode followed by the file
                            // path; returning here leaves lastFolderPath unchanged.
                            exportWorker.RunWorkerAsync(lstArgument);
                            return;
                        }
                    }

                    result = string.Empty;
                    if (found && searchIndex >= 0)
                    {
                        // Joins the names below the matched file down to the selected node with
                        // string 24856; for searchIndex 0 in the example above, result is just
                        // "Inbox".
                        for (int i = searchIndex; i >= 0; i--)
                        {
                            string node = PreNode[i];
                            result += node;
                            if (i != 0)
                                result += Resources.StringLookup.Get(24856);
                        }
                    }
                    // lastFolderPath becomes the matched file, or the full joined path when no
                    // prefix existed.
                    if (returnValue.Length > 0)
                        lastFolderPath = returnValue;
                    else
                        lastFolderPath = FileCheck;
                    result = result.Replace(lastFolderPath, string.Empty);
                }
                else return;
            }
            catch
            { }
        }

    }
}
