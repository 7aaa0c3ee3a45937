// Stand-in for TIFFConverterWizard.TreeViewExtensions.HideCheckBox (hides one tree node's check box).
// On Windows it clears the node's state image with TVM_SETITEM, which removes the box. Mono's TreeView has
// no such message and draws a check box on every node when CheckBoxes is set, so elsewhere it does nothing.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TIFFConverterWizard
{
    public static class TreeViewExtensions
    {
        private const int TVM_SETITEM = 0x1100 + 63;
        private const int TVIF_STATE = 0x8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

        public static void HideCheckBox(this TreeNode node)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || Type.GetType("Mono.Runtime") != null || node.TreeView == null)
                return;
            TVITEM item = new TVITEM { hItem = node.Handle, mask = TVIF_STATE, stateMask = TVIS_STATEIMAGEMASK, state = 0 };
            SendMessage(node.TreeView.Handle, TVM_SETITEM, IntPtr.Zero, ref item);
        }
    }
}
