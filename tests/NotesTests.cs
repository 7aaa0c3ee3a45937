/*
 * Checks conversion kind 17. A minimal mail template is placed under the folder named by
 * WELNELIX_NOTES_DATA, then each source mailbox must become an XML database whose document
 * elements follow its messages in order, checked by subject, form, folder, recipient, body and
 * attachment. Item picks a document's named item element.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Resources;
using Xunit;

namespace WelneLix.Tests
{
	public class NotesTests
	{
		[Fact]
		public void Kind17MakesADatabasePerMailboxHoldingEveryMessage()
		{
			string data = Mail.TempFolder();
			// The variable is process-wide; the assembly turns off parallel test runs, so no other
			// test changes it mid-run.
			Environment.SetEnvironmentVariable("WELNELIX_NOTES_DATA", data);
			// The mail template RunNotesConversion opens, named from lookups and the client's version, made for the try.
			string version = new Domino.NotesSession().NotesVersion.Substring(0, 3);
			File.WriteAllText(Path.Combine(data, StringLookup.Get(28203) + version + StringLookup.Get(28212)), "<database />");
			// The output box holds a file path, as the kind's file dialog gives it.
			string output = Path.Combine(Mail.TempFolder(), "archive");
			using (Ui ui = ConvertTests.Convert(17, output))
			{
				Assert.Contains(ui.Messages, m => m.StartsWith(StringLookup.Get(28400)));
				foreach (string source in new[] { "a", "b" })
				{
					// Joined from output, a lookup, the source's file name and another lookup; for
					// source "a" that is output + lookup + "a.mbx" + lookup.
					string database = output + StringLookup.Get(7541) + source + ".mbx" + StringLookup.Get(19636);
					XElement[] documents = XDocument.Load(database).Root.Elements("document").ToArray();
					string prefix = source == "a" ? "Alpha" : "Beta";
					Assert.Equal(new[] { prefix + " one", prefix + " two" }, documents.Select(d => Item(d, "Subject").Element("value").Value).ToArray());
					Assert.All(documents, d => Assert.Equal("Memo", Item(d, "Form").Element("value").Value));
					Assert.All(documents, d => Assert.Equal(source, d.Element("folder").Value));
					Assert.Equal("bob@example.com", Item(documents[0], "SendTo").Element("value").Value);
					Assert.StartsWith("Hello one", Item(documents[0], "Body").Element("value").Value);
					// The second message is multipart, so its note.txt part shows up under the
					// Body item as an attachment element.
					Assert.Equal("note.txt", (string)Item(documents[1], "Body").Element("attachment").Attribute("name"));
				}
			}
		}

		private static XElement Item(XElement document, string name)
		{
			// Single throws when the item is absent or repeated, which fails the test.
			return document.Elements("item").Single(i => (string)i.Attribute("name") == name);
		}
	}
}
