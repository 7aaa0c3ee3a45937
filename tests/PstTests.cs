/*
 * Checks conversion kind 0 into PST stores, read back with Aspose.Email. It covers one store with
 * a folder per mailbox under a folder named after the source, a store per source, every message in
 * a store's root, and a store per year. Subjects gathers a store's subjects by reading the root
 * and, through All, each folder below it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace WelneLix.Tests
{
	public class PstTests
	{
		private static List<string> Subjects(string path)
		{
			// The root is read first and then its descendants, so messages placed straight in the
			// root are counted too.
			using (PersonalStorage pst = PersonalStorage.FromFile(path, false))
				return new[] { pst.RootFolder }.Concat(All(pst.RootFolder)).SelectMany(f => f.GetContents()).Select(m => pst.ExtractMessage(m).Subject).ToList();
		}

		private static IEnumerable<FolderInfo> All(FolderInfo folder)
		{
			// Depth-first: each subfolder comes before its own subfolders, so for Inbox\Projects
			// the order is Inbox, then Projects.
			return folder.GetSubFolders().SelectMany(f => new[] { f }.Concat(All(f)));
		}

		[Fact]
		public void Kind0WritesBothMailboxesIntoOneStore()
		{
			string output = Path.Combine(Mail.TempFolder(), "out.pst");
			using (Ui ui = ConvertTests.Convert(0, output))
			{
				Assert.Equal(new[] { "Alpha one", "Alpha two", "Beta one", "Beta two" }, Subjects(output).OrderBy(s => s));
				using (PersonalStorage pst = PersonalStorage.FromFile(output, false))
				{
					Assert.Equal(new[] { "a.mbx", "b.mbx" }, All(pst.RootFolder).Where(f => f.GetContents().Count > 0).Select(f => f.DisplayName).OrderBy(n => n));
					// The root must hold exactly one subfolder, named after the last segment of
					// the scanned source path.
					Assert.Equal(Path.GetFileName(ui.Get<string>("strSourceDirectory")), pst.RootFolder.GetSubFolders().Single().DisplayName);
				}
				Assert.NotEmpty(ui.Messages);
			}
		}

		[Fact]
		public void PerFileOptionWritesAStorePerSource()
		{
			string folder = Mail.TempFolder();
			using (ConvertTests.Convert(0, Path.Combine(folder, "out.pst"), u => u.Do(() => u.Control<CheckBox>("headerOptionCheckBox").Checked = true)))
			{
				// out.pst itself is left out; the rest sort by path, and the first must hold the
				// a.mbx messages.
				string[] stores = Directory.GetFiles(folder).Where(f => !f.EndsWith("out.pst")).OrderBy(f => f).ToArray();
				Assert.Equal(2, stores.Length);
				Assert.Equal(new[] { "Alpha one", "Alpha two" }, Subjects(stores[0]).OrderBy(s => s));
			}
		}

		// "One file per source (all)" writes every message into the root of the store, one store or one a source.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void OneFilePerSourceAllWritesIntoTheStoreRoot(bool perSource)
		{
			string folder = Mail.TempFolder();
			using (ConvertTests.Convert(0, Path.Combine(folder, "out.pst"), u => u.Do(() =>
			{
				u.Control<CheckBox>("flattenFoldersCheckBox").Checked = true;
				u.Control<CheckBox>("headerOptionCheckBox").Checked = perSource;
			})))
			{
				string[] stores = Directory.GetFiles(folder);
				Assert.Equal(perSource ? 2 : 1, stores.Length);
				Assert.Equal(4, stores.Sum(s => Subjects(s).Count));
				// With one store its root holds all 4 messages; with two stores, 4 / 2 = 2 each.
				Assert.All(stores, s => { using (PersonalStorage pst = PersonalStorage.FromFile(s, false)) Assert.Equal(4 / stores.Length, pst.RootFolder.GetContents().Count); });
			}
		}

		[Fact]
		public void YearOptionWritesAStorePerYear()
		{
			string folder = Mail.TempFolder();
			using (ConvertTests.Convert(0, Path.Combine(folder, "out.pst"), u => u.Do(() =>
			{
				u.Control<CheckBox>("splitPstCheckBox").Checked = true;
				u.Control<ComboBox>("pstSplitComboBox").SelectedIndex = 6;
			})))
			{
				// WriteMbox dates each mailbox's first message in 2020 and its second in 2021. So
				// the "one" subjects land in the 2020 store and the "two" subjects in the 2021
				// store, which sorts after it.
				string[] stores = Directory.GetFiles(folder).Where(f => f.Contains("2020") || f.Contains("2021")).OrderBy(f => f).ToArray();
				Assert.Equal(2, stores.Length);
				Assert.Equal(new[] { "Alpha one", "Beta one" }, Subjects(stores[0]).OrderBy(s => s));
				Assert.Equal(new[] { "Alpha two", "Beta two" }, Subjects(stores[1]).OrderBy(s => s));
			}
		}
	}
}
