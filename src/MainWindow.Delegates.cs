/*
 * Declares delegate signatures for tree-node, progress, status, output-path and start callbacks;
 * Windows Forms is imported only for TreeNode, the one Forms type these signatures use.
 */
using System.Windows.Forms;

namespace WelneLix
{
	// The delegate types that the Invoke calls name, each with the signature of the method it wraps.
	public delegate void AddTreeNodeHandler(TreeNode parentNode, string strSource, int iImage, int iSelectedImage);
	public delegate void RefreshTreeDelegate();
	public delegate void UpdateProgressHandler(int iProgressValue);
	public delegate void SetNodeIconHandler(TreeNode node);
	public delegate void ExpandNodeHandler(TreeNode node);
	public delegate void SetBusyVisibleHandler(bool bShow);
	public delegate void SetProgressStatusHandler(int iProgressValue);
	/// <summary>
	/// Takes an int like the two progress handlers above, not a message string.
	/// </summary>
	public delegate void SetStatusMessageHandler(int iProgressValue);
	public delegate void SetOutputPathTextHandler(string strText);
	/// <summary>
	/// These five take no arguments and return nothing, so any such method fits each of them.
	/// </summary>
	public delegate void ResetControlsInvoker();
	public delegate void StartWorkerInvoker();
	public delegate void StartExchangeInvoker();
	public delegate void StartConversionDelegate();
	public delegate void StartConversionWorkerDelegate();
}
