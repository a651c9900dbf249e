namespace Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation
{
using System;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Statusbar;

	/// <summary>
	/// A cell of the status bar showing a StatusbarPanel desktop object: a bordered panel with the
	/// panel's width (0: as wide as its content) and content alignment. The text, image and control
	/// panels derive from it.
	/// </summary>
	public class DFLStatusbarPanel : DFLBorderPanel
	{
		#region Constants
		/// <summary>
		/// Width of a panel that has neither a width of its own nor content.
		/// </summary>
		protected const int DefaultWidth = 100;
		#endregion

		#region Members
		private StatusbarPanel statusbarPanel;
		#endregion

		public DFLStatusbarPanel()
		{
			PanelBorderStyle = BorderStyle.FixedSingle;
			PanelBorderColor = SystemColors.ControlDark;
			Padding = new Padding(2, 1, 2, 1);
		}

		#region Properties
		/// <summary>
		/// Where the content sits in the cell.
		/// </summary>
		public StatusbarPanelAlignment Alignment
		{
			get { return (statusbarPanel != null) ? statusbarPanel.Alignment : StatusbarPanelAlignment.left; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Shows the desktop object in this cell and follows its changes.
		/// </summary>
		public virtual void Attach(StatusbarPanel panel)
		{
			statusbarPanel = panel;
			Name = panel.Name;
		}

		/// <summary>
		/// Stops following the desktop object.
		/// </summary>
		public virtual void Detach()
		{
			statusbarPanel = null;
		}

		/// <summary>
		/// The width of the panel's desktop object, or the width of the content when it has none.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			int width = (statusbarPanel != null && statusbarPanel.Width > 0) ? statusbarPanel.Width : GetContentWidth() + Padding.Horizontal + 2;
			return new Size(width, proposedSize.Height > 0 ? proposedSize.Height : Height);
		}
		#endregion

		/// <summary>
		/// Width of the content; a plain panel has none and takes the default width.
		/// </summary>
		protected virtual int GetContentWidth()
		{
			return DefaultWidth;
		}
	}
}
