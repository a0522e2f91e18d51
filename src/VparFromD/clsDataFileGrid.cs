using System.Data;
using System.IO;
using Janus.Windows.GridEX;

namespace VparFromD
{
	/// <summary>Puts report tables into a GridEX, with the saved layout where there is one.</summary>
	public class clsDataFileGrid
	{
		public void getDataFillGrirdEx(GridEX _grid, DataTable _dt, string _sFileName, string _sLayoutFile, int _iKieu)
		{
			_grid.SetDataBinding(_dt, "");
			_grid.RetrieveStructure();
			LoadLayout(_grid, _sLayoutFile);
		}

		/// <summary>The parent and child tables related on _sKey, shown as a hierarchy.</summary>
		public void getData2FillGrirdEx(GridEX _grid, DataTable _dtParen, DataTable _dtCh, string _sKey, string _sFileName, string _sLayoutFile)
		{
			if (_dtParen == null || _dtCh == null)
			{
				getDataFillGrirdEx(_grid, _dtParen, _sFileName, _sLayoutFile, 1);
				return;
			}
			DataSet ds = new DataSet();
			DataTable paren = _dtParen.Copy();
			DataTable ch = _dtCh.Copy();
			ds.Tables.Add(paren);
			ds.Tables.Add(ch);
			ds.Relations.Add(_sKey, paren.Columns[_sKey], ch.Columns[_sKey], false);
			_grid.SetDataBinding(ds, paren.TableName);
			_grid.RetrieveStructure();
			LoadLayout(_grid, _sLayoutFile);
		}

		private void LoadLayout(GridEX _grid, string _sLayoutFile)
		{
			if (!File.Exists(_sLayoutFile)) return;
			using (FileStream fs = File.OpenRead(_sLayoutFile))
			{
				_grid.LoadLayoutFile(fs);
			}
		}
	}
}
