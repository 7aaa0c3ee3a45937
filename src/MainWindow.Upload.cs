using System;

namespace WelneLix
{
	public partial class MainWindow
	{
		private void UploadToMailbox(string destPath, string folderName, Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage, Aspose.Email.Clients.Imap.ImapClient imapClient, Chilkat.Imap chilkatImapClient, MailBee.ImapMail.Imap mailBeeImapClient)
		{
			throw new NotImplementedException();
		}
	}
}
