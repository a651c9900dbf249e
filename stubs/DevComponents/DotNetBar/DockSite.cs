// Stands in for DevComponents DotNetBar's DockSite: one edge of the form holding docked bars. The
// stand-in stacks its bars (plain WinForms tool strips) in rows (top/bottom) or columns (left/right)
// and sizes itself to them.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// An edge of the form where bars are docked.
	/// </summary>
	public class DockSite : Control
	{
		private byte _backgroundImageAlpha = 255;
		private DocumentDockContainer _documentDockContainer;
		private bool _needsLayout;

		public DockSite()
		{
			SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		/// Alpha of the background image; kept for the designer code, the stand-in draws none.
		/// </summary>
		public byte BackgroundImageAlpha
		{
			get { return _backgroundImageAlpha; }
			set { _backgroundImageAlpha = value; }
		}

		/// <summary>
		/// Container of document bars; the stand-in has none.
		/// </summary>
		public DocumentDockContainer DocumentDockContainer
		{
			get { return _documentDockContainer; }
			set { _documentDockContainer = value; }
		}

		/// <summary>
		/// Set when the bars must be laid out again; RecalcLayout clears it.
		/// </summary>
		public bool NeedsLayout
		{
			get { return _needsLayout; }
			set { _needsLayout = value; }
		}

		/// <summary>
		/// True for the left and right sites, whose bars are vertical.
		/// </summary>
		internal bool IsVertical
		{
			get { return Dock == DockStyle.Left || Dock == DockStyle.Right; }
		}

		/// <summary>
		/// Lays the bars out again and fits the site to them.
		/// </summary>
		public void RecalcLayout()
		{
			_needsLayout = false;
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Bars are stacked in their order: rows for the top and bottom sites, columns for the
			// left and right ones. The site takes the sum of their thicknesses (0 when empty).
			int offset = 0;
			foreach (Control control in Controls)
			{
				if (!control.Visible)
					continue;
				Size preferred = control.GetPreferredSize(Size.Empty);
				if (IsVertical)
				{
					control.SetBounds(offset, 0, preferred.Width, ClientSize.Height);
					offset += preferred.Width;
				}
				else
				{
					control.SetBounds(0, offset, ClientSize.Width, preferred.Height);
					offset += preferred.Height;
				}
			}
			if (IsVertical)
			{
				if (Width != offset)
					Width = offset;
			}
			else if (Height != offset)
			{
				Height = offset;
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.VisibleChanged += new System.EventHandler(Bar_VisibleChanged);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			e.Control.VisibleChanged -= new System.EventHandler(Bar_VisibleChanged);
			base.OnControlRemoved(e);
			PerformLayout();
		}

		private void Bar_VisibleChanged(object sender, System.EventArgs e)
		{
			PerformLayout();
		}
	}
}
