/*
 * Runs as a tray-resident scheduler that builds statistical reports from a SQL Server database
 * once a day, exports each one to an Excel file and mails it. frmMain_Load reads the connection
 * settings file through CreateSQLConnect and ReCreateSQLConnect, proves the connection opens,
 * caches the base-currency rate and starts the tSend timer. On each tick, tSend_Tick walks
 * HT_AUTO_REPORTS and, during the 14:00 hour, calls LoadPhanTich. LoadPhanTich queries the data,
 * converts currency columns, fills the dtg grid and exports it to THONGKE.xls; SendMail then
 * delivers that file using the SMTP account that GetEmailOption loads. Each report has a
 * DATHUCHIEN flag that is set after a run and cleared outside that hour, so each report runs once
 * per day.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using Janus.Windows.GridEX;
using System.Threading;
using System.Data;

using VparFromD;
using VparLib;
using System.Data.SqlClient;
using System.Diagnostics;

namespace SENDEMAIL
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region DataMenber
		/// <summary>
		/// Holds the designer-created components (tray icon, timer, exporter, context menu) so that
		/// Dispose releases them together.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary>
		/// Shared helper used in this form for every database read and write, for value conversion
		/// and for password decryption.
		/// </summary>
		VparFunction ftn = new VparFunction();
		/// <summary>
		/// frmMain_Load fills in the account number, the language folder and the connection string.
		/// LoadPhanTich reads the connection, path, role, user name and database name fields from
		/// here.
		/// </summary>
		VparCore.VparStr k;
		/// <summary>
		/// Used by LoadPhanTich to fill dtg, either from one table or from a linked parent and
		/// child pair, together with a saved layout file.
		/// </summary>
		VparFromD.clsDataFileGrid clss = new VparFromD.clsDataFileGrid();
		/// <summary>
		/// Path of the connection settings file. While it is empty, frmMain_Load falls back to
		/// LOGINSQL.ZALBEFEN beside the executable. The connect menu passes the same path to
		/// frmLogin.
		/// </summary>
		private string strSQLFile = "";
		/// <summary>
		/// Connection string built by CreateSQLConnect. It is used for the base-rate lookup, the
		/// mail account and signature queries, and the HT_AUTO_REPORTS read in tSend_Tick.
		/// </summary>
		private string strKetnoi = "";
		byte[] imgBinaryData = new byte[0];
		private string sPath = null;
		/// <summary>
		/// Full path of the last Excel export. It is rebuilt on every LoadPhanTich run that
		/// produced rows.
		/// </summary>
		private string sFileName = null;
		/// <summary>
		/// Rate of the base currency, used as the divisor in every *NGUYENTE conversion.
		/// frmMain_Load replaces a missing or zero rate with 1, so it is not zero once loading
		/// passes that step.
		/// </summary>
		private decimal iTygiaNguyente;
		/// <summary>
		/// Connection settings. CreateSQLConnect reads them one line at a time from the settings
		/// file, and ReCreateSQLConnect combines them into a connection string.
		/// </summary>
		private string sServerName;
		private string sDataBaseName;
		private string sTaikhoan;
		private string sMatkhau;
		/// <summary>
		/// Connection kind, kept as text. The value "1" selects the SQL login form of the string;
		/// anything else, including null when the file was missing, selects the SSPI form.
		/// </summary>
		private string sKieuKN;
		/// <summary>
		/// A nonzero value selects the local attached sample database in place of the configured
		/// server.
		/// </summary>
		private int iMau;
		/// <summary>
		/// Sender address stored by GetEmailOption and written into the From header by SendMail. It
		/// keeps its previous value when no account row is found.
		/// </summary>
		private string sTaikhoangui;
		/// <summary>
		/// When true, the \SQLEXPRESS instance suffix is appended to the server name in both
		/// connection forms.
		/// </summary>
		private bool iSql;
		/// <summary>
		/// A value of 1 makes SendMail send the caller's HTML unchanged. Any other value, including
		/// the default 0, builds the body from the plain text, the signature and a fixed footer.
		/// </summary>
		private int iThumau;
		/// <summary>
		/// Destination path that AttachFile builds and writes to.
		/// </summary>
		private string sFileAt;

		#region Contructor
		///<summary>
		/// Contructor
		///</summary>
		public frmMain()
		{
			// Creates the controls defined in the designer file. The form is set to start
			// minimized and hidden from the taskbar, so the tray icon is the visible entry point.
			InitializeComponent();
		}
		#endregion
		#region EventHandler

		private void frmMain_Resize(object sender, EventArgs e)
		{
			// Minimizing hides the window completely, which sends it back to the tray; the status
			// menu item shows it again.
			if (WindowState == FormWindowState.Minimized)
			{
				this.Hide();
			}
		}

		private void mnuThoat_Click(object sender, EventArgs e)
		{
			// Hiding the tray icon before closing keeps it from lingering in the notification area
			// after the process exits.
			vpar.Visible = false;
			Close();
		}
		#endregion
		#region CreateSQLConnect
		/// <summary>
		/// Reads the settings file into the connection fields and returns the string built by
		/// ReCreateSQLConnect. A null or empty path returns "" straight away and leaves the fields
		/// untouched. A missing file skips the read but still builds a string from whatever the
		/// fields already hold. Errors while reading or decrypting are shown in a message box, and
		/// the string is still built from the values read up to that point.
		/// </summary>
		private string CreateSQLConnect(string _sysSQLFileName)
		{
			string Line = "";
			try
			{
				if ((_sysSQLFileName == null) || (_sysSQLFileName.Length == 0)) return "";

				if (File.Exists(_sysSQLFileName))
				{
					// The file is plain text with one value per line in a fixed order. The reader
					// is closed in finally even when a line fails to convert.
					StreamReader x = File.OpenText(_sysSQLFileName);
					
					try 
					{									
						// The first three lines give the server, the database and the login name,
						// taken exactly as read. ReadLine returns null once the file has no more
						// lines.
						sServerName = x.ReadLine();
						sDataBaseName = x.ReadLine();
						sTaikhoan = x.ReadLine();

						sMatkhau = "";
						// The fourth line is an encrypted password. It is decrypted only when
						// ftn.CheckLength accepts it; otherwise sMatkhau stays empty.
						string mk = ftn.ObjectToString(x.ReadLine());
						if (ftn.CheckLength(mk)) sMatkhau = ftn.Decrypt(mk, "Vpar");

						// The fifth line gives the connection kind. The sixth line is read and
						// discarded only to advance the position, and the seventh gives iMau.
						sKieuKN = x.ReadLine();
						x.ReadLine();
						iMau = ftn.ObjectToInt(x.ReadLine());
						// The eighth and ninth lines are skipped and the tenth sets iSql. Adding
						// or removing any ReadLine shifts every value that comes after it.
						x.ReadLine();
						x.ReadLine();
						iSql = ftn.ObjectToBool(x.ReadLine());
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
					finally
					{
						x.Close();
					}
				}
				// Runs even when the file was absent. With the field defaults (iMau 0, sKieuKN
				// null) this yields the SSPI form with an empty server.
				Line = ReCreateSQLConnect();			
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return Line;
		}

		/// <summary>
		/// Builds the connection string from the cached fields without reading the file again. A
		/// nonzero iMau returns a fixed attached-file connection. Otherwise sKieuKN "1" gives a SQL
		/// login string and any other value gives an SSPI string. Any exception leaves the result
		/// empty.
		/// </summary>
		private string ReCreateSQLConnect()
		{
			string Line = "";
			try
			{
				if (iMau == 0)
				{
					if (sKieuKN == "1")
					{
						if (iSql)
						{
							// For example, server "srv", database "db", login "u", password "p"
							// and iSql true give "Persist Security Info = True;data
							// source=srv\SQLEXPRESS;initial catalog=db;user id=u;password=p;".
							Line = "Persist Security Info = True;data source="
							+ sServerName  + "\\SQLEXPRESS";
					
							Line =Line + ";initial catalog="+ sDataBaseName ;

							Line = Line + ";user id="+ sTaikhoan ;

							Line  = Line + ";password="+ sMatkhau;
							Line  += ";";
						}
						else
						{
							Line = "Persist Security Info = True;data source="
							+ sServerName;
					
							Line =Line + ";initial catalog="+ sDataBaseName ;

							Line = Line + ";user id="+ sTaikhoan ;

							Line  = Line + ";password="+ sMatkhau;
							Line  += ";";
						}

					}
					else
					{
						if (iSql)
						{
							// Because Integrated Security=SSPI is present, SqlClient connects with
							// the Windows identity and ignores the User ID and Password written
							// before it.
							Line = "Server="  + sServerName + "\\SQLEXPRESS" + ";Database=" + sDataBaseName + ";User ID=" + sTaikhoan + ";Password=" + sMatkhau + ";Integrated Security=SSPI";
						}
						else
						{
							Line = "Server="  + sServerName + ";Database=" + sDataBaseName + ";User ID=" + sTaikhoan + ";Password=" + sMatkhau + ";Integrated Security=SSPI";
						}
					}
				}
				else
				{
					// With iMau nonzero, VPAR_CRM_MAU.mdf is attached from the |DataDirectory|
					// folder to a user instance, and every value from the settings file is
					// ignored.
					Line = "Data Source=.\\SQLEXPRESS;AttachDbFilename=|DataDirectory|VPAR_CRM_MAU.mdf;Integrated Security=True;Connect Timeout=30;User Instance=True";
				}	
			}
			catch
			{
	
			}
			return Line;
		}
		#endregion

		/// <summary>
		/// Startup sequence: build the connection string, prove it opens, cache the base rate, then
		/// enable the timer and fill k. Any exception along the way disables tSend and shows the
		/// message, so the scheduler does not run against a connection that failed here.
		/// </summary>
		private void frmMain_Load(object sender, EventArgs e)
		{
			string sql = "";
			DataTable dtable = new DataTable();
			try
			{
				// Applies only when no path has been set yet. Trailing backslashes are trimmed
				// from the startup folder so that exactly one separator comes before the file
				// name.
				if (!ftn.CheckLength(strSQLFile))
					strSQLFile = Application.StartupPath.TrimEnd(new char[1] { '\\' }) + "\\LOGINSQL.ZALBEFEN";
				
				strKetnoi = CreateSQLConnect(strSQLFile);
				// Opening and immediately closing the connection is a test. A bad string or
				// unreachable server throws here, before any report work, and ends in the catch
				// that stops the timer.
				SqlConnection sqlConn = new SqlConnection(strKetnoi);
				sqlConn.Open();
				sqlConn.Close();

				// The BANGTYGIA template is fetched by name and narrowed to the base currency with
				// NGUYENTE=1. The appended AND clause relies on the template already ending in a
				// WHERE condition, and the same pattern is used for every rate lookup in
				// LoadPhanTich.
				sql = ftn.GetSQLString("BANGTYGIA", strKetnoi);
				sql += " AND dbo.HT_TYGIA.NGUYENTE=1";
				// A null or empty result leaves iTygiaNguyente at 0, and the following step
				// replaces that with 1. Otherwise the TYGIA of the first row becomes the divisor.
				dtable = ftn.DT_DataTable(sql, strKetnoi);
				if (dtable != null && dtable.Rows.Count > 0)
				{
					iTygiaNguyente = ftn.ObjectToDecimal(dtable.Rows[0]["TYGIA"]);
				}
				if (iTygiaNguyente == 0) iTygiaNguyente = 1;//chưa có tỷ giá nguyên tệ: giữ tiền gốc (tỷ giá 1)

				tSend.Enabled = true;//bắt đầu chạy lệnh gửi tự động
				// Every automatic mail uses sending account 1. k.strKetnoi gets the same
				// connection string, so LoadPhanTich and the status updates in tSend_Tick work
				// against the database tested above.
				k.intTaikhoan = 1;
				// LoadPhanTich looks up layout files in the LayoutData subfolder of this folder.
				k.strDuongdan = Application.StartupPath + @"\Language\VN";
				k.strKetnoi = strKetnoi;
			}
			catch (Exception ex)
			{
				tSend.Enabled = false;
				MessageBox.Show(ex.Message);
			}			
		}

		#region GetEmailOption
		/// <summary>
		/// Loads the SMTP settings of the PQ_NGUOIDUNG_EMAIL row whose A_NGUOIDUNG_EMAIL equals
		/// iTaikhoan into the ref arguments, and stores the sender address in sTaikhoangui. Returns
		/// true only when a row was found. When there is no row, or any exception occurs, it
		/// returns false and the ref arguments keep the values the caller passed in.
		/// </summary>
		bool GetEmailOption(int iTaikhoan, ref string _smtps, ref string _smtpp, ref string _us, ref string _pa, ref bool _ssl, ref bool _pop, ref int _iDTTC)
		{
			try
			{
				// The account id is concatenated into the query as an integer, and TOP 1 limits
				// the read to a single row.
				DataTable dt = ftn.DT_DataTable("SELECT TOP 1 * FROM PQ_NGUOIDUNG_EMAIL WHERE A_NGUOIDUNG_EMAIL=" + iTaikhoan, strKetnoi);
				if(dt!=null && dt.Rows.Count>0)
				{
					_smtps	= ftn.ObjectToString(dt.Rows[0]["SMTPSERVER"]);
					_smtpp	= ftn.ObjectToString(dt.Rows[0]["SMTPPORT"]);
					_us		= ftn.ObjectToString(dt.Rows[0]["USEREMAIL"]);
					_pa		= ftn.ObjectToString(dt.Rows[0]["PASSWORD"]);
                    // The password column is stored encrypted. Decryption runs only for values
                    // that ftn.CheckLength accepts, so an account with no stored password keeps
                    // whatever the column gave.
                    if (ftn.CheckLength(_pa)) _pa = ftn.Decrypt(_pa, "Vpar");
					_ssl	= ftn.ObjectToBool(dt.Rows[0]["SSL"], true);
					_pop	= ftn.ObjectToBool(dt.Rows[0]["POPIMAP"], false);
					sTaikhoangui=ftn.ObjectToString(dt.Rows[0]["EMAIL"]);
					// ID_DTTC links the account to the signature row that SendMail later looks up
					// in PQ_NGUOIDUNG.
					_iDTTC=ftn.ObjectToInt(dt.Rows[0]["ID_DTTC"]);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region SendMail
		/// <summary>
		/// Composes one message and sends it through a Chilkat MailMan using SMTP account
		/// _iTaikhoan. Recipient lists accept either ',' or ';' as separators, _Dinhkem lists
		/// attachment paths separated by '|', and _iDTTC chooses the sender's display name. Returns
		/// true only when the send succeeds. Empty recipients, a failed send or any exception show
		/// a message and return false.
		/// </summary>
		bool SendMail(int _iTaikhoan, string _Nguoinhan, string _CC, string _BCC, string _Dinhkem, string _Tieude, string _Noidung, string _HtmlCode, int _iDTTC)
		{
			try
			{
				// String concatenation treats null arguments as empty text, so this check fails
				// only when all three lists are empty or null. A null _CC or _BCC still throws
				// later at Replace and is caught by the outer catch.
				string strTemp=_Nguoinhan + _CC + _BCC;
				if((strTemp==null) || (strTemp.Length==0)) 
				{
					MessageBox.Show(this, "Bạn chưa xác định người nhận", "Gửi email", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				bool iSuccess = false;
				// A new MailMan is created for every message, so no SMTP session is kept between
				// reports.
				Chilkat.MailMan mailman = new Chilkat.MailMan();
				mailman.UnlockComponent("CHILKAT_UNLOCK_CODE");

				string smtps="", smtpp="", us="", pa="";
				bool ssl = false, pop= false;
				int iDTTC=0;
				// The return value is ignored. When there is no account row, host, user and
				// password stay empty and the failure surfaces from SendEmail through
				// ShowErrorMess.
				GetEmailOption(_iTaikhoan, ref smtps, ref smtpp, ref us, ref pa, ref ssl, ref pop, ref iDTTC);

				mailman.SmtpHost = smtps;
				// The port is stored as text and is converted to an integer for MailMan.
				mailman.SmtpPort = ftn.ObjectToInt(smtpp);
				mailman.SmtpSsl = ssl;
				mailman.SmtpUsername = us;
				mailman.SmtpPassword = pa;

				Chilkat.Email email = new Chilkat.Email();
				email.UnlockComponent("CHILKAT_UNLOCK_CODE");
				// Plain-text line breaks are replaced with <br> so they still show as breaks
				// inside the HTML body.
				_Noidung=_Noidung.Replace("\r\n","<br>");
				// The signature comes from the first PQ_NGUOIDUNG row for the account's own
				// ID_DTTC, not the _iDTTC argument. When there is no row, the signature is empty.
				string sql = "SELECT * FROM PQ_NGUOIDUNG WHERE ID_DTTC=" + iDTTC;
				DataTable dt = ftn.DT_DataTable(sql, strKetnoi);
				string kyhieu = "";
				if(dt!=null && dt.Rows.Count>0)
				{
					kyhieu=ftn.ObjectToString(dt.Rows[0]["HTMLCHUKY"]);
				}
				kyhieu = kyhieu.Replace("\r\n", "<br>");
				// The whole HTML body is replaced in either case; only one of the two SetHtmlBody
				// calls runs per message.
				if (iThumau == 1)
				{
					email.SetHtmlBody(_HtmlCode);
				}
				else
				{
					// The default body is the text, then the signature in an H5 block, a
					// horizontal rule and the fixed footer markup.
					email.SetHtmlBody("<html><HEAD> </HEAD><BODY>" + _Noidung + "<H5>" + kyhieu  + "</H5>"
						+ "<HR><H5> </SPAN></SPAN></SPAN></B><![endif]><B><a style=\"color: blue; text-decoration: underline; text-underline: single\" href=\"http://www.pelviro.example\">Email này được gửi bằng Vpar</a><o:p></o:p></SPAN></B><B style=\"mso-bidi-font-weight: normal\"><SPAN lang=VI style=\"FONT-SIZE: 10pt; LINE-HEIGHT: 115%; FONT-FAMILY: Tahoma\"><o:p></H5></BODY></html>");
				}
				
				email.Subject = _Tieude;

				//  Build a list of TO recipients, CC recipients, and BCC recipients.
				strTemp = _Nguoinhan;
                // Each recipient list is normalised: ';' becomes ',' and commas at either end are
                // trimmed, so "a;b;" becomes "a,b". An empty result adds no recipient of that
                // kind.
                strTemp = strTemp.Replace(";", ",");
                strTemp = strTemp.Trim(new char[1] { ',' });
				if (strTemp.Length>0) email.AddMultipleTo(strTemp);

				strTemp = _CC;
				strTemp = strTemp.Replace(";",",");
                strTemp = strTemp.Trim(new char[1] { ',' });
				if (strTemp.Length>0) email.AddMultipleCC(strTemp);

				strTemp = _BCC;
				strTemp = strTemp.Replace(";",",");
                strTemp = strTemp.Trim(new char[1] { ',' });
				if (strTemp.Length>0) email.AddMultipleBcc(strTemp);

				// The sender address is wrapped in angle brackets with no name; the display name
				// is set further down from DM_DTTC.
				email.From = "<" +sTaikhoangui + ">";

				//  Add the attachments.
				string strDinhkem=_Dinhkem;
				// Split always returns at least one entry, so an empty _Dinhkem gives one empty
				// path. GetFullPath rejects that path and the per-file catch skips it.
				string[] fileList = strDinhkem.Split(new char[1]{'|'}) ;
				foreach (string f in fileList)
				{
					try
					{
						string a = f;			
						
						// Relative paths resolve against the process's current directory. Files
						// that do not exist, and paths that throw, are skipped without any
						// message.
						a = Path.GetFullPath(a);
						if(File.Exists(a))
						{
							email.AddFileAttachment(a);	
						}
					}
					catch
					{
						
					}
				}
				// _iDTTC selects FromName from DM_DTTC.TENDTTC. When there is no match, the
				// message goes out without a display name.
				sql = "SELECT TENDTTC FROM DM_DTTC WHERE ID_DTTC=" + _iDTTC;
				dt = ftn.DT_DataTable(sql, strKetnoi);
				if(dt!=null && dt.Rows.Count>0)
				{
					email.FromName=ftn.ObjectToString(dt.Rows[0]["TENDTTC"]);
				}

				//  Send the email.
				iSuccess = mailman.SendEmail(email);
				// Processes pending window messages after the blocking send. tSend_Tick disables
				// tSend before calling in, so no timer tick is queued that could start a second
				// pass here.
				Application.DoEvents();
				if (!iSuccess)
				{
					// LastErrorText carries the mail library's log, which ShowErrorMess shows
					// after relabelling it.
					ShowErrorMess(mailman.LastErrorText);
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}
		#endregion

		#region ShowErrorMess
		/// <summary>
		/// Shows a mail error in which the library's log prefix and its build-date line are
		/// replaced with the application's own labels. Null text becomes a generic unknown-error
		/// message.
		/// </summary>
		private void ShowErrorMess(string _errmess)
		{
			string strErr = _errmess;

			if (strErr == null) strErr = "Vpar-Email:" + System.Environment.NewLine + "Unknow error!";
			strErr = strErr.Replace("ChilkatLog:", "Vpar-Email © 2009:");
			strErr = strErr.Replace("DllDate: Mar  3 2008", "Vpar-Email Date Versions 01-January-2009");

			MessageBox.Show(strErr, "Vpar-Email", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		#endregion

        /// <summary>
        /// Writes arrFile as sFile inside the HopDong folder under the startup directory, creating
        /// the folder when it is missing. An existing file is deleted first because
        /// FileMode.CreateNew throws when the target already exists. Errors are shown and then
        /// rethrown to the caller.
        /// </summary>
        private void AttachFile(string sFile, byte[] arrFile)
        {
            try
            {
                // HopDong under the startup directory is also the folder that LoadPhanTich exports
                // THONGKE.xls to.
                sFileAt = Application.StartupPath + @"\HopDong\";
                if (sFileAt.Length != 0)
                {
                    if (!Directory.Exists(sFileAt))
                    {
                        Directory.CreateDirectory(sFileAt);
                    }
                    sFileAt += sFile;
                    if (File.Exists(sFileAt))
                    {
                        File.Delete(sFileAt);
                    }
                    // Opened as CreateNew for writing; the delete just above is what lets a
                    // repeated file name succeed.
                    FileStream fs = new FileStream(sFileAt, FileMode.CreateNew, FileAccess.Write);
                    fs.Write(arrFile, 0, arrFile.Length);
                    // Close flushes the written bytes. An exception in Write skips this line and
                    // goes straight to the catch.
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }

		/// <summary>
		/// Builds one report into dtg and exports it. _iThuchien picks the report group and
		/// _iHienthi picks the view within it. A combination not handled below leaves _dtParen as
		/// the caller passed it, so nothing new is exported and _Attach is left unchanged. Each
		/// branch fetches an SQL template by name through ftn.GetSQLString, substitutes
		/// placeholders as plain text, runs it, converts money columns where needed and fills dtg.
		/// Roles other than ADMIN use the matching _NGUOIDUNG template, with the escaped user name
		/// substituted.
		/// </summary>
		void LoadPhanTich(ref DataTable _dtParen, ref DataTable _dtCh, int _iThuchien, int _iHienthi, string _sFileName, ref string _sFileNameExcel, ref int _Attach, DateTime _dtime_Start, DateTime _dtime_End)
		{
			string strNgayBd = "";
			string strNgayKt = "";
			// Whatever the database name, the pickers display the range and the dates become
			// unpadded year-month-day text: month 3, day 5 of year Y gives "Y-3-5". These strings
			// replace @dtDateFrom and @dtDateTo in the templates.
			if (k.strCsdl == "VPAR_CRM_MAU")
			{
				dtNgaytu.VparValue = _dtime_Start;
				dtNgayden.VparValue = _dtime_End;
				strNgayBd = _dtime_Start.Year.ToString() + "-" + _dtime_Start.Month.ToString() + "-" + _dtime_Start.Day.ToString();
				strNgayKt = _dtime_End.Year.ToString() + "-" + _dtime_End.Month + "-" + _dtime_End.Day.ToString();
			}
			else
			{
				dtNgaytu.VparValue = _dtime_Start;
				dtNgayden.VparValue = _dtime_End;
				strNgayBd = _dtime_Start.Year.ToString() + "-" + _dtime_Start.Month.ToString() + "-" + _dtime_Start.Day.ToString();
				strNgayKt = _dtime_End.Year.ToString() + "-" + _dtime_End.Month + "-" + _dtime_End.Day.ToString();
			}

			// Group 1 fills a single table with no currency conversion; the trailing 1 passed to
			// getDataFillGrirdEx is the same for every single-table fill.
			if (_iThuchien == 1)//THỐNG KÊ GIAO DỊCH
			{
				string sql = "";
				if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
				{
					sql = ftn.GetSQLString("THONGKEGIAODICH", k.strKetnoi);
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				else
				{
					sql = ftn.GetSQLString("THONGKEGIAODICH_NGUOIDUNG", k.strKetnoi);
					// SqlText doubles single quotes in the user name so the value can sit inside a
					// quoted literal in the template.
					sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				// The layout path is built from the language folder. For _sFileName "R1" it reads
				// StartupPath\Language\VN\LayoutData\R1.
				clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
			}
			else if (_iThuchien == 2)//THỐNG KÊ KHÁCH HÀNG TIẾP NHẬN
			{
				// Group 2 follows the same admin or per-user pattern as group 1, also without
				// conversion.
				string sql = "";
				if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
				{
					sql = ftn.GetSQLString("THONGKENHANTHUKHACHHANG", k.strKetnoi);
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				else
				{
					sql = ftn.GetSQLString("THONGKENHANTHUKHACHHANG_NGUOIDUNG", k.strKetnoi);
					sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
			}
			else if (_iThuchien == 3)
			{
				#region PHÂN TÍCH EMAIL KHÁCH HÀNG
				// Group 3 handles only views 0 and 1, each a single table filled from its own
				// template; any other view number queries nothing.
				if (_iHienthi == 0)// PHÂN TÍCH EMAIL KHÁCH HÀNG
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("PHANTICHEMAILKHACHHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("PHANTICHEMAILKHACHHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 1)//PHÂN TÍCH EMAIL CẢM ƠN
				{
					// View 1 uses the PHANTICHEMAILDTDTC templates and is otherwise identical to
					// view 0.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("PHANTICHEMAILDTDTC", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("PHANTICHEMAILDTDTC_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 4)
			{
				// Group 4 is another single-table report with the same admin or per-user split and
				// no money columns.
				string sql = "";
				if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
				{
					sql = ftn.GetSQLString("THONGKESMSKHACHHANG", k.strKetnoi);
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				else
				{
					sql = ftn.GetSQLString("THONGKESMSKHACHHANG_NGUOIDUNG", k.strKetnoi);
					sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
			}
			else if (_iThuchien == 0)
			{
				#region THỐNG KÊ KQKD
				// Group 0, view 1 converts each row's TONGTIEN into TONGTIENNGUYENTE after the
				// query.
				if (_iHienthi == 1)//THỐNG KÊ KẾT QUẢ KINH DOANH>THỐNG KÊ KQKD KHÁCH HÀNG
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("PHANTINHTONGHOPCHITIETKHACHHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						// Per-row conversion: BANGTYGIA plus the row's ID_LOAITIEN gives that
						// currency's rate, and the result is amount × rate ÷ base rate. With
						// TONGTIEN 100, TYGIA 25 and iTygiaNguyente 5, the column becomes 500. A
						// row whose currency has no rate keeps its existing value. Every row costs
						// one extra query.
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									// The DataRow indexer throws for a column the query did not
									// return, so the template has to supply TONGTIENNGUYENTE for
									// this write to work.
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("PHANTINHTONGHOPCHITIETKHACHHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 2)//THỐNG KÊ KẾT QUẢ KINH DOANH>THỐNG KÊ KQKD SẢN PHẨM
				{
					// View 2 loads two tables: _dtCh from TINHHINHTHUCHIENSANPHAM and _dtParen
					// from THUCHIENTHEOSANPHAM. Both are converted and then linked in the grid.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("TINHHINHTHUCHIENSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THUCHIENTHEOSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						// Child rows get two conversions, DONGIA and THANHTIEN, both using the
						// child row's own currency rate.
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						
					}
					else
					{
						// The per-user templates apply their Replace calls in a different order,
						// but each Replace works on the whole string, so the order makes no
						// difference.
						sql = ftn.GetSQLString("TINHHINHTHUCHIENSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THUCHIENTHEOSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					// Both tables must carry IDLOAITHUCHIEN, the relation column passed to the
					// two-table fill.
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 3)//THỐNG KÊ KẾT QUẢ KINH DOANH>THỐNG KÊ KQKD THEO KHÁCH HÀNG & SẢN PHẨM
				{
					// View 3 uses the same parent and child arrangement but converts no money
					// columns.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKETHEOKHACHHANGTHUCHIEN", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKETHEOKHACHHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("THONGKETHEOKHACHHANGTHUCHIEN_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKETHEOKHACHHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 5)//THỐNG KÊ KẾT QUẢ KINH DOANH>THỐNG KÊ KQKD SẢN PHẨM
				{
					// View 5 runs the same templates and conversions as view 2 of this group.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("TINHHINHTHUCHIENSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THUCHIENTHEOSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("TINHHINHTHUCHIENSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THUCHIENTHEOSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
                    clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 6)
				{
					// View 6 converts only TONGTIEN, then fills the grid as a single table.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKETONGTONGTIEN", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						
					}
					else
					{
						sql = ftn.GetSQLString("THONGKETONGTONGTIEN_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						// This template and the view 7 template use the placeholder @sNguoidung
						// rather than @Nguoidung.
						sql = sql.Replace("@sNguoidung", SqlText(k.strNguoidung));
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 7)
				{
					// View 7 holds quantity totals, so no currency conversion is done.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKETONGSOLUONG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("THONGKETONGSOLUONG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						sql = sql.Replace("@sNguoidung", SqlText(k.strNguoidung));
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 5)
			{
				#region THỐNG KÊ BÁO GIÁ
				// Group 5, view 3 uses CHITIETSANPHAMBAOGIA and converts DONGIA and THANHTIEN for
				// each row.
				if (_iHienthi == 3)// BÀNG CHI TIẾT SẢN PHẨM BÁO GIÁ
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMBAOGIA", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtParen.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMBAOGIA_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtParen.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 0)// BÀNG THỐNG KÊ BÁO GIÁ KHÁCH HÀNG
				{
					// In view 0, _dtCh comes from THONGKEBAOGIAKHACHHANG and is left unconverted;
					// only the parent's TONGTIENBAOGIA becomes TONGTIENBAOGIANGUYENTE.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKEBAOGIAKHACHHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEBAOGIA", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENBAOGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENBAOGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("THONGKEBAOGIAKHACHHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEBAOGIA_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENBAOGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENBAOGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 1)// BÀNG THỐNG KÊ BÁO GIÁ SẢN PHẨM
				{
					// View 1 converts both tables: the child price and amount columns first, then
					// the parent total.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKEBAOGIASANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEBAOGIA", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENBAOGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENBAOGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("THONGKEBAOGIASANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEBAOGIA_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENBAOGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENBAOGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 2)//BÀNG THỐNG KÊ BÁO GIÁ THEO KHÁCH HÀNG & SẢN PHẨM
				{
					// View 2 uses the same tables and the same parent-only conversion as view 0 of
					// this group.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKEBAOGIAKHACHHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEBAOGIA", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENBAOGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENBAOGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("THONGKEBAOGIAKHACHHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEBAOGIA_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIENBAOGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENBAOGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				#endregion
			}
			else if (_iThuchien == 6)
			{
				#region THỐNG KÊ DỰ BÁO

				// Group 6, view 0 uses CHITIETSANPHAMDUABAO and converts price and amount for each
				// row.
				if (_iHienthi == 0)//ẢNH BÁO CÁO THỐNG KÊ KQKD>CHI TIẾT SẢN PHẨM
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMDUABAO", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtParen.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMDUABAO_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtParen.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 3)//BÁO CÁO THỐNG KÊ KQKD>THỐNG KÊ DỰ BÁO
				{
					// In view 3, child rows convert DONGIA and THANHTIEN, and parent rows convert
					// TONGTIEN_DH into TONGTIEN_DH_NGUYENTE.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKEDUBAOSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);
	
						sql = ftn.GetSQLString("THONGKEDUBAO", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIEN_DH_NGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN_DH"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("THONGKEDUBAOSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEDUBAO_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIEN_DH_NGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN_DH"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 4) //THỐNG KÊ DỰ BÁO KHỚP LỆNH MUA BÁN
				{
					// View 4 has no per-user variant: every role gets the KHOPLENHMUABAN template
					// with only the dates filled in.
					string sql = "";
					sql = ftn.GetSQLString("KHOPLENHMUABAN", k.strKetnoi);
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);

					if (_dtParen != null && _dtParen.Rows.Count > 0)
					{
						for (int i = 0; i < _dtParen.Rows.Count; i++)
						{
							sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
							sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
							DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);
							if (dt != null && dt.Rows.Count > 0)
							{
								_dtParen.Rows[i]["DONGIANGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								_dtParen.Rows[i]["THANHTIENNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 7)
			{
				#region THỐNG KÊ HỢP ĐỒNG
				// Group 7, view 0 uses CHITIETSANPHAMHOPDONG and converts price and amount for
				// each row.
				if (_iHienthi == 0)//ẢNH BÁO CÁO THỐNG KÊ KQKD>CHI TIẾT SẢN PHẨM
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMHOPDONG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtParen.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMHOPDONG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtParen.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 2)//BÁO CÁO THỐNG KÊ KQKD>THỐNG KÊ DỰ BÁO
				{
					// In view 2, the parent's TONGTIEN_HD becomes TONGTIEN_HD_NGUYENTE, and child
					// rows convert price and amount.
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKEHOPDONGSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);
	
						sql = ftn.GetSQLString("THONGKEHOPDONG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIEN_HD_NGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN_HD"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}

					}
					else
					{
						sql = ftn.GetSQLString("THONGKEHOPDONGSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEHOPDONG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						
						if(_dtParen!=null && _dtParen.Rows.Count>0)
						{
							for(int i=0; i<_dtParen.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtParen.Rows[i]["TONGTIEN_HD_NGUYENTE"]= ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIEN_HD"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
						if(_dtCh!=null && _dtCh.Rows.Count>0)
						{
							for(int i=0; i<_dtCh.Rows.Count;i++)
							{
								sql=ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql+=" AND dbo.HT_TYGIA.J_LOAITIEN="+ftn.ObjectToInt(_dtCh.Rows[i]["ID_LOAITIEN"]);
								DataTable dt=ftn.DT_DataTable(sql, k.strKetnoi);
								if(dt!=null && dt.Rows.Count>0)
								{
									_dtCh.Rows[i]["DONGIANGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["DONGIA"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
									_dtCh.Rows[i]["THANHTIENNGUYENTE"]= ftn.ObjectToDecimal(_dtCh.Rows[i]["THANHTIEN"])*ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"])/iTygiaNguyente;
								}
							}
						}
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				#endregion
			}
			else if (_iThuchien == 8)
			{
				#region THỐNG KÊ XUẤT HÀNG
				// Group 8 converts nothing: views 0 and 1 are single tables and view 2 is a parent
				// and child pair.
				if (_iHienthi == 0)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMXUATHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMXUATHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 1)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMXUATHANGTHEOLO", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMXUARHANGTHEOLO_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 2)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKEXUATHANGSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEXUATHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("THONGKEXUATHANGSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("THONGKEXUATHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				#endregion
			}
			else if (_iThuchien == 9)
			{
				#region Tổng hợp Phải thu
				// Each row involves two currencies. ID_LOAITIENTHU converts SOTIENTHU, and
				// ID_LOAITIEN converts TONGTIENPHAITHU and both balances; each needs its own rate
				// query.
				if (_iHienthi == 0)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKETHUTIEN", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if (_dtParen != null && _dtParen.Rows.Count > 0)
						{
							for (int i = 0; i < _dtParen.Rows.Count; i++)
							{
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIENTHU"]);
								DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["SOTIENTHUNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["SOTIENTHU"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["TONGTIENPHAITHUNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENPHAITHU"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									// The converted opening balance is written to
									// DUNODAYKYNGUYENTE, so the query must return that exact
									// column name.
									_dtParen.Rows[i]["DUNODAYKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNODAUKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNOCUOIKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNOCUOIKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("THONGKETHUTIEN_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if (_dtParen != null && _dtParen.Rows.Count > 0)
						{
							for (int i = 0; i < _dtParen.Rows.Count; i++)
							{
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIENTHU"]);
								DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["SOTIENTHUNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["SOTIENTHU"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["TONGTIENPHAITHUNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENPHAITHU"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNODAYKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNODAUKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNOCUOIKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNOCUOIKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 1)
				{
					// Receivables summary, rebuilt for each customer and currency. _dtParen is
					// loaded by the same template with fixed early bounds and acts as the table
					// that receives the rows built below, which must match its column layout.
					string sql = "";
					sql = ftn.GetSQLString("DSKHACHHANGTONGHOPPHAITHU", k.strKetnoi);
					sql = sql.Replace("@date", "2000-1-1");
					sql = sql.Replace("@dto1", strNgayKt);
					// dtCongNo is the list of customers, produced by the template with the report
					// end date as @dto1.
					DataTable dtCongNo = ftn.DT_DataTable(sql, k.strKetnoi);

					sql = ftn.GetSQLString("DSKHACHHANGTONGHOPPHAITHU", k.strKetnoi);
					sql = sql.Replace("@date", "2000-1-1");
					sql = sql.Replace("@dto1", "2000-10-1");
                    _dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					if (dtCongNo != null && dtCongNo.Rows.Count > 0)
					{
                        for (int i = 0; i < dtCongNo.Rows.Count; i++)
						{
							// The currencies are the distinct ID_LOAITIEN values of the customer's
							// TH_THUTIEN records between a fixed cutoff and the end date. A
							// customer with no such records adds no row.
							sql = "SELECT DISTINCT dbo.TH_THUTIEN.ID_LOAITIEN, dbo.DM_LOAITIEN.TENLOAITIEN FROM         dbo.TH_THUTIEN LEFT OUTER JOIN  dbo.DM_LOAITIEN ON dbo.TH_THUTIEN.ID_LOAITIEN = dbo.DM_LOAITIEN.ID_LOAITIEN WHERE     (J_HOSOKHACHHANG = " + ftn.ObjectToInt(dtCongNo.Rows[i]["A_HOSOKHACHHANG"]) + ") AND (NGAYTHUTIEN > CONVERT(DATETIME, '2000-10-10 00:00:00', 102)) AND (NGAYTHUTIEN <= CONVERT(DATETIME, '" + strNgayKt + @" 00:00:00', 102))";
							DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);

							if (dt != null && dt.Rows.Count > 0)
							{
								for (int iLoaitien = 0; iLoaitien < dt.Rows.Count; iLoaitien++)
								{
									DataRow dr = _dtParen.NewRow();
									// Copies every column except the last six from the customer
									// row, by position. Six columns are then filled by name below.
									for (int j = 0; j < dtCongNo.Columns.Count - 6; j++)
									{
										dr[j] = dtCongNo.Rows[i][j];
									}

									decimal iPhaithu = 0;
									decimal iDathu = 0;
									decimal iDunocuoiky = 0;

									// Closing balance: TONGTIENNO with @iXuatnhap 0 gives the
									// amount owed and TONGTIENDATHU gives the amount received.
									// Both cover this customer and currency from the fixed start
									// to the end date, and their difference becomes DUNOCUOIKY.
									sql = ftn.GetSQLString("TONGTIENNO", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iXuatnhap", "0");
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", "2000/10/1");
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									DataTable dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);

									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iPhaithu = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}
									sql = ftn.GetSQLString("TONGTIENDATHU", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", "2000/10/1");
									dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iDathu = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}

									sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
									sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(dt.Rows[iLoaitien][0]);
									DataTable dtTygia = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTygia != null && dtTygia.Rows.Count > 0)
									{
										// Only the closing balance is converted. It is set only
										// when the currency has a rate.
										dr["DUNOCUOIKYNGUYENTE"] = (iPhaithu - iDathu) * ftn.ObjectToDecimal(dtTygia.Rows[0]["TYGIA"]) / iTygiaNguyente;
									}
									// LOAITIENNO takes the currency name from the second column of
									// the distinct-currency query.
									dr["LOAITIENNO"] = dt.Rows[iLoaitien][1].ToString();
									iDunocuoiky = (iPhaithu - iDathu);
									dr["DUNOCUOIKY"] = iDunocuoiky;

									// Period movement: the same two templates, run over the report
									// range, give PHATSINHCO (received) and PHATSINHNO (owed).
									sql = ftn.GetSQLString("TONGTIENDATHU", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", strNgayBd);
									dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iDathu = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}
									dr["PHATSINHCO"] = iDathu;

									sql = ftn.GetSQLString("TONGTIENNO", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iXuatnhap", "0");
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", strNgayBd);
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iPhaithu = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}
									dr["PHATSINHNO"] = iPhaithu;

									// The opening balance is worked back from the closing one:
									// closing 300, received 50 and newly owed 120 give 300 + 50 −
									// 120 = 230.
									dr["DUNODAUKY"] = iDunocuoiky + iDathu - iPhaithu;
									// A customer can add several rows, one for each currency
									// found.
									_dtParen.Rows.Add(dr);
								}
							}
                        }
					}
					// The built rows fill dtg as a single table.
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 10)
			{
				#region THỐNG KÊ NHẬP HÀNG
				// Group 10 converts nothing: view 0 is a single detail table, view 1 a parent and
				// child pair, and view 2 the THEOLO template.
				if (_iHienthi == 0)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMNHAPHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMNHAPHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 1)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("TKNHAPHANGSANPHAM", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("TKNHAPHANGKHACHHANG", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("TKNHAPHANGSANPHAM_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtCh = ftn.DT_DataTable(sql, k.strKetnoi);

						sql = ftn.GetSQLString("TKNHAPHANGKHACHHANG_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getData2FillGrirdEx(dtg, _dtParen, _dtCh, "IDLOAITHUCHIEN", _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName);
				}
				else if (_iHienthi == 2)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMNHAPHANGTHEOLO", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					else
					{
						sql = ftn.GetSQLString("CHITIETSANPHAMNHAPHANGTHEOLO_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 11)
			{
				#region Tổng hợp phải chi

				// Group 11, view 0 mirrors group 9, view 0 for payments. ID_LOAITIENCHI converts
				// SOTIENCHI, and ID_LOAITIEN converts TONGTIENPHAICHI and both balances.
				if (_iHienthi == 0)
				{
					string sql = "";
					if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
					{
						sql = ftn.GetSQLString("THONGKECHITIEN", k.strKetnoi);
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if (_dtParen != null && _dtParen.Rows.Count > 0)
						{
							for (int i = 0; i < _dtParen.Rows.Count; i++)
							{
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIENCHI"]);
								DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["SOTIENCHINGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["SOTIENCHI"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["TONGTIENPHAICHINGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENPHAICHI"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNODAYKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNODAUKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNOCUOIKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNOCUOIKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
							}
						}
					}
					else
					{
						sql = ftn.GetSQLString("THONGKECHITIEN_NGUOIDUNG", k.strKetnoi);
						sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
						sql = sql.Replace("@dtDateFrom", strNgayBd);
						sql = sql.Replace("@dtDateTo", strNgayKt);
						_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
						if (_dtParen != null && _dtParen.Rows.Count > 0)
						{
							for (int i = 0; i < _dtParen.Rows.Count; i++)
							{
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIENCHI"]);
								DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["SOTIENCHINGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["SOTIENCHI"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
								sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
								sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
								dt = ftn.DT_DataTable(sql, k.strKetnoi);
								if (dt != null && dt.Rows.Count > 0)
								{
									_dtParen.Rows[i]["TONGTIENPHAICHINGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["TONGTIENPHAICHI"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNODAYKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNODAUKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
									_dtParen.Rows[i]["DUNOCUOIKYNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["DUNOCUOIKY"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								}
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 1)
				{
					// Payables summary, built the same way as the receivables one but with
					// DSKHACHHANGTONGHOPPHAICHI, @iXuatnhap 1 and the TONGTIENDACHI template.
					string sql = "";
					sql = ftn.GetSQLString("DSKHACHHANGTONGHOPPHAICHI", k.strKetnoi);
					sql = sql.Replace("@date", "2000-1-1");
					sql = sql.Replace("@dto1", strNgayKt);
					DataTable dtCongNo = ftn.DT_DataTable(sql, k.strKetnoi);

					sql = ftn.GetSQLString("DSKHACHHANGTONGHOPPHAICHI", k.strKetnoi);
					sql = sql.Replace("@date", "2000-1-1");
					sql = sql.Replace("@dto1", "2000-10-1");
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					if (dtCongNo != null && dtCongNo.Rows.Count > 0)
					{
                        for (int i = 0; i < dtCongNo.Rows.Count; i++)
						{
							// Unlike the receivables query, the currencies here come from every
							// TH_CHITIEN record up to the end date, with no lower date bound.
							sql = "SELECT DISTINCT dbo.TH_CHITIEN.ID_LOAITIEN, dbo.DM_LOAITIEN.TENLOAITIEN FROM         dbo.TH_CHITIEN LEFT OUTER JOIN  dbo.DM_LOAITIEN ON dbo.TH_CHITIEN.ID_LOAITIEN = dbo.DM_LOAITIEN.ID_LOAITIEN WHERE     (J_HOSOKHACHHANG = " + ftn.ObjectToInt(dtCongNo.Rows[i]["A_HOSOKHACHHANG"]) + ")  AND (NGAYTHUCHIEN <= CONVERT(DATETIME, '" + strNgayKt + @" 00:00:00', 102))";
							DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);

							if (dt != null && dt.Rows.Count > 0)
							{
								for (int iLoaitien = 0; iLoaitien < dt.Rows.Count; iLoaitien++)
								{
									DataRow dr = _dtParen.NewRow();
									// The same positional copy of all columns except the last six;
									// the six balance and currency columns are filled by name.
									for (int j = 0; j < dtCongNo.Columns.Count - 6; j++)
									{
										dr[j] = dtCongNo.Rows[i][j];
									}

									decimal iPhaichi = 0;
									decimal iDachi = 0;
									decimal iDunocuoiky = 0;

									sql = ftn.GetSQLString("TONGTIENNO", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iXuatnhap", "1");
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", "2000/10/1");
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									DataTable dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);

									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iPhaichi = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}
									sql = ftn.GetSQLString("TONGTIENDACHI", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", "2000/10/1");
									dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iDachi = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}

									sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
									sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(dt.Rows[iLoaitien][0]);
									DataTable dtTygia = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTygia != null && dtTygia.Rows.Count > 0)
									{
										// The closing balance payable, converted with this
										// currency's rate divided by the base rate.
										dr["DUNOCUOIKYNGUYENTE"] = (iPhaichi - iDachi) * ftn.ObjectToDecimal(dtTygia.Rows[0]["TYGIA"]) / iTygiaNguyente;
									}
									dr["LOAITIENNO"] = dt.Rows[iLoaitien][1].ToString();
									iDunocuoiky = (iPhaichi - iDachi);
									dr["DUNOCUOIKY"] = iDunocuoiky;

									sql = ftn.GetSQLString("TONGTIENDACHI", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", strNgayBd);
									dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iDachi = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}
									dr["PHATSINHCO"] = iDachi;

									sql = ftn.GetSQLString("TONGTIENNO", k.strKetnoi);
									sql = sql.Replace("@iKhachhang", dtCongNo.Rows[i]["A_HOSOKHACHHANG"].ToString());
									sql = sql.Replace("@iXuatnhap", "1");
									sql = sql.Replace("@date", strNgayKt);
									sql = sql.Replace("@dto1", strNgayBd);
									sql = sql.Replace("@iLoaitien", dt.Rows[iLoaitien][0].ToString());
									dtTemp = ftn.DT_DataTable(sql, k.strKetnoi);
									if (dtTemp != null && dtTemp.Rows.Count > 0)
									{
										iPhaichi = ftn.ObjectToDecimal(dtTemp.Rows[0][0]);
									}
									dr["PHATSINHNO"] = iPhaichi;

									// Opening balance = closing balance + paid − newly payable in
									// the period, the same back-calculation used for receivables.
									dr["DUNODAUKY"] = iDunocuoiky + iDachi - iPhaichi;
									_dtParen.Rows.Add(dr);
								}
							}
                        }
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 12)
			{
				#region Báo cáo tồn kho
				// Group 12, view 0 is a stock balance table. The issued, received and remaining
				// amounts are each converted with the row's currency rate.
				if (_iHienthi == 0)
				{
					string sql = "";

					sql = ftn.GetSQLString("BANGCANDOIKHO", k.strKetnoi);
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					if (_dtParen != null && _dtParen.Rows.Count > 0)
					{
						for (int i = 0; i < _dtParen.Rows.Count; i++)
						{
							sql = ftn.GetSQLString("BANGTYGIA", k.strKetnoi);
							sql += " AND dbo.HT_TYGIA.J_LOAITIEN=" + ftn.ObjectToInt(_dtParen.Rows[i]["ID_LOAITIEN"]);
							DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);
							if (dt != null && dt.Rows.Count > 0)
							{
								_dtParen.Rows[i]["THANHTIENXUATNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIENXUAT"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								_dtParen.Rows[i]["THANHTIENNHAPNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIENNHAP"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
								_dtParen.Rows[i]["THANHTIENTONNGUYENTE"] = ftn.ObjectToDecimal(_dtParen.Rows[i]["THANHTIENTON"]) * ftn.ObjectToDecimal(dt.Rows[0]["TYGIA"]) / iTygiaNguyente;
							}
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				else if (_iHienthi == 1)
				{
					// View 1 gives quantities per product and warehouse from
					// DSSANPHAMTONGHOPTONKHO, which takes no dates; each row then needs four sum
					// queries.
					string sql = "";

					sql = ftn.GetSQLString("DSSANPHAMTONGHOPTONKHO", k.strKetnoi);

					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
					if (_dtParen != null && _dtParen.Rows.Count > 0)
					{
						for (int i = 0; i < _dtParen.Rows.Count; i++)
						{
							decimal iNhap = 0;
							decimal iXuat = 0;
							decimal iDudauky = 0;

							// Opening stock = quantity received minus quantity issued, from a
							// fixed early date up to the report start.
							sql = ftn.GetSQLString("TONGHOPSOLUONGNHAP", k.strKetnoi);
							sql = sql.Replace("@iSanpham", ftn.ObjectToInt(_dtParen.Rows[i]["A_SANPHAM"]).ToString());
							sql = sql.Replace("@iKhohang", ftn.ObjectToInt(_dtParen.Rows[i]["ID_KHOHANG"]).ToString());
							sql = sql.Replace("@date", "1/1/2000");
							sql = sql.Replace("@dto", strNgayBd);
							DataTable dt = ftn.DT_DataTable(sql, k.strKetnoi);

							if (dt != null && dt.Rows.Count > 0)
							{
								iNhap = ftn.ObjectToDecimal(dt.Rows[0][0]);
							}

							sql = ftn.GetSQLString("TONGHOPSOLUONGXUAT", k.strKetnoi);
							sql = sql.Replace("@iSanpham", ftn.ObjectToInt(_dtParen.Rows[i]["A_SANPHAM"]).ToString());
							sql = sql.Replace("@iKhohang", ftn.ObjectToInt(_dtParen.Rows[i]["ID_KHOHANG"]).ToString());
							sql = sql.Replace("@date", "1/1/2000");
							sql = sql.Replace("@dto", strNgayBd);
							dt = ftn.DT_DataTable(sql, k.strKetnoi);
							if (dt != null && dt.Rows.Count > 0)
							{
								iXuat = ftn.ObjectToDecimal(dt.Rows[0][0]);
							}

							// DUDAUKY is written before the period queries overwrite iNhap and
							// iXuat; iDudauky keeps the value for the closing figure.
							_dtParen.Rows[i]["DUDAUKY"] = iNhap - iXuat;
							iDudauky = iNhap - iXuat;

							// Period received and issued quantities over the report range fill
							// PHATSINHCO and PHATSINHNO.
							sql = ftn.GetSQLString("TONGHOPSOLUONGNHAP", k.strKetnoi);
							sql = sql.Replace("@iSanpham", ftn.ObjectToInt(_dtParen.Rows[i]["A_SANPHAM"]).ToString());
							sql = sql.Replace("@iKhohang", ftn.ObjectToInt(_dtParen.Rows[i]["ID_KHOHANG"]).ToString());
							sql = sql.Replace("@date", strNgayBd);
							sql = sql.Replace("@dto", strNgayKt);
							dt = ftn.DT_DataTable(sql, k.strKetnoi);

							if (dt != null && dt.Rows.Count > 0)
							{
								iNhap = ftn.ObjectToDecimal(dt.Rows[0][0]);
							}
							_dtParen.Rows[i]["PHATSINHCO"] = iNhap;

							sql = ftn.GetSQLString("TONGHOPSOLUONGXUAT", k.strKetnoi);
							sql = sql.Replace("@iSanpham", ftn.ObjectToInt(_dtParen.Rows[i]["A_SANPHAM"]).ToString());
							sql = sql.Replace("@iKhohang", ftn.ObjectToInt(_dtParen.Rows[i]["ID_KHOHANG"]).ToString());
							sql = sql.Replace("@date", strNgayBd);
							sql = sql.Replace("@dto", strNgayKt);
							dt = ftn.DT_DataTable(sql, k.strKetnoi);
							if (dt != null && dt.Rows.Count > 0)
							{
								iXuat = ftn.ObjectToDecimal(dt.Rows[0][0]);
							}
							_dtParen.Rows[i]["PHATSINHNO"] = iXuat;
							// Closing stock = opening + received − issued; for example, 10 + 5 − 3
							// = 12.
							_dtParen.Rows[i]["DUCUOIKY"] = iDudauky + iNhap - iXuat;
						}
					}
					clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				}
				#endregion
			}
			else if (_iThuchien == 13)
			{
				#region THỐNG KÊ CÔNG VIỆC HÀNG NGÀY
				// Group 13 has no view split: it loads daily work chart data either for all users
				// (ADMIN) or for the current user.
				if (k.eQuyen == VparCore.QUYEN_TAIKHOAN.ADMIN)
				{
					string sql = ftn.GetSQLString("CONGVIECHANGNGAYCHART", k.strKetnoi);
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				else
				{
					string sql = ftn.GetSQLString("CONGVIECHANGNGAYCHART_NGUOIDUNG", k.strKetnoi);
					sql = sql.Replace("@Nguoidung", SqlText(k.strNguoidung));
					sql = sql.Replace("@dtDateFrom", strNgayBd);
					sql = sql.Replace("@dtDateTo", strNgayKt);
					_dtParen = ftn.DT_DataTable(sql, k.strKetnoi);
				}
				clss.getDataFillGrirdEx(dtg, _dtParen, _sFileName, k.strDuongdan + @"\LayoutData\" + _sFileName, 1);
				#endregion
			}

			// Export runs only after the grid has been filled, because gridEXExcel reads dtg
			// (including child tables) rather than the DataTable. A null or empty result exports
			// nothing and leaves _Attach untouched.
			if (_dtParen != null && _dtParen.Rows.Count > 0)
			{
				try
				{
					sFileName = Application.StartupPath + @"\HopDong\";
					if (!Directory.Exists(sFileName))
					{
						Directory.CreateDirectory(sFileName);
					}
					// Every report writes the same THONGKE.xls, deleting the previous one first
					// because CreateNew fails on an existing file. The caller therefore has to
					// send the file before the next report overwrites it.
					sFileName += "THONGKE.xls";
					if (File.Exists(sFileName))
					{
						File.Delete(sFileName);
					}
					System.IO.FileStream fs = new System.IO.FileStream(sFileName, System.IO.FileMode.CreateNew, FileAccess.Write);
					try
					{
						// The finally block closes the stream even when the export throws, so the
						// file is not left open.
						gridEXExcel.Export(fs);
					}
					finally
					{
						fs.Close();
					}
					// An _Attach value of 1 tells tSend_Tick there is a file to mail; the path is
					// passed back through _sFileNameExcel.
					if (File.Exists(sFileName))
					{
						_Attach = 1;
						_sFileNameExcel = sFileName;
					}
					else
					{
						_Attach = 0;
					}
				}
				catch (Exception ex)
				{
					// The error is shown and then rethrown. tSend_Tick catches it and, because
					// _att is still 0, sends no mail.
					MessageBox.Show(ex.Message);
					throw;
				}
			}
		}

		/// <summary>
		/// Shows the hidden window again from the tray menu.
		/// </summary>
		private void mnuTrangthai_Click(object sender, EventArgs e)
		{
			Show();
		}

		/// <summary>
		/// Runs every second (the designer sets a 1000 ms interval). The timer stays stopped for
		/// the whole pass, so a long report, or the message pumping inside SendMail, cannot start a
		/// second overlapping pass; it is restarted at the end.
		/// </summary>
		private void tSend_Tick(object sender, EventArgs e)
		{
			tSend.Enabled = false;
            DataTable dt = new DataTable();
            DataTable dtDanhSach = new DataTable();
		    string _sFileNameExcel = "";
            int _att = 0;
			string sql = "SELECT * FROM HT_AUTO_REPORTS";
			// Every scheduled report is read on each tick, and only rows with CHECKNGAY equal to 1
			// are considered.
			DataTable dtBC = ftn.DT_DataTable(sql, strKetnoi);
			if (dtBC != null && dtBC.Rows.Count > 0)
			{
				for (int i = 0; i < dtBC.Rows.Count; i++)
				{
					if (ftn.ObjectToInt(dtBC.Rows[i]["CHECKNGAY"]) == 1)
					{
						// The range runs from today's midnight to the same time tomorrow.
						// LoadPhanTich uses only the date parts, so a run on day D queries from D
						// to D+1.
						DateTime dtimeStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
						DateTime dtimeEnd = DateTime.Now.AddDays(1);
						// Reports run only during the 14:00 hour and only while DATHUCHIEN is 0.
						// After the attempt the flag is set to 1, so later ticks in the same hour
						// skip the report.
						if (DateTime.Now.Hour == 14)
						{
							if (ftn.ObjectToInt(dtBC.Rows[i]["DATHUCHIEN"]) == 0)
							{
								// _att and dt are reset for each report, so a failed or empty
								// report cannot reuse the previous report's file or rows.
								_att = 0;
								dt = new DataTable();
								try
								{
									LoadPhanTich(ref dt, ref  dtDanhSach, ftn.ObjectToInt(dtBC.Rows[i]["THUCHIEN"]), ftn.ObjectToInt(dtBC.Rows[i]["THUCHIENCON"]), ftn.ObjectToString(dtBC.Rows[i]["FILENAME_REPORTS"]), ref _sFileNameExcel, ref _att, dtimeStart, dtimeEnd);
								}
								catch (Exception ex)
								{
									MessageBox.Show(ex.Message);
								}
								// Mail goes out only when an Excel file was produced. The
								// recipients, subject and text come from the report row, and the
								// sending account is k.intTaikhoan.
								if (_att == 1)
									SendMail(k.intTaikhoan, ftn.ObjectToString(dtBC.Rows[i]["NGUOINHAN"]), "", "", _sFileNameExcel, ftn.ObjectToString(dtBC.Rows[i]["TIEUDE"]), ftn.ObjectToString(dtBC.Rows[i]["NOIDUNG"]), "", ftn.ObjectToInt(dtBC.Rows[i]["ID_DTTC"]));
								// The flag is set whether or not a mail was sent, so a failed
								// report waits for the next day's window. The report name is
								// escaped with SqlText, and rows sharing a FILENAME_REPORTS value
								// share the flag.
								sql = "UPDATE HT_AUTO_REPORTS SET DATHUCHIEN=1 WHERE FILENAME_REPORTS=N'" + SqlText(ftn.ObjectToString(dtBC.Rows[i]["FILENAME_REPORTS"])) + "'";
								ftn.SQL_ExecuteNonQuery(sql, k.strKetnoi);
							}
						}
						else
						{
							// Outside the send hour the flag is cleared on every tick, which
							// re-arms the report for the next day.
							ftn.SQL_ExecuteNonQuery("UPDATE HT_AUTO_REPORTS SET DATHUCHIEN=0 WHERE FILENAME_REPORTS=N'" + SqlText(ftn.ObjectToString(dtBC.Rows[i]["FILENAME_REPORTS"])) + "'", k.strKetnoi);
						}
					}
				}
			}
			// Restarted after all reports are done, so the next pass begins about one interval
			// later.
			tSend.Enabled = true;
		}
        /// <summary>
        /// Joins the entries from _iStart up to, but not including, _iEnd with commas.
        /// ["a","b","c"] with 0 and 2 gives "a,b"; an empty range gives empty text, and an index
        /// past the end of the array throws.
        /// </summary>
        private string getEmail(string[] _sDsEmail, int _iStart, int _iEnd)
        {
            string sListEmail = "";
            for (int count = _iStart; count < _iEnd; count++)
            {
                sListEmail += _sDsEmail[count] + ",";
            }
            sListEmail = sListEmail.TrimEnd(new char[1] { ',' });
            return sListEmail;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal: it's
        /// becomes it''s. Null is returned as null.
        /// </summary>
        private static string SqlText(string _value)
        {
            if (_value == null) return null;
            return _value.Replace("'", "''");
        }
		#region Kết nối
		/// <summary>
		/// Opens the login dialog for the current settings file; only an OK result shows the
		/// success message. The connection string built at startup is not rebuilt here.
		/// </summary>
		private void mnConnect_Click(object sender, EventArgs e)
		{
			// frmLogin receives the same path that CreateSQLConnect read at startup.
			frmLogin f = new frmLogin(strSQLFile);
			DialogResult ret = f.ShowDialog();
			if (ret == DialogResult.OK)
			{
				MessageBox.Show("Kết nối thành công");
			}
		}
		#endregion
	}
}
