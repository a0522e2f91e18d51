/*
 * Drives frmLogin through its private text boxes and its OK button against the TestDb server. A
 * correct login must close the form with OK and write a file from which frmMain's CreateSQLConnect
 * builds a connection string that opens. A wrong password must leave the form shown, report the
 * server's login error in a dialog and write no file.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SENDEMAIL.Tests
{
	public class LoginTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own temporary path and
		/// the two tests never share the file frmLogin writes.
		/// </summary>
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ZALBEFEN");

		/// <summary>
		/// The form is shown before the fields are filled so its controls exist; the caller
		/// disposes the returned form.
		/// </summary>
		frmLogin Fill(string _password)
		{
			frmLogin f = new frmLogin(file);
			f.Show();
			((TextBox)TestDb.Get(f, "txtServer")).Text = "127.0.0.1," + TestDb.Port;
			((TextBox)TestDb.Get(f, "txtCsdl")).Text = "VPAR";
			((TextBox)TestDb.Get(f, "txtTaikhoan")).Text = "sa";
			((TextBox)TestDb.Get(f, "txtMatkhau")).Text = _password;
			return f;
		}

		[Fact]
		public void TheRightValuesGiveOkAndAFileFromWhichFrmMainConnects()
		{
			using (frmLogin f = Fill(TestDb.Password))
			{
				((Button)TestDb.Get(f, "btnDongy")).PerformClick();
				Assert.Equal(DialogResult.OK, f.DialogResult);
			}
			// A new frmMain reads the file frmLogin wrote, which proves the OK path saved server,
			// database, user and password in a usable form.
			using (frmMain m = new frmMain())
			using (SqlConnection c = new SqlConnection((string)TestDb.Call(m, "CreateSQLConnect", file)))
			{
				c.Open();
			}
		}

		[Fact]
		public void AWrongPasswordShowsTheErrorAndWritesNoFile()
		{
			using (frmLogin f = Fill("wrong"))
			{
				List<string> seen = TestDb.Dialogs(() => ((Button)TestDb.Get(f, "btnDongy")).PerformClick());
				Assert.Contains(seen, s => s.Contains("Login failed for user 'sa'"));
				Assert.NotEqual(DialogResult.OK, f.DialogResult);
				Assert.True(f.Visible);
			}
			// Checked after the form is disposed, so closing the form must not write the file
			// either.
			Assert.False(File.Exists(file));
		}
	}
}
