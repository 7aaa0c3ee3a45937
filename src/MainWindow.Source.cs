using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// Opens a source file and adds its folders under tn: a PST's folder tree, or nothing for an
		/// mbox file, which is one folder. True when the file is a source that can be read.
		/// </summary>
		private bool OpenSourceFile(TreeNode tn, string strFilePath, bool bAddFolders)
		{
			try
			{
				if (strFilePath.ToLower().EndsWith(".pst"))
				{
					using (PersonalStorage pst = PersonalStorage.FromFile(strFilePath, false))
					{
						if (bAddFolders)
							this.folderTree.Invoke(new MethodInvoker(() => AddPstFolders(tn, pst.RootFolder)));
					}
					return true;
				}
				using (StreamReader reader = new StreamReader(strFilePath))
				{
					string line = reader.ReadLine();
					return line != null && line.StartsWith("From ");
				}
			}
			catch
			{
				return false;
			}
		}

		private void AddPstFolders(TreeNode tn, FolderInfo folder)
		{
			foreach (FolderInfo subFolder in folder.GetSubFolders())
			{
				AddNode(subFolder.DisplayName, tn.Nodes, subFolder.DisplayName, subFolder);
				TreeNode added = tn.Nodes[tn.Nodes.Count - 1];
				added.Checked = true;
				AddPstFolders(added, subFolder);
			}
		}

		/// <summary>
		/// The paths of the checked nodes below the machine's root node, joined with '\'.
		/// </summary>
		private List<string> GetCheckedPaths(TreeNodeCollection nodes)
		{
			List<string> paths = new List<string>();
			foreach (TreeNode node in nodes)
			{
				if (node.Checked && node.Level > 0)
					paths.Add(node.FullPath.Substring(node.FullPath.IndexOf(folderTree.PathSeparator) + folderTree.PathSeparator.Length));
				paths.AddRange(GetCheckedPaths(node.Nodes));
			}
			return paths;
		}

		/// <summary>
		/// True when the selected node's file is a source whose folders can be loaded under it.
		/// </summary>
		private bool CanLoadSourceFile(TreeNode node, string strFilePath, bool bCheckOnly)
		{
			return node != null && File.Exists(strFilePath) && OpenSourceFile(node, strFilePath, !bCheckOnly);
		}

		/// <summary>
		/// exportWorker's DoWork: loads the file of the selected node (the arguments are the node and
		/// the file path) and adds its folders under the node.
		/// </summary>
		private void OnLoadSelectedFileDoWork(object sender, DoWorkEventArgs e)
		{
			List<object> arguments = (List<object>)e.Argument;
			TreeNode node = (TreeNode)arguments[0];
			if (OpenSourceFile(node, (string)arguments[1], true))
			{
				SetNodeIcon(node);
				ExpandNode(node);
			}
		}
	}
}
