using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email;
using Google.Apis.Gmail.v1.Data;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// Mode 21: appends the message into the folder destPath that RunMailboxUpload made for the source
		/// file (an empty destPath, with compression on, means the inbox), through whichever IMAP client
		/// is given; with none given and a Gmail service signed in, inserts it under the label destPath.
		/// A folder of a PST goes into a subfolder (a nested label) of that name, made when missing.
		/// </summary>
		private void UploadToMailbox(string destPath, string folderName, Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage, Aspose.Email.Clients.Imap.ImapClient imapClient, Chilkat.Imap chilkatImapClient, MailBee.ImapMail.Imap mailBeeImapClient)
		{
			string target = destPath.Length == 0 ? "INBOX" : destPath;
			string sourceName = Path.GetFileNameWithoutExtension(currentMboxFile.Substring(currentMboxFile.LastIndexOf('\\') + 1));
			bool subfolder = folderName != sourceName;
			if (subfolder)
			{
				// The server's separator through the given client; Gmail nests labels with '/'.
				string delimiter = imapClient != null ? imapClient.Delimiter : chilkatImapClient != null ? chilkatImapClient.SeparatorChar
					: mailBeeImapClient != null ? mailBeeImapClient.GetFolderDelimiter() : "/";
				target += delimiter + folderName.Replace("\\", delimiter);
			}
			if (imapClient != null)
			{
				if (subfolder && !imapClient.ExistFolder(target))
					imapClient.CreateFolder(target);
				imapClient.AppendMessage(target, mailMessage);
				return;
			}
			string emlPath = Path.GetTempFileName();
			try
			{
				mailMessage.Save(emlPath, SaveOptions.DefaultEml);
				if (chilkatImapClient != null)
				{
					if (subfolder)
						chilkatImapClient.CreateMailbox(target);
					chilkatImapClient.AppendMime(target, File.ReadAllText(emlPath));
				}
				else if (mailBeeImapClient != null)
				{
					if (subfolder && mailBeeImapClient.DownloadFolders(false, null, target).Count == 0)
						mailBeeImapClient.CreateFolder(target);
					MailBee.Mime.MailMessage message = new MailBee.Mime.MailMessage();
					message.LoadMessage(emlPath);
					mailBeeImapClient.UploadMessage(message, target);
				}
				else if (gmailService != null && gmailUserId.Length > 0)
				{
					string labelId = string.Empty;
					if (!TryFindLabelId(gmailService, gmailUserId, target, ref labelId))
						labelId = gmailService.Users.Labels.Create(new Label { Name = target }, gmailUserId).Execute().Id;
					string raw = Convert.ToBase64String(File.ReadAllBytes(emlPath)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
					gmailService.Users.Messages.Insert(new Message { Raw = raw, LabelIds = new List<string> { labelId } }, gmailUserId).Execute();
				}
			}
			finally
			{
				File.Delete(emlPath);
			}
		}
	}
}
