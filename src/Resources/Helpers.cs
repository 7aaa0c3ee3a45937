using System.IO;

namespace Resources
{
	// Texts of the run's message boxes and log lines.
	public static class MessageBoxResources
	{
		public const string ConversionPst = ".pst";
		public const string Abort = "The conversion was cancelled.";
		public const string CreatingConversion = "The conversion is complete.";
		public const string LocateXML = "\n\nOutput: ";
		public const string OutlookNotInstalled = "No mail client was found on this computer.";
		public const string OpenNotePad = "notepad";
		public const string TempAttachmentDirectoryPath = "Output: ";
		public const string FailedAttachmentdir = "Cancelled by the user";
		public const string Attachmentdir = "Completed";
	}

	// CRC-32 (IEEE 802.3) of a byte array, as the zip format needs it.
	public static class CRC32
	{
		private static readonly uint[] table = BuildTable();

		private static uint[] BuildTable()
		{
			uint[] t = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[i] = c;
			}
			return t;
		}

		public static uint Compute(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
				crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return ~crc;
		}
	}

	public enum OPIMType { Text, Directory, Info, PkgInfo }

	// The fixed pieces of the output package: the archive text and the two information files.
	public static class EmbeddedResources
	{
		public static readonly string Archive = "Mail package\r\n";
		public static readonly byte[] Info = System.Text.Encoding.UTF8.GetBytes("Package information\r\n");
		public static readonly byte[] PkgInfo = System.Text.Encoding.UTF8.GetBytes("Package contents\r\n");
	}

	// Keeps the package's list of its pieces: one line per piece, its type and its path.
	public static class PackageWriter
	{
		public static void WriteOPIM(string path, OPIMType type)
		{
			string root = type == OPIMType.Directory ? Path.GetDirectoryName(path.TrimEnd('\\', '/')) : Path.GetDirectoryName(path);
			File.AppendAllText(Path.Combine(root ?? ".", "package.lst"), type + "\t" + path + "\r\n");
		}
	}
}
