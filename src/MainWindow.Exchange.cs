using System;
using System.IO;
using Aspose.Email.Clients.Exchange;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// Modes 11 (Office 365) and 24 (Exchange): appends the message to the folder made for its
		/// source file; a folder of a PST goes into a subfolder of that name, made when missing.
		/// </summary>
		private void UploadToExchange(int mode, ExchangeFolderInfo exchangeFolderInfo, string folderName, Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage)
		{
			ExchangeFolderInfo folder = exchangeFolderInfo;
			string sourceName = Path.GetFileNameWithoutExtension(currentMboxFile.Substring(currentMboxFile.LastIndexOf('\\') + 1));
			if (folderName != sourceName && !Client.FolderExists(exchangeFolderInfo.Uri, folderName.Replace('\\', '/'), out folder))
				folder = Client.CreateFolder(exchangeFolderInfo.Uri, folderName.Replace('\\', '/'));
			Client.AppendMessage(folder.Uri, mailMessage);
		}
	}
}
