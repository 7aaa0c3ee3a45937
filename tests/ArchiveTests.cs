/*
 * Runs output kinds 18 and 22 through ConvertTests.Convert on the two-file source and checks what
 * is left on disk once the archive step is refused: each source's converted messages stay in a
 * folder of their own, no archive file appears, and the completion message is still shown, naming
 * failed files when a source has been deleted after the scan.
 */
using System.IO;
using Xunit;

namespace WelneLix.Tests
{
	public class ArchiveTests
	{
		// Chilkat's unlock refuses, so the jobs keep their converted folders and skip the archive.
		[Fact]
		public void Kind18LeavesAFolderOfMsgFilesPerSource()
		{
			string output = Path.Combine(Mail.TempFolder(), "out");
			using (Ui ui = ConvertTests.Convert(18, output))
			{
				string packed = output + Resources.StringLookup.Get(7594);
				// a.mbx and sub/b.mbx each hold two messages, so each gets two .msg files, and
				// b.mbx's folder sits beside a.mbx's rather than under a sub folder.
				Assert.Equal(2, Directory.GetFiles(Path.Combine(packed, "a.mbx", "a"), "*.msg").Length);
				Assert.Equal(2, Directory.GetFiles(Path.Combine(packed, "b.mbx", "b"), "*.msg").Length);
				// Any tar.gz would sit beside the output folder, in its parent, so that is where
				// the test checks that none was made.
				Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(output), "*.tar.gz"));
				Assert.Contains(ui.Messages, m => m.StartsWith("Extraction Completed, but the tar.gz archive could not be created..."));
			}
		}

		[Fact]
		public void Kind22LeavesACompletePackageFolder()
		{
			string output = Path.Combine(Mail.TempFolder(), "out");
			using (Ui ui = ConvertTests.Convert(22, output))
			{
				string pieces = output + Resources.StringLookup.GetString(42165);
				// The package files must match the embedded resources exactly (Archive as text,
				// the other two as bytes), so the folder is complete even though no .zip wraps it.
				Assert.Equal(Resources.EmbeddedResources.Archive, File.ReadAllText(output + Resources.StringLookup.GetString(42140)));
				Assert.Equal(Resources.EmbeddedResources.Info, File.ReadAllBytes(pieces + Resources.StringLookup.GetString(42205)));
				Assert.Equal(Resources.EmbeddedResources.PkgInfo, File.ReadAllBytes(pieces + Resources.StringLookup.GetString(42228)));
				string mail = output + Resources.StringLookup.GetString(42245);
				Assert.Equal(2, Directory.GetFiles(Path.Combine(mail, "a.mbx", "a"), "*.emlx").Length);
				Assert.Equal(2, Directory.GetFiles(Path.Combine(mail, "b.mbx", "b"), "*.emlx").Length);
				Assert.False(File.Exists(output + ".zip"));
				Assert.Contains(ui.Messages, m => m.StartsWith("******* MIGRATION COMPLETE*******"));
			}
		}

		[Fact]
		public void Kind22SkipsAMissingSourceAndFinishesTheOthers()
		{
			string output = Path.Combine(Mail.TempFolder(), "out");
			// Deletes the first scanned source after the scan and before the job starts; its
			// stored path has backslashes, which are turned into slashes before the delete.
			using (Ui ui = ConvertTests.Convert(22, output, u => File.Delete(u.Get<System.Collections.ArrayList>("srcMboxFiles")[0].ToString().Replace('\\', '/'))))
			{
				string mail = output + Resources.StringLookup.GetString(42245);
				// Only the remaining source's two messages are written, searched across every
				// subfolder.
				Assert.Equal(2, Directory.GetFiles(mail, "*.emlx", SearchOption.AllDirectories).Length);
				Assert.Contains(ui.Messages, m => m.StartsWith("******* MIGRATION COMPLETE*******") && m.Contains("Failed Files :"));
			}
		}
	}
}
