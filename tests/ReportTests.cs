/*
 * Each test resets the database, stores the SQL a report kind reads in HT_SQLSTRING and calls
 * Report with the kind and display mode. Report returns the exported rows as cell text, and the
 * test checks the headers and the computed figures. The rates Reset seeds, VND at 1 and USD at
 * 25000 as the base, drive every currency conversion below.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SENDEMAIL.Tests
{
	/// <summary>Reports made through LoadPhanTich as tSend_Tick calls it, read back from THONGKE.xls.</summary>
	public class ReportTests
	{
		/// <summary>
		/// One timestamp thirty days before the report period and one at noon inside it, written as
		/// strings for the SQLite DATETIME columns; the roll-up tests use them to separate the
		/// opening balance from the period's movement.
		/// </summary>
		static readonly string truoc = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss");
		static readonly string trongky = DateTime.Today.AddHours(12).ToString("yyyy-MM-dd HH:mm:ss");

		static List<List<string>> Report(int _iThuchien, int _iHienthi)
		{
			using (frmMain f = TestDb.StartMain(TestDb.Password))
			{
				((System.Windows.Forms.Timer)TestDb.Get(f, "tSend")).Enabled = false;
				// Slots 7 and 8 bound the period, from today's midnight to this time tomorrow;
				// slot 6 must come back as 1 before the export is read.
				object[] a = { new DataTable(), new DataTable(), _iThuchien, _iHienthi, "THONGKE", "", 0,
					new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day), DateTime.Now.AddDays(1) };
				TestDb.Call(f, "LoadPhanTich", a);
				Assert.Equal(1, a[6]);
				return TestDb.ReadExport();
			}
		}

		/// <summary>
		/// Cells are parsed with the invariant culture, so the export must write numbers with '.'
		/// as the decimal point.
		/// </summary>
		static decimal[] Numbers(List<string> _row, params int[] _cells)
		{
			return _cells.Select(i => decimal.Parse(_row[i], CultureInfo.InvariantCulture)).ToArray();
		}

		[Fact]
		public void ASingleTableKindConvertsEachAmountToTheBaseCurrencyOrAtOneWithoutABase()
		{
			TestDb.Reset();
			TestDb.Statement("CHITIETSANPHAMBAOGIA", "SELECT 'SP1' AS TENSANPHAM, 1 AS ID_LOAITIEN, 50000.0 AS DONGIA, 100000.0 AS THANHTIEN,"
				+ " 0.0 AS DONGIANGUYENTE, 0.0 AS THANHTIENNGUYENTE UNION ALL SELECT 'SP2', 2, 4.5, 9.0, 0.0, 0.0");
			List<List<string>> rows = Report(5, 3);
			Assert.Equal(new[] { "TENSANPHAM", "ID_LOAITIEN", "DONGIA", "THANHTIEN", "DONGIANGUYENTE", "THANHTIENNGUYENTE" }, rows[0]);
			// USD is the base at 25000, so the VND row converts as 50000 × 1 / 25000 = 2 and
			// 100000 × 1 / 25000 = 4, while the USD row stays at 4.5 and 9.
			Assert.Equal(new[] { 2m, 4m }, Numbers(rows[1], 4, 5));
			Assert.Equal(new[] { 4.5m, 9m }, Numbers(rows[2], 4, 5));
			Assert.Equal(3, rows.Count);
			// With no base currency each amount is converted at a divisor of one: VND gives 50000
			// and 100000, and USD gives 4.5 × 25000 = 112500 and 9 × 25000 = 225000.
			TestDb.Exec("UPDATE HT_TYGIA SET NGUYENTE = 0");
			rows = Report(5, 3);
			Assert.Equal(new[] { 50000m, 100000m }, Numbers(rows[1], 4, 5));
			Assert.Equal(new[] { 112500m, 225000m }, Numbers(rows[2], 4, 5));
		}

		[Fact]
		public void TheLayoutInTheProgramsLanguageFolderNamesAndHidesTheColumns()
		{
			TestDb.Reset();
			TestDb.Statement("CONGVIECHANGNGAYCHART", "SELECT ID_LOAITIEN, TENLOAITIEN FROM DM_LOAITIEN");
			// The layout file is looked up under Language/VN/LayoutData in the program's startup
			// folder, named after the report with no extension.
			string thumuc = Path.Combine(Application.StartupPath, "Language", "VN", "LayoutData");
			Directory.CreateDirectory(thumuc);
			File.WriteAllText(Path.Combine(thumuc, "THONGKE"),
				"<Layout><Column Key=\"TENLOAITIEN\" Caption=\"Loại tiền\"/><Column Key=\"ID_LOAITIEN\" Visible=\"False\"/></Layout>");
			try
			{
				// ID_LOAITIEN is hidden and TENLOAITIEN gets its caption, so each row is one cell:
				// the header caption, then the two currency names.
				Assert.Equal(new[] { "Loại tiền", "VND", "USD" }, Report(13, 0).Select(r => string.Join("|", r)));
			}
			finally
			{
				// Deleted in finally so that later reports in the same run use the default
				// columns.
				File.Delete(Path.Combine(thumuc, "THONGKE"));
			}
		}

		[Fact]
		public void AParentAndChildKindExportsEachParentsChildRowsUnderIt()
		{
			TestDb.Reset();
			TestDb.Statement("THONGKEXUATHANG", "SELECT 1 AS IDLOAITHUCHIEN, 'KH A' AS TENKHACHHANG UNION ALL SELECT 2, 'KH B'");
			TestDb.Statement("THONGKEXUATHANGSANPHAM", "SELECT 2 AS IDLOAITHUCHIEN, 'SP3' AS TENSANPHAM UNION ALL SELECT 1, 'SP1' UNION ALL SELECT 1, 'SP2'");
			List<List<string>> rows = Report(8, 2);
			// Each parent row is followed by its children matched on IDLOAITHUCHIEN, in the child
			// query's order, and every child row starts with an empty cell.
			Assert.Equal(new[] { "1|KH A", "|1|SP1", "|1|SP2", "2|KH B", "|2|SP3" }, rows.Skip(1).Select(r => string.Join("|", r)));
		}

		[Fact]
		public void TheReceivablesRollUpGivesARowForEachCustomerAndCurrency()
		{
			TestDb.Reset();
			TestDb.Exec("DROP TABLE IF EXISTS SOCAI; CREATE TABLE SOCAI (J_HOSOKHACHHANG INT, ID_LOAITIEN INT, NGAY DATETIME, SONO DECIMAL(18,2), SOCO DECIMAL(18,2))");
			foreach (object[] r in new[] { new object[] { 1, truoc, 1000000, 300000 }, new object[] { 1, trongky, 200000, 100000 }, new object[] { 2, trongky, 50, 0 } })
			{
				TestDb.Exec("INSERT INTO SOCAI VALUES (7, @p0, @p1, @p2, @p3); INSERT INTO TH_THUTIEN VALUES (@p0, 7, @p1)", r);
			}
			// The placeholders sit inside quoted dates, so they must be replaced in the SQL text
			// before it runs.
			string kyso = " AND J_HOSOKHACHHANG = @iKhachhang AND ID_LOAITIEN = @iLoaitien AND NGAY > CONVERT(DATETIME, '@dto1', 102) AND NGAY <= CONVERT(DATETIME, '@date', 102)";
			TestDb.Statement("DSKHACHHANGTONGHOPPHAITHU", "SELECT DISTINCT J_HOSOKHACHHANG AS A_HOSOKHACHHANG, 0.0 AS DUNOCUOIKYNGUYENTE, '' AS LOAITIENNO,"
				+ " 0.0 AS DUNOCUOIKY, 0.0 AS PHATSINHCO, 0.0 AS PHATSINHNO, 0.0 AS DUNODAUKY FROM SOCAI"
				+ " WHERE NGAY > CONVERT(DATETIME, '@date', 102) AND NGAY <= CONVERT(DATETIME, '@dto1', 102)");
			TestDb.Statement("TONGTIENNO", "SELECT SUM(SONO) FROM SOCAI WHERE @iXuatnhap = 0" + kyso);
			TestDb.Statement("TONGTIENDATHU", "SELECT SUM(SOCO) FROM SOCAI WHERE 1 = 1" + kyso);
			List<List<string>> rows = Report(9, 1);
			Assert.Equal(3, rows.Count);
			Assert.Equal(new[] { "7", "VND" }, new[] { rows[1][0], rows[1][2] });
			// Customer 7 in VND: opening 1000000 − 300000 = 700000, period debit 200000 and credit
			// 100000, closing 700000 + 200000 − 100000 = 800000, or 800000 / 25000 = 32 in the
			// base. In USD the only row is 50 in the period, so the closing is 50 and 50 × 25000 /
			// 25000 = 50.
			Assert.Equal(new[] { 32m, 800000m, 100000m, 200000m, 700000m }, Numbers(rows[1], 1, 3, 4, 5, 6));
			Assert.Equal(new[] { "7", "USD" }, new[] { rows[2][0], rows[2][2] });
			Assert.Equal(new[] { 50m, 50m, 0m, 50m, 0m }, Numbers(rows[2], 1, 3, 4, 5, 6));
		}

		[Fact]
		public void TheStockRollUpCarriesTheOpeningBalanceToTheClosingOne()
		{
			TestDb.Reset();
			TestDb.Exec("DROP TABLE IF EXISTS KHO; CREATE TABLE KHO (A_SANPHAM INT, ID_KHOHANG INT, NGAY DATETIME, SONHAP INT, SOXUAT INT);"
				+ " INSERT INTO KHO VALUES (5, 1, @p0, 100, 30); INSERT INTO KHO VALUES (5, 1, @p1, 20, 50)", truoc, trongky);
			string ky = " WHERE A_SANPHAM = @iSanpham AND ID_KHOHANG = @iKhohang AND NGAY > CONVERT(DATETIME, '@date', 102) AND NGAY <= CONVERT(DATETIME, '@dto', 102)";
			TestDb.Statement("DSSANPHAMTONGHOPTONKHO", "SELECT DISTINCT A_SANPHAM, ID_KHOHANG, 0.0 AS DUDAUKY, 0.0 AS PHATSINHCO, 0.0 AS PHATSINHNO, 0.0 AS DUCUOIKY FROM KHO");
			TestDb.Statement("TONGHOPSOLUONGNHAP", "SELECT SUM(SONHAP) FROM KHO" + ky);
			TestDb.Statement("TONGHOPSOLUONGXUAT", "SELECT SUM(SOXUAT) FROM KHO" + ky);
			List<List<string>> rows = Report(12, 1);
			// Product 5 in store 1: the earlier row gives an opening of 100 − 30 = 70, the period
			// brings 20 in and 50 out, and the closing is 70 + 20 − 50 = 40.
			Assert.Equal(new[] { 5m, 1m, 70m, 20m, 50m, 40m }, Numbers(rows[1], 0, 1, 2, 3, 4, 5));
		}
	}
}
