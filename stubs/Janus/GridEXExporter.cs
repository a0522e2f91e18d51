// Stand-in for the Janus GridEXExporter (commercial, served by no registry): writes the rows of a
// GridEX as a SpreadsheetML 2003 workbook, which Excel and LibreOffice open as THONGKE.xls.
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Janus.Windows.GridEX.Export
{
	public class GridEXExporter : Component
	{
		private const string ss = "urn:schemas-microsoft-com:office:spreadsheet";

		public GridEXExporter(IContainer container)
		{
			container.Add(this);
		}

		public GridEX GridEX { get; set; }
		public bool IncludeChildTables { get; set; }
		public string SheetName { get; set; }

		/// <summary>One worksheet: a row of the visible columns' captions, then a row for each record,
		/// and, with IncludeChildTables, each record's child rows under it, one cell to the right.</summary>
		public void Export(Stream _stream)
		{
			XmlWriterSettings st = new XmlWriterSettings();
			st.Encoding = new UTF8Encoding(false);
			st.Indent = true;
			using (XmlWriter w = XmlWriter.Create(_stream, st))
			{
				w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
				w.WriteStartElement("Workbook", ss);
				w.WriteAttributeString("xmlns", "ss", null, ss);
				w.WriteStartElement("Worksheet", ss);
				w.WriteAttributeString("Name", ss, SheetName);
				w.WriteStartElement("Table", ss);
				GridEXTable gt = GridEX == null ? null : GridEX.RootTable;
				if (gt != null)
				{
					w.WriteStartElement("Row", ss);
					foreach (GridEXColumn col in gt.Columns)
					{
						if (col.Visible) WriteCell(w, col.Caption, null);
					}
					w.WriteEndElement();
					foreach (DataRow r in gt.Table.Rows)
					{
						WriteRow(w, gt, r, false);
						if (!IncludeChildTables || gt.ChildTable == null) continue;
						foreach (DataRow c in r.GetChildRows(gt.ChildRelation))
						{
							WriteRow(w, gt.ChildTable, c, true);
						}
					}
				}
				w.WriteEndDocument();
			}
		}

		private void WriteRow(XmlWriter w, GridEXTable gt, DataRow r, bool _child)
		{
			w.WriteStartElement("Row", ss);
			string index = _child ? "2" : null;
			foreach (GridEXColumn col in gt.Columns)
			{
				if (!col.Visible) continue;
				WriteCell(w, r[col.Key], index);
				index = null;
			}
			w.WriteEndElement();
		}

		private void WriteCell(XmlWriter w, object _value, string _index)
		{
			w.WriteStartElement("Cell", ss);
			if (_index != null) w.WriteAttributeString("Index", ss, _index);
			if (_value != null && _value != DBNull.Value)
			{
				TypeCode tc = Type.GetTypeCode(_value.GetType());
				w.WriteStartElement("Data", ss);
				w.WriteAttributeString("Type", ss, tc >= TypeCode.SByte && tc <= TypeCode.Decimal ? "Number" : "String");
				w.WriteString(Convert.ToString(_value, CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
	}
}
