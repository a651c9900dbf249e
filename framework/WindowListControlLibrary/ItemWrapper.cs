using System.Windows.Forms;
using System.Drawing;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary> holds one WindowItemProperty with its visual representation</summary>
	internal class ItemWrapper
	{
		private WindowItemProperty itemProperty=null;
		private WindowListCtrlButton button=null;

		/// <summary> Constructor</summary>
		public ItemWrapper(WindowItemProperty itemProperty,WindowListCtrlButton button)
		{
			this.itemProperty=itemProperty;
			// The back-link must exist before any Text or DisplayFont change, or
			// ContentChangedEvent passes null.
			itemProperty.Wrapper=this;
			this.button=button;
			
			button.FlatStyle=FlatStyle.Popup;
			button.Font=itemProperty.DisplayFont;
			button.Text=itemProperty.Text;

			// Starts hidden. Nothing in this class ever shows it.
			button.Visible=false;
		}

		/// <summary>property to read the WindowItemProperty </summary>
		public WindowItemProperty ItemProperty
		{
			get
			{
				return itemProperty;
			}
		}
		/// <summary>property to read the button </summary>
		public WindowListCtrlButton ButtonProperty
		{
			get
			{
				return button;
			}
		}
	}
}
