using System;

namespace WelneLix
{
	public partial class MainWindow
	{
		private void WriteNotesDocument(string name, string folderName, Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage)
		{
			throw new NotImplementedException();
		}
	}
}
