/*
 * Checks what frmMain does on startup, launched through TestDb.StartMain. A correct password
 * connects, reads the base rate into iTygiaNguyente and leaves tSend running, while a wrong one
 * shows the server's login error and stops tSend. The tray icon's three menu items show the form,
 * open frmLogin and exit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SENDEMAIL.Tests
{
	public class StartTests
	{
		[Fact]
		public void LoadConnectsReadsTheBaseRateAndLeavesTheTimerRunning()
		{
			TestDb.Reset();
			using (frmMain f = TestDb.StartMain(TestDb.Password))
			{
				Assert.Equal(25000m, (decimal)TestDb.Get(f, "iTygiaNguyente"));
				Assert.True(((Timer)TestDb.Get(f, "tSend")).Enabled);
			}
		}

		[Fact]
		public void AWrongPasswordShowsTheErrorAndStopsTheTimer()
		{
			TestDb.Reset();
			frmMain f = null;
			// f is assigned inside Dialogs because the error box raised during startup would
			// otherwise block StartMain.
			List<string> seen = TestDb.Dialogs(() => f = TestDb.StartMain("wrong"));
			using (f)
			{
				Assert.Contains(seen, s => s.Contains("Login failed for user 'sa'"));
				Assert.False(((Timer)TestDb.Get(f, "tSend")).Enabled);
			}
		}

		[Fact]
		public void TheTrayMenuShowsTheStatusWindowOpensTheDialogAndExits()
		{
			TestDb.Reset();
			using (frmMain f = TestDb.StartMain(TestDb.Password))
			{
				ContextMenuStrip m = ((NotifyIcon)TestDb.Get(f, "vpar")).ContextMenuStrip;
				Assert.Equal(new[] { "Trạng thái", "Kết nối", "Thoát" }, m.Items.Cast<ToolStripItem>().Select(i => i.Text));
				f.Hide();
				m.Items[0].PerformClick();
				Assert.True(f.Visible);
				// The dialog opened by the second item is recorded and closed, and its entry
				// starts with the form type and caption.
				Assert.Contains(TestDb.Dialogs(() => m.Items[1].PerformClick()), s => s.StartsWith("frmLogin|Kết nối"));
				m.Items[2].PerformClick();
				// Exiting disposes the form and hides the tray icon; the private field can still
				// be read after disposal.
				Assert.True(f.IsDisposed);
				Assert.False(((NotifyIcon)TestDb.Get(f, "vpar")).Visible);
			}
		}
	}
}
