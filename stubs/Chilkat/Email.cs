// Stand-in for Chilkat.Email (commercial mail library, needs a purchased unlock code): holds the
// message that MailMan.SendEmail sends. It accepts no unlock code.
using System.Collections.Generic;

namespace Chilkat
{
	public class Email
	{
		public string Subject;
		public string From;
		public string FromName;
		public string HtmlBody;
		public List<string> To = new List<string>();
		public List<string> CC = new List<string>();
		public List<string> Bcc = new List<string>();
		public List<string> Attachments = new List<string>();

		public bool UnlockComponent(string _code)
		{
			return false;
		}

		public void SetHtmlBody(string _html)
		{
			HtmlBody = _html;
		}

		public bool AddMultipleTo(string _list) { return Add(To, _list); }
		public bool AddMultipleCC(string _list) { return Add(CC, _list); }
		public bool AddMultipleBcc(string _list) { return Add(Bcc, _list); }

		private static bool Add(List<string> _to, string _list)
		{
			foreach (string a in _list.Split(','))
			{
				if (a.Trim().Length > 0) _to.Add(a.Trim());
			}
			return true;
		}

		public bool AddFileAttachment(string _path)
		{
			Attachments.Add(_path);
			return true;
		}
	}
}
