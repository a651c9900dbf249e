using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer
{
	/// <summary>
	/// A panel that draws its own border in a chosen colour (status-bar cells). The border style is
	/// kept here, not in Panel.BorderStyle, so the system border does not cover the coloured one;
	/// BorderStyle reads and writes the same style.
	/// </summary>
	public class DFLBorderPanel : Panel
	{
		#region Members
		private BorderStyle panelBorderStyle = BorderStyle.None;
		private Color panelBorderColor = SystemColors.ControlDark;
		#endregion

		public DFLBorderPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		#region Public properties
		/// <summary>
		/// Style of the border drawn by the panel.
		/// </summary>
		public BorderStyle PanelBorderStyle
		{
			get { return panelBorderStyle; }
			set
			{
				panelBorderStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Colour of a FixedSingle border.
		/// </summary>
		public Color PanelBorderColor
		{
			get { return panelBorderColor; }
			set
			{
				panelBorderColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The border style of the panel: the same as PanelBorderStyle.
		/// </summary>
		public new BorderStyle BorderStyle
		{
			get { return panelBorderStyle; }
			set { PanelBorderStyle = value; }
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle rectangle = ClientRectangle;
			if (panelBorderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(e.Graphics, rectangle, panelBorderColor, ButtonBorderStyle.Solid);
			}
			else if (panelBorderStyle == BorderStyle.Fixed3D)
			{
				ControlPaint.DrawBorder3D(e.Graphics, rectangle, Border3DStyle.SunkenOuter);
			}
		}
	}
}
