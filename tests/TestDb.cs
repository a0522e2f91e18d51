/*
 * Shared fixtures for the test classes. The static constructor builds a SQLite file from
 * schema.sql, runs SqlServer.Program.Main on a background thread to serve it on a free loopback
 * port as database VPAR for user sa, and waits until the port accepts connections. Exec, Reset and
 * Statement write straight to the file, and StartMain writes the login file frmMain reads. Get and
 * Call reach private members, Dialogs closes modal forms, and ReadExport parses the exported
 * workbook. Parallel runs are disabled because every test shares this database, the export path
 * and the login file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mono.Data.Sqlite;
using SENDEMAIL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SENDEMAIL.Tests
{
	/// <summary>One SQL Server stand-in for the run, over a SQLite file made from src/db/schema.sql.</summary>
	static class TestDb
	{
		public const string Password = "secret";
		/// <summary>
		/// Chosen once and used by the server thread for the whole run.
		/// </summary>
		public static readonly int Port = FreePort();
		static readonly string file = Path.Combine(Path.GetTempPath(), "sendemail-" + Guid.NewGuid().ToString("N") + ".db");

		static TestDb()
		{
			Exec(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
			string[] args = { file, Port.ToString(), "VPAR", "sa", Password };
			// A background thread, so the server does not keep the test process alive after the
			// tests finish.
			Thread t = new Thread(() => SqlServer.Program.Main(args));
			t.IsBackground = true;
			t.Start();
			// Polls every 100 ms and rethrows the connection error after just over a hundred
			// failed tries, about ten seconds.
			for (int i = 0; ; i++)
			{
				try { new TcpClient("127.0.0.1", Port).Close(); break; }
				catch (SocketException) { if (i > 100) throw; Thread.Sleep(100); }
			}
		}

		public static int FreePort()
		{
			// Binding to port 0 makes the OS pick an unused loopback port; the listener is stopped
			// again so the caller can bind that port.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>Runs _sql on the SQLite file, with @p0, @p1 ... bound to _values; the first value it gives.</summary>
		public static object Exec(string _sql, params object[] _values)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + file))
			using (SqliteCommand cmd = new SqliteCommand(_sql, c))
			{
				c.Open();
				for (int i = 0; i < _values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, _values[i]);
				// ExecuteScalar gives the first column of the first row produced, or null when
				// there is none.
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>Empties the data, keeping BANGTYGIA; rates: 1 VND at 1, 2 USD at 25000, the base.</summary>
		public static void Reset()
		{
			Exec("DELETE FROM HT_AUTO_REPORTS; DELETE FROM HT_TYGIA; DELETE FROM PQ_NGUOIDUNG_EMAIL; DELETE FROM PQ_NGUOIDUNG;"
				+ " DELETE FROM DM_DTTC; DELETE FROM DM_LOAITIEN; DELETE FROM TH_THUTIEN; DELETE FROM TH_CHITIEN;"
				+ " DELETE FROM HT_SQLSTRING WHERE TENSQL <> 'BANGTYGIA';"
				+ " INSERT INTO HT_TYGIA VALUES (1, 1, 0); INSERT INTO HT_TYGIA VALUES (2, 25000, 1);"
				+ " INSERT INTO DM_LOAITIEN VALUES (1, 'VND'); INSERT INTO DM_LOAITIEN VALUES (2, 'USD');");
			// Deleting the export ensures ReadExport never reads a workbook left by an earlier
			// test.
			File.Delete(Export);
		}

		public static void Statement(string _name, string _sql)
		{
			Exec("INSERT INTO HT_SQLSTRING (TENSQL, SQLSTRING) VALUES (@p0, @p1)", _name, _sql);
		}

		/// <summary>LOGINSQL.ZALBEFEN beside the program, then frmMain shown as Program shows it, so that Load runs.</summary>
		public static frmMain StartMain(string _password)
		{
			// Ten lines in the order frmMain reads them: server with port, database, user, the
			// password encrypted with key "Vpar", then fixed settings.
			File.WriteAllLines(Path.Combine(Application.StartupPath, "LOGINSQL.ZALBEFEN"), new[] { "127.0.0.1," + Port, "VPAR", "sa",
				new VparLib.VparFunction().Encrypt(_password, "Vpar"), "1", "", "0", "", "", "False" });
			frmMain f = new frmMain();
			f.Show();
			// Handles pending window messages so the startup work queued by Show has run before
			// the tests look at the form.
			Application.DoEvents();
			return f;
		}

		public static object Get(object o, string _name)
		{
			// Finds private instance fields only; a misspelled name gives a null FieldInfo and a
			// NullReferenceException.
			return o.GetType().GetField(_name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static object Call(object o, string _name, params object[] _args)
		{
			// Exceptions thrown by the invoked method arrive wrapped in a
			// TargetInvocationException.
			return o.GetType().GetMethod(_name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, _args);
		}

		/// <summary>Runs _action, closing each modal form (message boxes, dialogs) that it opens; their type, caption and text.</summary>
		public static List<string> Dialogs(Action _action)
		{
			List<string> seen = new List<string>();
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 100;
			// The timer ticks on the UI thread inside the modal loop, so it can close the dialog
			// the action is blocked on; OpenForms is copied first because closing a form changes
			// it.
			t.Tick += delegate
			{
				foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
				{
					if (!f.Modal) continue;
					// When the dialog type has a msgbox_text field its value gives the message;
					// other dialogs record an empty third part.
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					seen.Add(f.GetType().Name + "|" + f.Text + "|" + (text == null ? "" : text.GetValue(f)));
					f.Close();
				}
			};
			t.Start();
			try { _action(); }
			finally { t.Dispose(); }
			return seen;
		}

		public static string Export
		{
			get { return Path.Combine(Path.Combine(Application.StartupPath, "HopDong"), "THONGKE.xls"); }
		}

		/// <summary>The rows of the exported worksheet, each cell's text at its column.</summary>
		public static List<List<string>> ReadExport()
		{
			const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
			XmlDocument d = new XmlDocument();
			d.Load(Export);
			List<List<string>> rows = new List<List<string>>();
			foreach (XmlElement r in d.GetElementsByTagName("Row", ss))
			{
				List<string> cells = new List<string>();
				foreach (XmlElement c in r.GetElementsByTagName("Cell", ss))
				{
					while (c.HasAttribute("Index", ss) && cells.Count < int.Parse(c.GetAttribute("Index", ss)) - 1) cells.Add("");
					cells.Add(c.InnerText);
				}
				rows.Add(cells);
			}
			return rows;
		}
	}
}
