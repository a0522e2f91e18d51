// Stand-in for the Janus GridEX control (commercial, served by no registry): only the members that
// SENDEMAIL uses. It binds a DataTable, or a DataSet with a parent-child relation, builds its columns,
// loads a small XML layout (column key, caption, visibility) and shows the root rows in a DataGridView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Janus.Windows.GridEX
{
	public enum CellToolTip { NoToolTip, TruncatedText }
	public enum FilterConditionOperator { Equal, Contains }
	public enum FilterMode { None, Automatic }
	public enum FilterRowButtonStyle { None, ConditionOperatorDropDown }
	public enum SelectionMode { SingleSelection, MultipleSelection }
	public enum InheritableBoolean { Default, True, False }
	public enum TotalRowPosition { BottomScrollable, BottomFixed }

	public class GridEXColumn
	{
		public string Key;
		public string Caption;
		public bool Visible = true;
	}

	public class GridEXTable
	{
		public DataTable Table;
		public List<GridEXColumn> Columns = new List<GridEXColumn>();
		public DataRelation ChildRelation;
		public GridEXTable ChildTable;
	}

	public class GridEX : Control, ISupportInitialize
	{
		private DataGridView dgv = new DataGridView();

		public GridEX()
		{
			dgv.Dock = DockStyle.Fill;
			dgv.ReadOnly = true;
			dgv.AllowUserToAddRows = false;
			dgv.AutoGenerateColumns = false;
			Controls.Add(dgv);
		}

		/// <summary>
		/// These settings are only stored; the real GridEX uses them for its filter row, total row,
		/// selection and tooltips, none of which this stub draws.
		/// </summary>
		public bool AllowChildTableGroups { get; set; }
		public CellToolTip CellToolTip { get; set; }
		public FilterConditionOperator DefaultFilterRowComparison { get; set; }
		public bool DynamicFiltering { get; set; }
		public FilterMode FilterMode { get; set; }
		public FilterRowButtonStyle FilterRowButtonStyle { get; set; }
		public bool Hierarchical { get; set; }
		public bool RecordNavigator { get; set; }
		public SelectionMode SelectionMode { get; set; }
		public InheritableBoolean TotalRow { get; set; }
		public TotalRowPosition TotalRowPosition { get; set; }
		public bool UseCompatibleTextRendering { get; set; }

		public object DataSource { get; private set; }
		public string DataMember { get; private set; }
		public GridEXTable RootTable { get; private set; }

		public void BeginInit() { }
		public void EndInit() { }

		public void SetDataBinding(object _source, string _member)
		{
			DataSource = _source;
			DataMember = _member;
		}

		/// <summary>Builds the columns of the bound table and of its child table.</summary>
		public void RetrieveStructure()
		{
			DataTable t = DataSource as DataTable;
			DataSet ds = DataSource as DataSet;
			if (ds != null) t = ds.Tables[DataMember];
			RootTable = t == null ? null : BuildTable(t);
			ShowRows();
		}

		private GridEXTable BuildTable(DataTable _table)
		{
			GridEXTable gt = new GridEXTable();
			gt.Table = _table;
			foreach (DataColumn c in _table.Columns)
			{
				GridEXColumn col = new GridEXColumn();
				col.Key = c.ColumnName;
				col.Caption = c.Caption;
				gt.Columns.Add(col);
			}
			// Only the first child relation is followed, whereas the real GridEX builds a child
			// table for each relation.
			if (_table.ChildRelations.Count > 0)
			{
				gt.ChildRelation = _table.ChildRelations[0];
				gt.ChildTable = BuildTable(gt.ChildRelation.ChildTable);
			}
			return gt;
		}

		/// <summary>Reads &lt;Column Key="" Caption="" Visible=""/&gt; elements and applies them to the columns of that key.</summary>
		public void LoadLayoutFile(Stream _stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(_stream);
			foreach (XmlElement e in doc.GetElementsByTagName("Column"))
			{
				for (GridEXTable gt = RootTable; gt != null; gt = gt.ChildTable)
				{
					foreach (GridEXColumn col in gt.Columns)
					{
						if (col.Key != e.GetAttribute("Key")) continue;
						if (e.HasAttribute("Caption")) col.Caption = e.GetAttribute("Caption");
						if (e.HasAttribute("Visible")) col.Visible = XmlConvert.ToBoolean(e.GetAttribute("Visible").ToLowerInvariant());
					}
				}
			}
			ShowRows();
		}

		private void ShowRows()
		{
			dgv.DataSource = null;
			dgv.Columns.Clear();
			if (RootTable == null) return;
			foreach (GridEXColumn col in RootTable.Columns)
			{
				DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
				c.DataPropertyName = col.Key;
				c.HeaderText = col.Caption;
				c.Visible = col.Visible;
				dgv.Columns.Add(c);
			}
			// Only root rows are shown; the real GridEX can list each row's child rows beneath it.
			dgv.DataSource = RootTable.Table;
		}
	}
}
