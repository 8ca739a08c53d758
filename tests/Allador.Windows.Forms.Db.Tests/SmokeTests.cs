using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
namespace Allador.Windows.Forms.Db.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void ModalAndDb()
		{
			Assert.Equal(1L, System.Convert.ToInt64(TestDb.Scalar("SELECT @p0", 1)));
			var texts = new List<string>();
			DialogResult r = DialogResult.None;
			Modal.Run(() => r = MessageBox.Show("hi", "cap", MessageBoxButtons.OKCancel), Modal.Answer(DialogResult.Cancel, texts));
			Assert.Equal(DialogResult.Cancel, r);
			Assert.Equal("hi", texts[0]);
			using (var t = new TraceCapture()) { Allador.Diagnostics.CTrace.TraceError("boom"); Assert.Contains("boom", t.Text); }
		}
	}
}
