using System;

namespace WelneLix
{
	public partial class MainWindow
	{
		private void WriteArchiveMessage(int mode, string destPath, string folderName, string baseName, Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage)
		{
			throw new NotImplementedException();
		}
	}
}
