// Stand-in for Chilkat.MailMan (commercial mail library, needs a purchased unlock code). The licence
// stays in force: UnlockComponent refuses every code, and a MailMan that is not unlocked sends
// nothing. Only a test may set UnlockedForTests; nothing in the program touches it. Unlocked, it
// sends over SMTP through System.Net.Mail.
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace Chilkat
{
	public class MailMan
	{
		public static bool UnlockedForTests;

		public string SmtpHost;
		public int SmtpPort = 25;
		public bool SmtpSsl;
		public string SmtpUsername;
		public string SmtpPassword;
		public string LastErrorText = "";

		public bool UnlockComponent(string _code)
		{
			return false;
		}

		public bool SendEmail(Email _email)
		{
			if (!UnlockedForTests)
			{
				LastErrorText = "ChilkatLog:\r\n  SendEmail:\r\n    Component is not unlocked.\r\n";
				return false;
			}
			try
			{
				using (MailMessage m = new MailMessage())
				using (SmtpClient smtp = new SmtpClient(SmtpHost, SmtpPort))
				{
					m.From = new MailAddress(_email.From.Trim('<', '>', ' '), _email.FromName, Encoding.UTF8);
					foreach (string a in _email.To) m.To.Add(a);
					foreach (string a in _email.CC) m.CC.Add(a);
					foreach (string a in _email.Bcc) m.Bcc.Add(a);
					m.Subject = _email.Subject;
					m.SubjectEncoding = Encoding.UTF8;
					m.Body = _email.HtmlBody;
					m.BodyEncoding = Encoding.UTF8;
					m.IsBodyHtml = true;
					foreach (string f in _email.Attachments)
					{
						Attachment at = new Attachment(f);
						at.Name = Path.GetFileName(f.Replace('\\', '/'));
						at.ContentId = Guid.NewGuid().ToString(); // as the .NET Framework gives each attachment; Mono gives none
						m.Attachments.Add(at);
					}
					smtp.EnableSsl = SmtpSsl;
					if (!string.IsNullOrEmpty(SmtpUsername)) smtp.Credentials = new NetworkCredential(SmtpUsername, SmtpPassword);
					smtp.Send(m);
				}
				LastErrorText = "";
				return true;
			}
			catch (Exception ex)
			{
				LastErrorText = "ChilkatLog:\r\n  SendEmail:\r\n    " + ex.Message + "\r\n";
				return false;
			}
		}
	}
}
