using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary>
	/// Shows its items (in the desktop: the open document windows) as a row of buttons, the active
	/// item in the active colour. A click on a button makes its item the active one and raises the
	/// ActiveItemChangedEvent. The control creates its DesktopIntegrator, which applies the settings
	/// of the configuration file and keeps the items in step with the document window manager.
	/// </summary>
	public class WindowListControl : UserControl
	{
		#region Types
		/// <summary> Handler of the ActiveItemChangedEvent</summary>
		public delegate void ActiveItemChangedHandler(object sender, ActiveItemChangedEventArgs eArgs);

		/// <summary> Where a text too long for its button is shortened</summary>
		public enum EllipseStyle
		{
			/// <summary> In the middle: "Begin...End"</summary>
			EllipseMiddle,
			/// <summary> At the end: "Begin..."</summary>
			EllipseEnd
		}
		#endregion

		#region Events
		/// <summary> The user has clicked an item. Setting ActiveItem does not raise it.</summary>
		public event ActiveItemChangedHandler ActiveItemChangedEvent;
		#endregion

		#region Members
		private const string Ellipsis="...";
		private const TextFormatFlags MeasureFlags=TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
		/// <summary> Room in pixels between the text and the borders of a button</summary>
		private const int TextPadding=8;

		private readonly List<ItemWrapper> _items=new List<ItemWrapper>();
		private int _activeItem=-1;
		private int _maxWindowList=10;
		private int _itemsWidthPercentage=20;
		private int _itemHeightPercentage=100;
		private int _topMargin=2;
		private int _bottomMargin=2;
		private int _leftMargin=2;
		private int _rightMargin=2;
		private int _itemDistance=2;
		private Color _activeColor=SystemColors.Window;
		private Color _inactiveColor=SystemColors.Control;
		private EllipseStyle _displayStyle=EllipseStyle.EllipseMiddle;
		/// <summary> While true the buttons keep their places (the window manager is frozen)</summary>
		private bool _positioningSuspended=false;

		private DesktopIntegrator _desktopIntegrator=null;
		#endregion

		#region Constructor and Dispose
		/// <summary> Constructor</summary>
		public WindowListControl()
		{
			// The integrator applies the configuration file to the properties and fills the list
			// from the document window manager of the desktop.
			_desktopIntegrator=new DesktopIntegrator(this);
		}

		/// <summary> Releases the integrator (it removes all items) and the control</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_desktopIntegrator!=null)
				{
					_desktopIntegrator.Dispose();
					_desktopIntegrator=null;
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Items
		/// <summary> The number of items</summary>
		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		/// <summary> The item at the given index</summary>
		public WindowItemProperty this[int index]
		{
			get
			{
				return _items[index].ItemProperty;
			}
		}

		/// <summary> Adds an item with the default font and returns its index</summary>
		public int AddItem(string text)
		{
			return AddItem(new WindowItemProperty(text));
		}

		/// <summary> Adds an item shown in the given font and returns its index</summary>
		public int AddItem(string text, Font font)
		{
			return AddItem(new WindowItemProperty(text, font));
		}

		/// <summary> Removes the item at the given index. The active item stays active.</summary>
		public void RemoveItem(int index)
		{
			ItemWrapper wrapper=_items[index];
			_items.RemoveAt(index);
			ReleaseItem(wrapper);
			if (index==_activeItem)
				_activeItem=-1;
			else if (index<_activeItem)
				_activeItem--;
			PositionItems();
		}

		/// <summary> Removes all items</summary>
		public void RemoveAll()
		{
			List<ItemWrapper> items=new List<ItemWrapper>(_items);
			_items.Clear();
			_activeItem=-1;
			foreach (ItemWrapper wrapper in items)
				ReleaseItem(wrapper);
		}

		/// <summary> The index of the highlighted item, -1 for none</summary>
		public int ActiveItem
		{
			get
			{
				return _activeItem;
			}
			set
			{
				// No ActiveItemChangedEvent here: the event tells of the user's click only.
				_activeItem=(value>=0 && value<_items.Count) ? value : -1;
				PositionItems();
			}
		}

		/// <summary> Shows all items again with their fonts, texts and colours</summary>
		public void RefreshItems()
		{
			foreach (ItemWrapper wrapper in _items)
				wrapper.ButtonProperty.Font=wrapper.ItemProperty.DisplayFont;
			PositionItems();
		}

		/// <summary> The UI culture changed: the texts (window titles) get new widths</summary>
		public void UICultureChanged()
		{
			RefreshItems();
		}

		/// <summary> The buttons keep their places until ResumePositioning</summary>
		public void SuspendPositioning()
		{
			_positioningSuspended=true;
		}

		/// <summary> Places the buttons again after SuspendPositioning</summary>
		public void ResumePositioning()
		{
			_positioningSuspended=false;
			RefreshItems();
		}
		#endregion

		#region Settings
		/// <summary> At most this many items are shown; the row always holds the active item</summary>
		public int MaxWindowList
		{
			get { return _maxWindowList; }
			set { _maxWindowList=value; PositionItems(); }
		}

		/// <summary> Width of an item in percent of the width inside the margins; the shown items
		/// share the width evenly when they do not fit</summary>
		public int ItemsWidthPercentage
		{
			get { return _itemsWidthPercentage; }
			set { _itemsWidthPercentage=value; PositionItems(); }
		}

		/// <summary> Height of the items in percent of the height inside the margins (centred)</summary>
		public int ItemHeightPercentage
		{
			get { return _itemHeightPercentage; }
			set { _itemHeightPercentage=value; PositionItems(); }
		}

		/// <summary> Pixels above the items</summary>
		public int TopMargin
		{
			get { return _topMargin; }
			set { _topMargin=value; PositionItems(); }
		}

		/// <summary> Pixels below the items</summary>
		public int BottomMargin
		{
			get { return _bottomMargin; }
			set { _bottomMargin=value; PositionItems(); }
		}

		/// <summary> Pixels left of the first item</summary>
		public int LeftMargin
		{
			get { return _leftMargin; }
			set { _leftMargin=value; PositionItems(); }
		}

		/// <summary> Pixels right of the last possible item</summary>
		public int RightMargin
		{
			get { return _rightMargin; }
			set { _rightMargin=value; PositionItems(); }
		}

		/// <summary> Pixels between two items</summary>
		public int ItemDistance
		{
			get { return _itemDistance; }
			set { _itemDistance=value; PositionItems(); }
		}

		/// <summary> Back colour of the active item</summary>
		public Color ActiveColor
		{
			get { return _activeColor; }
			set { _activeColor=value; PositionItems(); }
		}

		/// <summary> Back colour of the other items</summary>
		public Color InactiveColor
		{
			get { return _inactiveColor; }
			set { _inactiveColor=value; PositionItems(); }
		}

		/// <summary> Where texts too long for their buttons are shortened</summary>
		public EllipseStyle DisplayStyle
		{
			get { return _displayStyle; }
			set { _displayStyle=value; PositionItems(); }
		}
		#endregion

		#region Private methods
		/// <summary> Adds the item with its button</summary>
		private int AddItem(WindowItemProperty itemProperty)
		{
			WindowListCtrlButton button=new WindowListCtrlButton();
			ItemWrapper wrapper=new ItemWrapper(itemProperty, button);
			button.Click+=new EventHandler(OnButtonClick);
			itemProperty.ContentChangedEvent+=new WindowItemProperty.ContentChangedEventHandler(OnContentChanged);
			_items.Add(wrapper);
			Controls.Add(button);
			PositionItems();
			return _items.Count-1;
		}

		/// <summary> Detaches and disposes the button of a removed item</summary>
		private void ReleaseItem(ItemWrapper wrapper)
		{
			wrapper.ItemProperty.ContentChangedEvent-=new WindowItemProperty.ContentChangedEventHandler(OnContentChanged);
			WindowListCtrlButton button=wrapper.ButtonProperty;
			button.Click-=new EventHandler(OnButtonClick);
			Controls.Remove(button);
			button.Dispose();
		}

		/// <summary> Places, colours and labels the buttons; the ones not shown are hidden</summary>
		private void PositionItems()
		{
			if (_positioningSuspended) return;

			Rectangle area=new Rectangle(_leftMargin, _topMargin,
				Math.Max(0, ClientSize.Width-_leftMargin-_rightMargin),
				Math.Max(0, ClientSize.Height-_topMargin-_bottomMargin));
			int shown=Math.Min(_items.Count, Math.Max(0, _maxWindowList));
			// The row starts with the first item; when the active item lies behind the row, the
			// row ends with the active item.
			int first=(_activeItem>=shown) ? _activeItem-shown+1 : 0;
			int width=area.Width*_itemsWidthPercentage/100;
			if (shown>0 && shown*width+(shown-1)*_itemDistance>area.Width)
				width=Math.Max(0, (area.Width-(shown-1)*_itemDistance)/shown);
			int height=area.Height*_itemHeightPercentage/100;
			int top=area.Top+(area.Height-height)/2;

			SuspendLayout();
			for (int n=0;n<_items.Count;n++)
			{
				ItemWrapper wrapper=_items[n];
				WindowListCtrlButton button=wrapper.ButtonProperty;
				if (n<first || n>=first+shown)
				{
					button.Visible=false;
					continue;
				}
				button.Bounds=new Rectangle(area.Left+(n-first)*(width+_itemDistance), top, width, height);
				button.BackColor=(n==_activeItem) ? _activeColor : _inactiveColor;
				button.Text=ShortenText(wrapper.ItemProperty.Text, button.Font, width-TextPadding);
				button.Visible=true;
			}
			ResumeLayout(false);
		}

		/// <summary> Shortens a text that is wider than the given width by an ellipsis at the
		/// place the DisplayStyle names</summary>
		private string ShortenText(string text, Font font, int width)
		{
			if (text==null) text=string.Empty;
			if (TextRenderer.MeasureText(text, font, Size.Empty, MeasureFlags).Width<=width) return text;

			// Search the largest number of characters kept that fits with the ellipsis.
			string best=Ellipsis;
			int low=1;
			int high=text.Length-1;
			while (low<=high)
			{
				int keep=(low+high)/2;
				string shortText;
				if (_displayStyle==EllipseStyle.EllipseEnd)
				{
					shortText=text.Substring(0, keep)+Ellipsis;
				}
				else
				{
					int head=(keep+1)/2;
					shortText=text.Substring(0, head)+Ellipsis+text.Substring(text.Length-(keep-head));
				}
				if (TextRenderer.MeasureText(shortText, font, Size.Empty, MeasureFlags).Width<=width)
				{
					best=shortText;
					low=keep+1;
				}
				else
				{
					high=keep-1;
				}
			}
			return best;
		}

		/// <summary> A button was clicked: its item becomes the active one</summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			int index=_items.FindIndex(delegate(ItemWrapper wrapper) { return wrapper.ButtonProperty==sender; });
			if (index<0) return;

			ActiveItem=index;
			ActiveItemChangedHandler handler=ActiveItemChangedEvent;
			if (handler!=null)
				handler(this, new ActiveItemChangedEventArgs(index));
		}

		/// <summary> The text or font of an item changed</summary>
		private void OnContentChanged(object wrapper)
		{
			ItemWrapper itemWrapper=wrapper as ItemWrapper;
			if (itemWrapper==null) return;
			itemWrapper.ButtonProperty.Font=itemWrapper.ItemProperty.DisplayFont;
			PositionItems();
		}

		/// <summary> The buttons follow the size of the control</summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			PositionItems();
		}
		#endregion
	}
}
