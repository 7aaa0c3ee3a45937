// Stand-in for FolderSelect.FolderSelectDialog (a small folder-picking helper), written on WinForms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace FolderSelect
{
    public class FolderSelectDialog
    {
        public string FileName { get; private set; } = "";

        // True when the user confirms a folder; FileName is then that folder. OK with no folder picked counts as a cancel.
        public bool ShowDialog(IntPtr hWndOwner)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                Control owner = Control.FromHandle(hWndOwner);
                DialogResult result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
                if (result != DialogResult.OK || string.IsNullOrEmpty(dialog.SelectedPath))
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
