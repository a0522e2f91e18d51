/*
 * Builds a SQL Server connection string from the dialog's fields and test-opens it. Only if that
 * succeeds does it write the settings, with the password encrypted, to the caller's file and close
 * with OK; a failure shows the exception message and keeps the dialog open.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

using VparLib;

namespace SENDEMAIL
{
	/// <summary>The connection dialog: tries the connection and, when it opens, writes LOGINSQL.ZALBEFEN.</summary>
	public partial class frmLogin : System.Windows.Forms.Form
	{
		#region DataMenber
		private System.ComponentModel.IContainer components = null;
		#endregion

		VparFunction ftn = new VparFunction();
		private string strSQLFile = "";

		#region Contructor
		public frmLogin(string _sysSQLFileName)
		{
			InitializeComponent();
			strSQLFile = _sysSQLFileName;
		}
		#endregion

		#region EventHandler
		private void btnDongy_Click(object sender, EventArgs e)
		{
			SqlConnectionStringBuilder b = new SqlConnectionStringBuilder();
			b.PersistSecurityInfo = true;
			// Ticking SQLEXPRESS names that instance: server PC1 becomes PC1\SQLEXPRESS.
			b.DataSource = txtServer.Text + (chkSQLEXPRESS.Checked ? "\\SQLEXPRESS" : "");
			b.InitialCatalog = txtCsdl.Text;
			b.UserID = txtTaikhoan.Text;
			b.Password = txtMatkhau.Text;
			// With Windows chosen, integrated security is used and this connection ignores the
			// typed user and password.
			b.IntegratedSecurity = !rdoSQL.Checked;
			try
			{
				SqlConnection sqlConn = new SqlConnection(b.ConnectionString);
				sqlConn.Open();
				sqlConn.Close();

				File.WriteAllLines(strSQLFile, new string[] { txtServer.Text, txtCsdl.Text, txtTaikhoan.Text,
					ftn.Encrypt(txtMatkhau.Text, "Vpar"), rdoSQL.Checked ? "1" : "0", "", "0", "", "", chkSQLEXPRESS.Checked.ToString() });
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void btnHuy_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion
	}
}
