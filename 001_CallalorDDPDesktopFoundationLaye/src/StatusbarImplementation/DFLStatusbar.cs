namespace Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation
{
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Statusbar;

	/// <summary>
	/// The status bar control showing a Statusbar desktop object: docked at the bottom of its
	/// container, one cell per panel from left to right (text, image and control panels).
	/// </summary>
	public class DFLStatusbar : Control
	{
		#region Constants
		private const int statusbarHeight = 22;
		private const int cellSpacing = 2;
		#endregion

		#region Members
		private Statusbar statusbar;
		private readonly List<DFLStatusbarPanel> panels = new List<DFLStatusbarPanel>();
		#endregion

		public DFLStatusbar()
		{
			SetStyle(ControlStyles.Selectable, false);
			Dock = DockStyle.Bottom;
			Height = statusbarHeight;
		}

		#region Properties
		/// <summary>
		/// The desktop object shown, or null.
		/// </summary>
		public Statusbar Statusbar
		{
			get { return statusbar; }
		}

		/// <summary>
		/// The cells, in the order of the panels.
		/// </summary>
		public IList<DFLStatusbarPanel> Panels
		{
			get { return panels.AsReadOnly(); }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Shows the status bar desktop object: makes a cell for each of its panels.
		/// </summary>
		public virtual void Attach(Statusbar bar)
		{
			Detach();
			statusbar = bar;
			Name = bar.Name;
			SuspendLayout();
			foreach (StatusbarPanel panel in bar)
			{
				DFLStatusbarPanel cell = CreatePanel(panel);
				cell.Attach(panel);
				panels.Add(cell);
				Controls.Add(cell);
			}
			ResumeLayout(true);
		}

		/// <summary>
		/// Removes the cells and stops following the desktop object.
		/// </summary>
		public virtual void Detach()
		{
			foreach (DFLStatusbarPanel cell in panels)
			{
				cell.Detach();
				Controls.Remove(cell);
				cell.Dispose();
			}
			panels.Clear();
			statusbar = null;
		}
		#endregion

		/// <summary>
		/// The cell for a panel: a text, image or control cell, a plain one for other panels.
		/// </summary>
		protected virtual DFLStatusbarPanel CreatePanel(StatusbarPanel panel)
		{
			if (panel is StatusbarTextPanel)
				return new DFLStatusbarTextPanel();
			if (panel is StatusbarImagePanel)
				return new DFLStatusbarImagePanel();
			if (panel is StatusbarControlPanel)
				return new DFLStatusbarControlPanel();
			return new DFLStatusbarPanel();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Cells from left to right, each as wide as its panel asks, over the full height.
			int left = cellSpacing;
			int height = ClientSize.Height - 2;
			foreach (DFLStatusbarPanel cell in panels)
			{
				int width = cell.GetPreferredSize(new Size(0, height)).Width;
				cell.SetBounds(left, 1, width, height);
				left += width + cellSpacing;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Detach();
			base.Dispose(disposing);
		}
	}
}
