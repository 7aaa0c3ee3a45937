using System.IO;
using System.Linq;
using Aspose.Email;
using Aspose.Email.Mapi;
using Domino;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// Mode 10: writes the message as a mail document (form Memo) of archiveNotesDb, its attachments
		/// embedded in the body, and puts the document in the folder named after its mailbox folder.
		/// </summary>
		private void WriteNotesDocument(string name, string folderName, MailMessage mailMessage, MapiMessage mapiMessage)
		{
			NotesDocument document = archiveNotesDb.CreateDocument();
			document.ReplaceItemValue("Form", "Memo");
			document.ReplaceItemValue("Subject", mailMessage.Subject);
			document.ReplaceItemValue("From", mailMessage.From.ToString());
			document.ReplaceItemValue("SendTo", mailMessage.To.Select(a => a.ToString()).ToArray());
			document.ReplaceItemValue("CopyTo", mailMessage.CC.Select(a => a.ToString()).ToArray());
			document.ReplaceItemValue("PostedDate", mailMessage.Date);
			NotesRichTextItem body = document.CreateRichTextItem("Body");
			body.AppendText(mapiMessage.Body);
			if (mailMessage.Attachments.Count > 0)
			{
				// EmbedObject takes a file: each attachment is saved under its own name in a
				// temporary folder first.
				string tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(tempFolder);
				foreach (Attachment attachment in mailMessage.Attachments)
				{
					string attachmentName = attachment.Name ?? "attachment";
					string attachmentPath = Path.Combine(tempFolder, SanitizeFileName(ref attachmentName));
					attachment.Save(attachmentPath);
					body.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentPath, attachmentName);
				}
				Directory.Delete(tempFolder, true);
			}
			document.Save(true, false);
			document.PutInFolder(folderName, true);
		}
	}
}
