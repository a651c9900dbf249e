// Stands in for DevComponents DotNetBar's BaseItem: an item on a bar or in a menu. The stand-in
// shows it as a WinForms ToolStripMenuItem (in menus and menu bars) or a ToolStripButton /
// ToolStripDropDownButton (on toolbars).
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// Base of the bar items: text, state, sub items and the click event.
	/// </summary>
	public abstract class BaseItem : Component
	{
		private string _name = string.Empty;
		private string _text = string.Empty;
		private string _tooltip = string.Empty;
		private bool _enabled = true;
		private bool _visible = true;
		private bool _beginGroup;
		private object _tag;
		private readonly SubItemsCollection _subItems;

		/// <summary>
		/// The strip item that shows this item, once it is placed on a bar or in a menu.
		/// </summary>
		private ToolStripItem _stripItem;
		/// <summary>
		/// The separator shown before the item when it begins a group.
		/// </summary>
		private ToolStripSeparator _separator;

		public event EventHandler Click;
		/// <summary>
		/// Raised before the menu of this item opens.
		/// </summary>
		public event EventHandler PopupOpen;

		protected BaseItem()
		{
			_subItems = new SubItemsCollection(this);
		}

		#region properties
		public string Name
		{
			get { return _name; }
			set { _name = value ?? string.Empty; }
		}

		public virtual string Text
		{
			get { return _text; }
			set
			{
				_text = value ?? string.Empty;
				if (_stripItem != null)
					_stripItem.Text = _text;
			}
		}

		public string Tooltip
		{
			get { return _tooltip; }
			set
			{
				_tooltip = value ?? string.Empty;
				if (_stripItem != null)
					_stripItem.ToolTipText = _tooltip;
			}
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (_stripItem != null)
					_stripItem.Enabled = value;
			}
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				// Available, not Visible: a strip item's Visible reads false while its strip is
				// hidden.
				if (_stripItem != null)
					_stripItem.Available = value;
				if (_separator != null)
					_separator.Available = value;
			}
		}

		/// <summary>
		/// A separator line is drawn before the item.
		/// </summary>
		public bool BeginGroup
		{
			get { return _beginGroup; }
			set { _beginGroup = value; }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// The items of the menu this item opens.
		/// </summary>
		public SubItemsCollection SubItems
		{
			get { return _subItems; }
		}

		/// <summary>
		/// True while the menu of this item (or of one of its sub items) is open.
		/// </summary>
		public bool Expanded
		{
			get
			{
				ToolStripDropDownItem dropDownItem = _stripItem as ToolStripDropDownItem;
				if (dropDownItem == null || !dropDownItem.HasDropDownItems)
					return false;
				return dropDownItem.DropDown.Visible;
			}
		}

		/// <summary>
		/// The strip item showing this item (null until it is placed).
		/// </summary>
		public ToolStripItem StripItem
		{
			get { return _stripItem; }
		}
		#endregion

		protected virtual void OnClick(EventArgs e)
		{
			EventHandler handler = Click;
			if (handler != null)
				handler(this, e);
		}

		#region strip items
		/// <summary>
		/// Creates the strip item of this item: a menu item in menus, a button on toolbars.
		/// </summary>
		protected virtual ToolStripItem CreateStripItem(bool onToolbar)
		{
			if (!onToolbar)
				return new ToolStripMenuItem();
			if (_subItems.Count > 0)
				return new ToolStripDropDownButton();
			return new ToolStripButton();
		}

		/// <summary>
		/// Copies the item's state to its strip item.
		/// </summary>
		protected virtual void UpdateStripItem(ToolStripItem stripItem)
		{
			stripItem.Name = _name;
			stripItem.Text = _text;
			stripItem.ToolTipText = _tooltip;
			// The item shows its own tooltip only: none while it has none.
			stripItem.AutoToolTip = false;
			stripItem.Enabled = _enabled;
			stripItem.Available = _visible;
		}

		/// <summary>
		/// Places the strip item (after its separator) at this index of the target.
		/// </summary>
		internal void AddStripItemTo(ToolStripItemCollection target, bool onToolbar, int stripIndex)
		{
			ReleaseStripItem();
			_stripItem = CreateStripItem(onToolbar);
			UpdateStripItem(_stripItem);
			_stripItem.Click += new EventHandler(StripItem_Click);
			if (_beginGroup && stripIndex > 0)
			{
				_separator = new ToolStripSeparator();
				_separator.Available = _visible;
				target.Insert(stripIndex++, _separator);
			}
			target.Insert(stripIndex, _stripItem);
			ToolStripDropDownItem dropDownItem = _stripItem as ToolStripDropDownItem;
			if (dropDownItem != null)
			{
				dropDownItem.DropDownOpening += new EventHandler(StripItem_DropDownOpening);
				foreach (BaseItem subItem in _subItems)
				{
					subItem.AddStripItemTo(dropDownItem.DropDownItems, false, dropDownItem.DropDownItems.Count);
				}
			}
		}

		/// <summary>
		/// The strip index for the item at this index of the collection: right after the strip
		/// item of the item before it.
		/// </summary>
		internal static int GetStripIndex(SubItemsCollection items, int index, ToolStripItemCollection target)
		{
			for (int i = index - 1; i >= 0; i--)
			{
				ToolStripItem previous = items[i].StripItem;
				if (previous != null && target.Contains(previous))
					return target.IndexOf(previous) + 1;
			}
			return 0;
		}

		internal void ReleaseStripItem()
		{
			foreach (BaseItem subItem in _subItems)
			{
				subItem.ReleaseStripItem();
			}
			if (_stripItem != null)
			{
				_stripItem.Click -= new EventHandler(StripItem_Click);
				if (_stripItem is ToolStripDropDownItem)
					((ToolStripDropDownItem)_stripItem).DropDownOpening -= new EventHandler(StripItem_DropDownOpening);
				if (_stripItem.Owner != null)
					_stripItem.Owner.Items.Remove(_stripItem);
				_stripItem = null;
			}
			if (_separator != null)
			{
				if (_separator.Owner != null)
					_separator.Owner.Items.Remove(_separator);
				_separator = null;
			}
		}

		internal void OnSubItemAdded(BaseItem item, int index)
		{
			ToolStripDropDownItem dropDownItem = _stripItem as ToolStripDropDownItem;
			if (dropDownItem != null)
				item.AddStripItemTo(dropDownItem.DropDownItems, false, GetStripIndex(_subItems, index, dropDownItem.DropDownItems));
		}

		internal void OnSubItemRemoved(BaseItem item)
		{
			item.ReleaseStripItem();
		}

		protected virtual void OnPopupOpen(EventArgs e)
		{
			EventHandler handler = PopupOpen;
			if (handler != null)
				handler(this, e);
		}

		private void StripItem_DropDownOpening(object sender, EventArgs e)
		{
			OnPopupOpen(e);
		}

		private void StripItem_Click(object sender, EventArgs e)
		{
			// A menu-opening item does not run a command of its own.
			ToolStripDropDownItem dropDownItem = sender as ToolStripDropDownItem;
			if (dropDownItem != null && dropDownItem.HasDropDownItems)
				return;
			OnClick(e);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				ReleaseStripItem();
			base.Dispose(disposing);
		}
	}
}
