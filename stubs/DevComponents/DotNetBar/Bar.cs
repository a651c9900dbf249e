// Stands in for DevComponents DotNetBar's Bar: a menu bar or toolbar docked in a DockSite. The
// stand-in draws it with a WinForms MenuStrip (menu bar) or ToolStrip (toolbar).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// A menu bar or toolbar holding items.
	/// </summary>
	public class Bar : Control
	{
		private ToolStrip _strip;
		private bool _menuBar;
		private eDockSide _dockSide = eDockSide.Top;
		private readonly SubItemsCollection _items;

		public Bar()
		{
			_items = new SubItemsCollection(this);
			SetStyle(ControlStyles.Selectable, false);
			CreateStrip();
		}

		#region properties
		/// <summary>
		/// The items of the bar.
		/// </summary>
		public SubItemsCollection Items
		{
			get { return _items; }
		}

		/// <summary>
		/// True for the main menu bar: its items open menus.
		/// </summary>
		public bool MenuBar
		{
			get { return _menuBar; }
			set
			{
				if (_menuBar == value)
					return;
				_menuBar = value;
				CreateStrip();
			}
		}

		/// <summary>
		/// The edge the bar is docked to when added to the manager.
		/// </summary>
		public eDockSide DockSide
		{
			get { return _dockSide; }
			set { _dockSide = value; }
		}
		#endregion

		/// <summary>
		/// Lays the bar out again after its items changed.
		/// </summary>
		public void RecalcLayout()
		{
			_strip.PerformLayout();
			if (Parent != null)
				Parent.PerformLayout();
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return _strip.GetPreferredSize(proposedSize);
		}

		/// <summary>
		/// Builds the strip for the bar kind and places the existing items on it again.
		/// </summary>
		private void CreateStrip()
		{
			ToolStrip old = _strip;
			_strip = _menuBar ? new MenuStrip() : new ToolStrip();
			_strip.Dock = DockStyle.Fill;
			_strip.GripStyle = _menuBar ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
			_strip.Text = Text;
			if (Parent is DockSite && ((DockSite)Parent).IsVertical)
				_strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
			if (old != null)
			{
				Controls.Remove(old);
				old.Dispose();
			}
			Controls.Add(_strip);
			foreach (BaseItem item in _items)
			{
				item.ReleaseStripItem();
				item.AddStripItemTo(_strip.Items, !_menuBar, _strip.Items.Count);
			}
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			DockSite site = Parent as DockSite;
			_strip.LayoutStyle = (site != null && site.IsVertical) ?
				ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			_strip.Text = Text;
		}

		#region items
		internal void OnItemAdded(BaseItem item, int index)
		{
			item.AddStripItemTo(_strip.Items, !_menuBar, BaseItem.GetStripIndex(_items, index, _strip.Items));
			RecalcLayout();
		}

		internal void OnItemRemoved(BaseItem item)
		{
			item.ReleaseStripItem();
			RecalcLayout();
		}
		#endregion
	}
}
