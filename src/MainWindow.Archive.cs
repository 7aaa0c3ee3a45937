using System.IO;
using Aspose.Email;
using Aspose.Email.Mapi;
using Resources;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// Modes 9 and 22: writes the message into a subfolder named after its mailbox folder, under the
		/// folder the worker packs. Mode 9 (a tar.gz per file) keeps MSG files; mode 22 (the package)
		/// keeps EMLX files and registers each new folder with the package.
		/// </summary>
		private void WriteArchiveMessage(int mode, string destPath, string folderName, string baseName, MailMessage mailMessage, MapiMessage mapiMessage)
		{
			string folderPath = Path.Combine(destPath, folderName);
			if (!Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
				if (mode == 22)
					PackageWriter.WriteOPIM(folderPath, OPIMType.Directory);
			}
			if (mode == 9)
				mapiMessage.Save(UniquePath(folderPath, baseName, ".msg"));
			else
				mailMessage.Save(UniquePath(folderPath, baseName, ".emlx"), SaveOptions.DefaultEmlx);
		}
	}
}
