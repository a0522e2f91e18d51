using VparFromD;
using VparLib;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
namespace SENDEMAIL
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.NotifyIcon vpar;
		private System.Windows.Forms.Timer tSend;
		private Janus.Windows.Ribbon.OfficeFormAdorner officeFormAdorner1;
		private VparControls.VparGridEX dtg;
		private Janus.Windows.FilterEditor.FilterEditor filter;
		private System.Windows.Forms.Panel pnlBtn;
		public VparControls.VparlblCalendarCombo dtNgayden;
		public VparControls.VparlblCalendarCombo dtNgaytu;
		private VparControls.VparButton btnThoat;
		private Janus.Windows.GridEX.Export.GridEXExporter gridEXExcel;
		private System.Windows.Forms.ContextMenuStrip mnuVpar;
		private System.Windows.Forms.ToolStripMenuItem mnuTrangthai;
		private System.Windows.Forms.ToolStripMenuItem mnConnect;
		private System.Windows.Forms.ToolStripMenuItem mnuThoat;
		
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.vpar = new System.Windows.Forms.NotifyIcon(this.components);
			this.tSend = new System.Windows.Forms.Timer(this.components);
			this.officeFormAdorner1 = new Janus.Windows.Ribbon.OfficeFormAdorner(this.components);
			this.filter = new Janus.Windows.FilterEditor.FilterEditor();
			this.dtg = new VparControls.VparGridEX();
			this.pnlBtn = new System.Windows.Forms.Panel();
			this.dtNgayden = new VparControls.VparlblCalendarCombo();
			this.dtNgaytu = new VparControls.VparlblCalendarCombo();
			this.btnThoat = new VparControls.VparButton();
			this.gridEXExcel = new Janus.Windows.GridEX.Export.GridEXExporter(this.components);
			this.mnuVpar = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuTrangthai = new System.Windows.Forms.ToolStripMenuItem();
			this.mnConnect = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuThoat = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.officeFormAdorner1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtg)).BeginInit();
			this.pnlBtn.SuspendLayout();
			this.mnuVpar.SuspendLayout();
			this.SuspendLayout();
			// 
			// vpar
			// 
			this.vpar.ContextMenuStrip = this.mnuVpar;
			this.vpar.Icon = ((System.Drawing.Icon)(resources.GetObject("vpar.Icon")));
			this.vpar.Text = "Chương trình gửi Email";
			this.vpar.Visible = true;
			// 
			// tSend
			// 
			this.tSend.Enabled = true;
			this.tSend.Interval = 1000;
			this.tSend.Tick += new System.EventHandler(this.tSend_Tick);
			// 
			// officeFormAdorner1
			// 
			this.officeFormAdorner1.Form = this;
			this.officeFormAdorner1.Office2007CustomColor = System.Drawing.Color.Empty;
			// 
			// filter
			// 
			this.filter.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.filter.AutoApply = true;
			this.filter.AutomaticHeightResize = true;
			this.filter.BackColor = System.Drawing.Color.Transparent;
			this.filter.Dock = System.Windows.Forms.DockStyle.Top;
			this.filter.InnerAreaStyle = Janus.Windows.UI.Dock.PanelInnerAreaStyle.UseFormatStyle;
			this.filter.Location = new System.Drawing.Point(0, 0);
			this.filter.MinSize = new System.Drawing.Size(0, 0);
			this.filter.Name = "filter";
			this.filter.ScrollMode = Janus.Windows.UI.Dock.ScrollMode.Horizontal;
			this.filter.ScrollStep = 15;
			this.filter.Size = new System.Drawing.Size(849, 29);
			this.filter.SourceControl = this.dtg;
			this.filter.VisualStyle = Janus.Windows.Common.VisualStyle.Office2007;
			// 
			// dtg
			// 
			this.dtg.AllowChildTableGroups = true;
			this.dtg.CellToolTip = Janus.Windows.GridEX.CellToolTip.TruncatedText;
			this.dtg.DefaultFilterRowComparison = Janus.Windows.GridEX.FilterConditionOperator.Contains;
			this.dtg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dtg.DynamicFiltering = true;
			this.dtg.FilterMode = Janus.Windows.GridEX.FilterMode.Automatic;
			this.dtg.FilterRowButtonStyle = Janus.Windows.GridEX.FilterRowButtonStyle.ConditionOperatorDropDown;
			this.dtg.Hierarchical = true;
			this.dtg.Location = new System.Drawing.Point(0, 29);
			this.dtg.Name = "dtg";
			this.dtg.RecordNavigator = true;
			this.dtg.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
			this.dtg.Size = new System.Drawing.Size(849, 445);
			this.dtg.TabIndex = 5;
			this.dtg.TotalRow = Janus.Windows.GridEX.InheritableBoolean.True;
			this.dtg.TotalRowPosition = Janus.Windows.GridEX.TotalRowPosition.BottomFixed;
			this.dtg.UseCompatibleTextRendering = false;
			// 
			// pnlBtn
			// 
			this.pnlBtn.Controls.Add(this.dtNgayden);
			this.pnlBtn.Controls.Add(this.dtNgaytu);
			this.pnlBtn.Controls.Add(this.btnThoat);
			this.pnlBtn.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBtn.Location = new System.Drawing.Point(0, 474);
			this.pnlBtn.Name = "pnlBtn";
			this.pnlBtn.Size = new System.Drawing.Size(849, 19);
			this.pnlBtn.TabIndex = 70;
			// 
			// dtNgayden
			// 
			this.dtNgayden.Dock = System.Windows.Forms.DockStyle.Left;
			this.dtNgayden.Location = new System.Drawing.Point(145, 0);
			this.dtNgayden.Margin = new System.Windows.Forms.Padding(8);
			this.dtNgayden.Name = "dtNgayden";
			this.dtNgayden.Size = new System.Drawing.Size(163, 19);
			this.dtNgayden.TabIndex = 25;
			this.dtNgayden.Tag = null;
			this.dtNgayden.VparCaption = "  ĐẾN NGÀY";
			this.dtNgayden.VparMaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
			this.dtNgayden.VparMinDate = new System.DateTime(1, 2, 1, 0, 0, 0, 0);
			this.dtNgayden.VparNullable = false;
			this.dtNgayden.VparTagLabel = null;
			this.dtNgayden.VparValue = new System.DateTime(2012, 5, 11, 15, 57, 31, 93);
			this.dtNgayden.VparWidth = 70;
			// 
			// dtNgaytu
			// 
			this.dtNgaytu.Dock = System.Windows.Forms.DockStyle.Left;
			this.dtNgaytu.Location = new System.Drawing.Point(0, 0);
			this.dtNgaytu.Margin = new System.Windows.Forms.Padding(5);
			this.dtNgaytu.Name = "dtNgaytu";
			this.dtNgaytu.Size = new System.Drawing.Size(145, 19);
			this.dtNgaytu.TabIndex = 24;
			this.dtNgaytu.Tag = null;
			this.dtNgaytu.VparCaption = " TỪ NGÀY";
			this.dtNgaytu.VparMaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
			this.dtNgaytu.VparMinDate = new System.DateTime(1, 2, 1, 0, 0, 0, 0);
			this.dtNgaytu.VparNullable = false;
			this.dtNgaytu.VparTagLabel = null;
			this.dtNgaytu.VparValue = new System.DateTime(2012, 5, 11, 15, 57, 31, 93);
			this.dtNgaytu.VparWidth = 60;
			// 
			// btnThoat
			// 
			this.btnThoat.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnThoat.Icon = ((System.Drawing.Icon)(resources.GetObject("btnThoat.Icon")));
			this.btnThoat.Location = new System.Drawing.Point(697, 0);
			this.btnThoat.Name = "btnThoat";
			this.btnThoat.Size = new System.Drawing.Size(152, 19);
			this.btnThoat.TabIndex = 15;
			this.btnThoat.Text = "Thoát";
			this.btnThoat.Click += new System.EventHandler(this.mnuThoat_Click);
			// 
			// gridEXExcel
			// 
			this.gridEXExcel.GridEX = this.dtg;
			this.gridEXExcel.IncludeChildTables = true;
			this.gridEXExcel.SheetName = "VPAR_DB";
			// 
			// mnuVpar
			// 
			this.mnuVpar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuTrangthai,
			this.mnConnect,
			this.mnuThoat});
			this.mnuVpar.Name = "mnuVpar";
			// 
			// mnuTrangthai
			// 
			this.mnuTrangthai.Name = "mnuTrangthai";
			this.mnuTrangthai.Text = "Trạng thái";
			this.mnuTrangthai.Click += new System.EventHandler(this.mnuTrangthai_Click);
			// 
			// mnConnect
			// 
			this.mnConnect.Name = "mnConnect";
			this.mnConnect.Text = "Kết nối";
			this.mnConnect.Click += new System.EventHandler(this.mnConnect_Click);
			// 
			// mnuThoat
			// 
			this.mnuThoat.Name = "mnuThoat";
			this.mnuThoat.Text = "Thoát";
			this.mnuThoat.Click += new System.EventHandler(this.mnuThoat_Click);
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(849, 493);
			this.Controls.Add(this.dtg);
			this.Controls.Add(this.pnlBtn);
			this.Controls.Add(this.filter);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Tự động gửi Email";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.Load += new System.EventHandler(this.frmMain_Load);
			((System.ComponentModel.ISupportInitialize)(this.officeFormAdorner1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtg)).EndInit();
			this.pnlBtn.ResumeLayout(false);
			this.mnuVpar.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
