/*
 * Covers the window's start-up behaviour: GetBytes masking, stepping through the wizard pages with
 * Next, and the questions asked on close and on the running action button. Each test builds its
 * own Ui and reads the window's private fields and shown message boxes through it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
	public class StartTests
	{
		[Fact]
		public void GetBytesMasksAndTheSecondMaskingUndoesIt()
		{
			using (Ui ui = new Ui())
			{
				byte[] plain = Encoding.UTF8.GetBytes("Software\\Key");
				byte[] masked = (byte[])ui.Call("GetBytes", plain, 10);
				Assert.NotEqual(plain, masked);
				// A one-byte input is XORed with the key: 0x41 ^ 10 gives 0x4B, and masking again
				// with 10 gives 0x41 back.
				Assert.Equal(0x41 ^ 10, ((byte[])ui.Call("GetBytes", new byte[] { 0x41 }, 10))[0]);
				Assert.Equal(plain, (byte[])ui.Call("GetBytes", masked, 10));
			}
		}
	
		[Fact]
		public void NextWalksThePagesAndAnEmptySourceWarns()
		{
			string folder = Mail.SourceFolder();
			using (Ui ui = new Ui())
			{
				Assert.Equal(ui.Run(() => ui.Form.Text), ui.Get<string>("windowTitle"));
				Assert.True(ui.Run(() => ui.Control<RichTextBox>("rtfOutput").Visible));
				ui.Call("NextStepClicked", null, EventArgs.Empty);
				Assert.True(ui.Run(() => ui.Control<Panel>("sourcePanel").Visible && !ui.Control<RichTextBox>("rtfOutput").Visible));
				ui.Call("NextStepClicked", null, EventArgs.Empty);
				Assert.Equal(new[] { Resources.StringLookup.Get(4893) }, ui.Messages);
				// With no source chosen, Next shows only the warning and stays on page 2.
				Assert.Equal(2, ui.Get<int>("defaultViewMode"));
				SourceTests.ScanFolder(ui, folder);
				Assert.True(ui.Run(() => ui.Control<Panel>("treePanel").Visible && !ui.Control<Panel>("sourcePanel").Visible));
				ui.Call("NextStepClicked", null, EventArgs.Empty);
				Assert.Equal(4, ui.Get<int>("defaultViewMode"));
				Assert.True(ui.Run(() => ui.Control<Panel>("destinationPanel").Visible && !ui.Control<Panel>("treePanel").Visible));
				ui.Do(() => ui.Control<TabControl>("mainTabs").SelectedTab = ui.Control<TabPage>("settingsTab"));
				Assert.True(ui.Run(() => ui.Control<TabPage>("settingsTab").Visible));
			}
		}

		[Fact]
		public void ClosingAsksFirstAndTheRunningActionButtonAsksToCancel()
		{
			using (Ui ui = new Ui())
			{
				ui.Answer = DialogResult.No;
				ui.Do(() => ui.Form.Close());
				Assert.Single(ui.Messages);
				// Answering No to the close question keeps the form open and undisposed, with one
				// message box shown.
				Assert.False(ui.Run(() => ui.Form.IsDisposed));

				ui.Answer = DialogResult.Yes;
				ui.Set("defaultViewMode", 4);
				// The running state is set up by mode 4 and the button text from lookup 5336. Next
				// then asks lookup 5345, and the Yes answer sets cancelRequested.
				ui.Do(() => ui.Control<Button>("actionButton").Text = Resources.StringLookup.Get(5336));
				ui.Call("NextStepClicked", null, EventArgs.Empty);
				Assert.Equal(Resources.StringLookup.Get(5345), ui.Messages[1]);
				Assert.True(ui.Get<bool>("cancelRequested"));
			}
		}
	}
}
