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
			// Each cell is as wide as its panel asks. The panel's alignment also says where the cell
			// sits: left cells from the left edge, right cells against the right edge (in their
			// order), center cells in the middle of the room between them.
			int height = ClientSize.Height - 2;
			List<DFLStatusbarPanel>[] groups = new List<DFLStatusbarPanel>[] { new List<DFLStatusbarPanel>(), new List<DFLStatusbarPanel>(), new List<DFLStatusbarPanel>() };
			int[] widths = new int[3];
			foreach (DFLStatusbarPanel cell in panels)
			{
				int group = (int)cell.Alignment;
				groups[group].Add(cell);
				widths[group] += cell.GetPreferredSize(new Size(0, height)).Width + cellSpacing;
			}
			int leftEnd = cellSpacing + widths[(int)StatusbarPanelAlignment.left];
			int rightStart = Math.Max(leftEnd, ClientSize.Width - widths[(int)StatusbarPanelAlignment.right]);
			int centerStart = Math.Max(leftEnd, leftEnd + (rightStart - leftEnd - widths[(int)StatusbarPanelAlignment.center]) / 2);
			PlaceCells(groups[(int)StatusbarPanelAlignment.left], cellSpacing, height);
			PlaceCells(groups[(int)StatusbarPanelAlignment.center], centerStart, height);
			PlaceCells(groups[(int)StatusbarPanelAlignment.right], rightStart, height);
		}

		private static void PlaceCells(List<DFLStatusbarPanel> cells, int left, int height)
		{
			foreach (DFLStatusbarPanel cell in cells)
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
