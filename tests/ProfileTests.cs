using System;
using System.IO;
using System.Linq;
using MimeKit;
using Xunit;

namespace WelneLix.Tests
{
	// Kinds 20 and 21 write into a mail-client profile found under the application-data folders;
	// the profile's names are lookups, so the profile is laid out under their placeholders.
	public class ProfileTests
	{
		private static string Lookup(int id)
		{
			return Resources.StringLookup.Get(id);
		}

		// The job writes beside the profile folder: the lookups that would join the names are placeholders.
		private static void AssertMboxFiles(string profileFolder)
		{
			string[] mboxes = Directory.GetFiles(Path.GetDirectoryName(profileFolder), "*.mbx", SearchOption.AllDirectories);
			Assert.Equal(2, mboxes.Length);
			foreach (string mbox in mboxes)
				using (FileStream stream = File.OpenRead(mbox))
				{
					MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
					Assert.Equal(2, Enumerable.Range(0, 3).TakeWhile(i => !parser.IsEndOfStream).Select(i => parser.ParseMessage()).Count());
				}
		}

		[Fact]
		public void Kind20WritesAnMboxFilePerSourceIntoTheRoamingProfile()
		{
			string config = Path.Combine(Mail.TempFolder(), "config");
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			string profiles = config + Lookup(19645);
			Directory.CreateDirectory(profiles);
			Directory.CreateDirectory(profiles + Lookup(7541) + "main");
			File.WriteAllText(config + Lookup(19828), "[Profile0]\n" + Lookup(19879) + "main\n");
			using (Ui ui = ConvertTests.Convert(20, null))
			{
				AssertMboxFiles(profiles + Lookup(7541) + "main" + Lookup(19931));
				Assert.NotEmpty(ui.Messages);
			}
		}

		// Without a profile the user is warned, then browses for a folder, which Browse makes notesFilePath.
		[Fact]
		public void Kind20WithoutAProfileWarnsAndWritesIntoTheBrowsedFolder()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Mail.TempFolder(), "none"));
			string folder = Path.Combine(Mail.TempFolder(), "picked");
			using (Ui ui = ConvertTests.Convert(20, folder, u => u.Set("notesFilePath", folder)))
			{
				Assert.Equal(Lookup(19688), ui.Messages[0]);
				AssertMboxFiles(folder);
			}
		}

		// Lays out the local profile that kind 21 writes into, under a new XDG_DATA_HOME.
		private static string LocalProfile()
		{
			string data = Path.Combine(Mail.TempFolder(), "local");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
			string profile = data + Lookup(20138) + Lookup(19931);
			Directory.CreateDirectory(data + Lookup(20138));
			Directory.CreateDirectory(profile);
			return profile;
		}

		[Fact]
		public void Kind21WritesAnMboxFilePerSourceIntoTheLocalProfile()
		{
			string profile = LocalProfile();
			using (Ui ui = ConvertTests.Convert(21, null))
			{
				AssertMboxFiles(profile);
				Assert.NotEmpty(ui.Messages);
			}
		}

		// zz/a.mbx comes after sub/b.mbx and shares a.mbx's MBOX file.
		[Fact]
		public void Kind21WritesSameNamedSourcesIntoOneMboxFile()
		{
			string profile = LocalProfile();
			string source = Mail.SourceFolder();
			Directory.CreateDirectory(Path.Combine(source, "zz"));
			Mail.WriteMbox(Path.Combine(source, "zz", "a.mbx"), "Gamma");
			using (ConvertTests.Convert(21, null, null, source))
				Assert.Contains("Subject: Gamma one", File.ReadAllText(Directory.GetFiles(Path.GetDirectoryName(profile), "a.mbx", SearchOption.AllDirectories).Single()));
		}
	}
}
