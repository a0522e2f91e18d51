/*
 * WinForms controls: a grid type adding nothing to its Janus GridEX base, a button showing an
 * assigned Icon as its left-aligned image, and a user control pairing a caption label with a
 * short-format date picker and passing their properties through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VparControls
{
	/// <summary>The report grid.</summary>
	public class VparGridEX : Janus.Windows.GridEX.GridEX
	{
	}

	/// <summary>A button that shows its icon beside its text.</summary>
	public class VparButton : Button
	{
		private Icon icon;

		public Icon Icon
		{
			get { return icon; }
			set
			{
				icon = value;
				Image = value == null ? null : value.ToBitmap();
				ImageAlign = ContentAlignment.MiddleLeft;
			}
		}
	}

	/// <summary>A caption label beside a date picker.</summary>
	public class VparlblCalendarCombo : UserControl
	{
		private Label lbl = new Label();
		private DateTimePicker dtp = new DateTimePicker();

		public VparlblCalendarCombo()
		{
			lbl.Dock = DockStyle.Left;
			lbl.TextAlign = ContentAlignment.MiddleLeft;
			dtp.Dock = DockStyle.Fill;
			dtp.Format = DateTimePickerFormat.Short;
			// The picker is added before the label because docking runs in reverse order of
			// addition: the label takes its left strip first and the picker fills the rest.
			Controls.Add(dtp);
			Controls.Add(lbl);
		}

		public string VparCaption
		{
			get { return lbl.Text; }
			set { lbl.Text = value; }
		}

		public int VparWidth
		{
			get { return lbl.Width; }
			set { lbl.Width = value; }
		}

		public object VparTagLabel
		{
			get { return lbl.Tag; }
			set { lbl.Tag = value; }
		}

		public DateTime VparValue
		{
			get { return dtp.Value; }
			set { dtp.Value = value; }
		}

		public DateTime VparMinDate
		{
			get { return dtp.MinDate; }
			// Earlier dates are raised to the picker's own floor, which DateTimePicker would
			// otherwise reject with an exception.
			set { dtp.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value; }
		}

		public DateTime VparMaxDate
		{
			get { return dtp.MaxDate; }
			set { dtp.MaxDate = value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value; }
		}

		public bool VparNullable
		{
			// Nullable only shows a check box; the value stays a DateTime.
			get { return dtp.ShowCheckBox; }
			set { dtp.ShowCheckBox = value; }
		}
	}
}
