/*
 * Checks frmMain's mail sending against a netDumbster SMTP server started on a free port. The
 * constructor resets the database and seeds one mail account pointing at that server, with the
 * password encrypted as the program expects, plus a two-line signature and a company name for the
 * sender. Start opens frmMain with tSend disabled, so mail goes out only through explicit calls of
 * tSend_Tick or SendMail. MailMan.UnlockedForTests is set inside tests and cleared in Dispose, so
 * a test that never sets it sees the locked refusal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Chilkat;
using MimeKit;
using netDumbster.smtp;
using Xunit;

namespace SENDEMAIL.Tests
{
	public class MailTests : IDisposable
	{
		/// <summary>
		/// Each test instance gets its own SMTP server; Dispose stops it.
		/// </summary>
		SimpleSmtpServer smtp = SimpleSmtpServer.Start(TestDb.FreePort());

		public MailTests()
		{
			TestDb.Reset();
			// The signature holds a CRLF made by char(13, 10); the send test expects it as <br>
			// inside the H5 block of the HTML body.
			TestDb.Exec("INSERT INTO PQ_NGUOIDUNG_EMAIL VALUES (1, 'auto@vpar.example', 'auto', @p0, '127.0.0.1', @p1, 0, 0, 3);"
				+ " INSERT INTO PQ_NGUOIDUNG VALUES (3, 'Phòng kinh doanh' || char(13, 10) || 'Vpar'); INSERT INTO DM_DTTC VALUES (3, 'Công ty Vpar')",
				new VparLib.VparFunction().Encrypt("mailpw", "Vpar"), smtp.Configuration.Port);
			// LoadPhanTich reads this statement for report kind 13, which both the tick test and
			// the attachment test use.
			TestDb.Statement("CONGVIECHANGNGAYCHART", "SELECT ID_LOAITIEN, TENLOAITIEN FROM DM_LOAITIEN");
		}

		public void Dispose()
		{
			MailMan.UnlockedForTests = false;
			smtp.Dispose();
		}

		static frmMain Start()
		{
			frmMain f = TestDb.StartMain(TestDb.Password);
			((System.Windows.Forms.Timer)TestDb.Get(f, "tSend")).Enabled = false;
			return f;
		}

		static List<string> SendMail(frmMain f, string _nguoinhan, string _dinhkem)
		{
			// Positional arguments for the private SendMail. The body holds a CRLF so the HTML
			// conversion can be checked, and Dialogs records any message box instead of blocking
			// on it.
			return TestDb.Dialogs(() => TestDb.Call(f, "SendMail", 1, _nguoinhan, "", "", _dinhkem, "Báo cáo ngày", "Nội dung" + "\r\n" + "dòng 2", "", 3));
		}

		[Fact]
		public void TheTickSendsEachDueReportWithRowsAtFourteenAndResetsThemAtOtherHours()
		{
			// At hour 14 the four rows start with DATHUCHIEN 0 and all must end at 1 while exactly
			// one mail arrives. At any other hour they start at 1 and must all be reset to 0 with
			// no mail sent.
			bool mười_bốn = DateTime.Now.Hour == 14;
			TestDb.Statement("CHITIETSANPHAMBAOGIA", "SELECT 'SP1' AS TENSANPHAM, 1 AS ID_LOAITIEN, 50000.0 AS DONGIA, 100000.0 AS THANHTIEN");
			TestDb.Exec("INSERT INTO HT_AUTO_REPORTS VALUES ('BAOGIA', 5, 3, 1, @p0, 'a@x.example', 'Thiếu cột', '', 3);"
				+ " INSERT INTO HT_AUTO_REPORTS VALUES ('CONGVIEC', 13, 0, 1, @p0, 'a@x.example; b@y.example', 'Báo cáo ngày', 'Nội dung', 3);"
				+ " INSERT INTO HT_AUTO_REPORTS VALUES ('KHAC', 5, 4, 1, @p0, 'a@x.example', 'Không có loại này', '', 3);"
				+ " INSERT INTO HT_AUTO_REPORTS VALUES ('XUATHANG', 8, 0, 1, @p0, 'a@x.example', 'Không có dòng', '', 3)", mười_bốn ? 0 : 1);
			MailMan.UnlockedForTests = true;
			using (frmMain f = Start())
			{
				TestDb.Dialogs(() => TestDb.Call(f, "tSend_Tick", null, EventArgs.Empty));
				// After the tick the timer must be running again, even though Start disabled it.
				Assert.True(((System.Windows.Forms.Timer)TestDb.Get(f, "tSend")).Enabled);
			}
			Assert.Equal(mười_bốn ? 4 : 0, Convert.ToInt32(TestDb.Exec("SELECT SUM(DATHUCHIEN) FROM HT_AUTO_REPORTS")));
			Assert.Equal(mười_bốn ? 1 : 0, smtp.ReceivedEmailCount);
		}

		[Fact]
		public void SendMailSendsTheReportWithTheSignatureTheFooterTheFileAndTheSender()
		{
			MailMan.UnlockedForTests = true;
			using (frmMain f = Start())
			{
				// Argument array for LoadPhanTich; slot 5 is read back after the call as the
				// attachment path it filled in.
				object[] a = { new DataTable(), new DataTable(), 13, 0, "THONGKE", "", 0, DateTime.Today, DateTime.Now.AddDays(1) };
				TestDb.Call(f, "LoadPhanTich", a);
				Assert.Empty(SendMail(f, "a@x.example; b@y.example", (string)a[5]));
			}
			// The server keeps the raw message text; MimeKit parses it so recipients, subject,
			// HTML body, attachment name and sender can be checked.
			MimeMessage m = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(smtp.ReceivedEmail.Single().Data)));
			Assert.Equal(new[] { "a@x.example", "b@y.example" }, m.To.Mailboxes.Select(x => x.Address));
			Assert.Equal("Báo cáo ngày", m.Subject);
			Assert.Contains("Nội dung<br>dòng 2<H5>Phòng kinh doanh<br>Vpar</H5>", m.HtmlBody);
			Assert.Contains("Email này được gửi bằng Vpar", m.HtmlBody);
			Assert.Equal("THONGKE.xls", m.Attachments.Single().ContentDisposition.FileName);
			Assert.Equal("Công ty Vpar", m.From.Mailboxes.Single().Name);
			Assert.Equal("auto@vpar.example", m.From.Mailboxes.Single().Address);
		}

		[Fact]
		public void SendMailRefusesWithoutRecipientsAndWhenTheMailManIsLocked()
		{
			using (frmMain f = Start())
			{
				// Without recipients, SendMail shows one message box and sends nothing. With a
				// recipient but UnlockedForTests still false, it shows one refusal box whose text
				// contains "not unlocked".
				Assert.Equal(new[] { "MessageBoxForm|Gửi email|Bạn chưa xác định người nhận" }, SendMail(f, "", ""));
				string refusal = SendMail(f, "a@x.example", "").Single();
				Assert.StartsWith("MessageBoxForm|Vpar-Email|Vpar-Email © 2009:", refusal);
				Assert.Contains("not unlocked", refusal);
			}
			Assert.Equal(0, smtp.ReceivedEmailCount);
		}
	}
}
