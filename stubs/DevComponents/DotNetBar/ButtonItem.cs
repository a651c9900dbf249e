// Stands in for DevComponents DotNetBar's ButtonItem: a command button or menu entry, checkable and
// with an image; shown by a WinForms tool-strip item (see BaseItem).
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// A button on a toolbar or an entry in a menu.
	/// </summary>
	public class ButtonItem : BaseItem
	{
		private bool _checked;
		private Image _image;
		private string _alternateShortCutText = string.Empty;

		public ButtonItem()
		{
		}

		public ButtonItem(string name, string text)
		{
			Name = name;
			Text = text;
		}

		/// <summary>
		/// The item is shown checked (pressed on toolbars).
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				ApplyChecked(StripItem);
			}
		}

		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
				if (StripItem != null)
					ApplyImage(StripItem);
			}
		}

		/// <summary>
		/// Shortcut text shown beside the menu entry (the key itself is handled elsewhere).
		/// </summary>
		public string AlternateShortCutText
		{
			get { return _alternateShortCutText; }
			set
			{
				_alternateShortCutText = value ?? string.Empty;
				ToolStripMenuItem menuItem = StripItem as ToolStripMenuItem;
				if (menuItem != null)
					menuItem.ShortcutKeyDisplayString = _alternateShortCutText;
			}
		}

		protected override void UpdateStripItem(ToolStripItem stripItem)
		{
			base.UpdateStripItem(stripItem);
			ApplyChecked(stripItem);
			ApplyImage(stripItem);
			ToolStripMenuItem menuItem = stripItem as ToolStripMenuItem;
			if (menuItem != null)
				menuItem.ShortcutKeyDisplayString = _alternateShortCutText;
		}

		private void ApplyChecked(ToolStripItem stripItem)
		{
			if (stripItem is ToolStripMenuItem)
				((ToolStripMenuItem)stripItem).Checked = _checked;
			else if (stripItem is ToolStripButton)
				((ToolStripButton)stripItem).Checked = _checked;
		}

		private void ApplyImage(ToolStripItem stripItem)
		{
			stripItem.Image = _image;
			// Toolbar buttons with an image show only the image, the text goes to the tooltip.
			if (!(stripItem is ToolStripMenuItem))
				stripItem.DisplayStyle = (_image != null) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
		}
	}
}
