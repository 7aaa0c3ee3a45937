using System;

namespace WelneLix
{
	public partial class MainWindow
	{
		private void UploadToExchange(int mode, Aspose.Email.Clients.Exchange.ExchangeFolderInfo exchangeFolderInfo, string folderName, Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage)
		{
			throw new NotImplementedException();
		}
	}
}
