// Stand-in for the Janus FilterEditor, OfficeFormAdorner and their enums (commercial, served by no
// registry): plain controls that hold what the designer sets. The filter editor shows no filter and the
// adorner, which only skins the form, draws nothing.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
	public enum PanelInnerAreaStyle { Default, UseFormatStyle }
	public enum ScrollMode { None, Horizontal }
}

namespace Janus.Windows.Common
{
	public enum VisualStyle { Standard, Office2007 }
}

namespace Janus.Windows.FilterEditor
{
	public class FilterEditor : UserControl
	{
		public bool AutoApply { get; set; }
		public bool AutomaticHeightResize { get; set; }
		public Janus.Windows.UI.Dock.PanelInnerAreaStyle InnerAreaStyle { get; set; }
		public Size MinSize { get; set; }
		public Janus.Windows.UI.Dock.ScrollMode ScrollMode { get; set; }
		public int ScrollStep { get; set; }
		public Janus.Windows.GridEX.GridEX SourceControl { get; set; }
		public Janus.Windows.Common.VisualStyle VisualStyle { get; set; }
	}
}

namespace Janus.Windows.Ribbon
{
	public class OfficeFormAdorner : Component, ISupportInitialize
	{
		public OfficeFormAdorner(IContainer container)
		{
			container.Add(this);
		}

		public Form Form { get; set; }
		public Color Office2007CustomColor { get; set; }

		public void BeginInit() { }
		public void EndInit() { }
	}
}
