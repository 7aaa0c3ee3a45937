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
				Assert.Equal(0x41 ^ 10, ((byte[])ui.Call("GetBytes", new byte[] { 0x41 }, 10))[0]);
				Assert.Equal(plain, (byte[])ui.Call("GetBytes", masked, 10));
			}
		}
	}
}
