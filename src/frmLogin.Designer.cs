using System;
using System.Drawing;
using System.Windows.Forms;
namespace SENDEMAIL
{
	public partial class frmLogin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lblCsdl;
		private System.Windows.Forms.TextBox txtCsdl;
		private System.Windows.Forms.Label lblTaikhoan;
		private System.Windows.Forms.TextBox txtTaikhoan;
		private System.Windows.Forms.Label lblMatkhau;
		private System.Windows.Forms.TextBox txtMatkhau;
		private System.Windows.Forms.RadioButton rdoSQL;
		private System.Windows.Forms.RadioButton rdoWindows;
		private System.Windows.Forms.CheckBox chkSQLEXPRESS;
		private System.Windows.Forms.Button btnDongy;
		private System.Windows.Forms.Button btnHuy;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lblCsdl = new System.Windows.Forms.Label();
			this.txtCsdl = new System.Windows.Forms.TextBox();
			this.lblTaikhoan = new System.Windows.Forms.Label();
			this.txtTaikhoan = new System.Windows.Forms.TextBox();
			this.lblMatkhau = new System.Windows.Forms.Label();
			this.txtMatkhau = new System.Windows.Forms.TextBox();
			this.rdoSQL = new System.Windows.Forms.RadioButton();
			this.rdoWindows = new System.Windows.Forms.RadioButton();
			this.chkSQLEXPRESS = new System.Windows.Forms.CheckBox();
			this.btnDongy = new System.Windows.Forms.Button();
			this.btnHuy = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(12, 15);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(90, 20);
			this.lblServer.Text = "Máy chủ";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(108, 12);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(200, 20);
			this.txtServer.TabIndex = 0;
			// 
			// lblCsdl
			// 
			this.lblCsdl.Location = new System.Drawing.Point(12, 41);
			this.lblCsdl.Name = "lblCsdl";
			this.lblCsdl.Size = new System.Drawing.Size(90, 20);
			this.lblCsdl.Text = "Cơ sở dữ liệu";
			// 
			// txtCsdl
			// 
			this.txtCsdl.Location = new System.Drawing.Point(108, 38);
			this.txtCsdl.Name = "txtCsdl";
			this.txtCsdl.Size = new System.Drawing.Size(200, 20);
			this.txtCsdl.TabIndex = 1;
			// 
			// lblTaikhoan
			// 
			this.lblTaikhoan.Location = new System.Drawing.Point(12, 67);
			this.lblTaikhoan.Name = "lblTaikhoan";
			this.lblTaikhoan.Size = new System.Drawing.Size(90, 20);
			this.lblTaikhoan.Text = "Tài khoản";
			// 
			// txtTaikhoan
			// 
			this.txtTaikhoan.Location = new System.Drawing.Point(108, 64);
			this.txtTaikhoan.Name = "txtTaikhoan";
			this.txtTaikhoan.Size = new System.Drawing.Size(200, 20);
			this.txtTaikhoan.TabIndex = 2;
			// 
			// lblMatkhau
			// 
			this.lblMatkhau.Location = new System.Drawing.Point(12, 93);
			this.lblMatkhau.Name = "lblMatkhau";
			this.lblMatkhau.Size = new System.Drawing.Size(90, 20);
			this.lblMatkhau.Text = "Mật khẩu";
			// 
			// txtMatkhau
			// 
			this.txtMatkhau.Location = new System.Drawing.Point(108, 90);
			this.txtMatkhau.Name = "txtMatkhau";
			this.txtMatkhau.PasswordChar = '*';
			this.txtMatkhau.Size = new System.Drawing.Size(200, 20);
			this.txtMatkhau.TabIndex = 3;
			// 
			// rdoSQL
			// 
			this.rdoSQL.Checked = true;
			this.rdoSQL.Location = new System.Drawing.Point(108, 116);
			this.rdoSQL.Name = "rdoSQL";
			this.rdoSQL.Size = new System.Drawing.Size(95, 20);
			this.rdoSQL.TabIndex = 4;
			this.rdoSQL.Text = "SQL Server";
			// 
			// rdoWindows
			// 
			this.rdoWindows.Location = new System.Drawing.Point(209, 116);
			this.rdoWindows.Name = "rdoWindows";
			this.rdoWindows.Size = new System.Drawing.Size(95, 20);
			this.rdoWindows.TabIndex = 5;
			this.rdoWindows.Text = "Windows";
			// 
			// chkSQLEXPRESS
			// 
			this.chkSQLEXPRESS.Location = new System.Drawing.Point(108, 142);
			this.chkSQLEXPRESS.Name = "chkSQLEXPRESS";
			this.chkSQLEXPRESS.Size = new System.Drawing.Size(200, 20);
			this.chkSQLEXPRESS.TabIndex = 6;
			this.chkSQLEXPRESS.Text = "SQLEXPRESS";
			// 
			// btnDongy
			// 
			this.btnDongy.Location = new System.Drawing.Point(108, 172);
			this.btnDongy.Name = "btnDongy";
			this.btnDongy.Size = new System.Drawing.Size(95, 23);
			this.btnDongy.TabIndex = 7;
			this.btnDongy.Text = "Đồng ý";
			this.btnDongy.Click += new System.EventHandler(this.btnDongy_Click);
			// 
			// btnHuy
			// 
			this.btnHuy.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnHuy.Location = new System.Drawing.Point(213, 172);
			this.btnHuy.Name = "btnHuy";
			this.btnHuy.Size = new System.Drawing.Size(95, 23);
			this.btnHuy.TabIndex = 8;
			this.btnHuy.Text = "Hủy";
			this.btnHuy.Click += new System.EventHandler(this.btnHuy_Click);
			// 
			// frmLogin
			// 
			this.AcceptButton = this.btnDongy;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnHuy;
			this.ClientSize = new System.Drawing.Size(324, 207);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblCsdl);
			this.Controls.Add(this.txtCsdl);
			this.Controls.Add(this.lblTaikhoan);
			this.Controls.Add(this.txtTaikhoan);
			this.Controls.Add(this.lblMatkhau);
			this.Controls.Add(this.txtMatkhau);
			this.Controls.Add(this.rdoSQL);
			this.Controls.Add(this.rdoWindows);
			this.Controls.Add(this.chkSQLEXPRESS);
			this.Controls.Add(this.btnDongy);
			this.Controls.Add(this.btnHuy);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLogin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Kết nối";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
