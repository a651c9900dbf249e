/*
 * Shows a text panel's string in a docked label and keeps it current through the string's change
 * event. The panel's alignment sets the text position, and the text's width sizes the cell.
 */
namespace Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation
{
using System;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Statusbar;

	/// <summary>
	/// A status bar cell showing the text of a StatusbarTextPanel; it follows changes of the text.
	/// </summary>
	public class DFLStatusbarTextPanel : DFLStatusbarPanel
	{
		#region Members
		private readonly Label label;
		private StatusbarTextPanel textPanel;
		#endregion

		public DFLStatusbarTextPanel()
		{
			label = new Label();
			label.Dock = DockStyle.Fill;
			// When the cell is narrower than the text, for example with a fixed panel width, the
			// text is cut with an ellipsis.
			label.AutoEllipsis = true;
			label.TextAlign = ContentAlignment.MiddleLeft;
			Controls.Add(label);
		}

		#region Properties
		/// <summary>
		/// The text shown.
		/// </summary>
		public override string Text
		{
			// Text reads and writes the label, not the cell control itself.
			get { return label.Text; }
			set { label.Text = value; }
		}
		#endregion

		#region Public methods
		public override void Attach(StatusbarPanel panel)
		{
			base.Attach(panel);
			textPanel = panel as StatusbarTextPanel;
			// Any alignment other than center or right shows the text on the left.
			switch (panel.Alignment)
			{
				case StatusbarPanelAlignment.center:
					label.TextAlign = ContentAlignment.MiddleCenter;
					break;
				case StatusbarPanelAlignment.right:
					label.TextAlign = ContentAlignment.MiddleRight;
					break;
				default:
					label.TextAlign = ContentAlignment.MiddleLeft;
					break;
			}
			if (textPanel != null)
			{
				label.Text = textPanel.Text.Text;
				textPanel.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			}
		}

		public override void Detach()
		{
			if (textPanel != null)
			{
				textPanel.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
				textPanel = null;
			}
			base.Detach();
		}
		#endregion

		protected override int GetContentWidth()
		{
			// The base adds 4 for padding and 2, so text 60 wide gives a cell 66 wide.
			return label.PreferredWidth;
		}

		private void Text_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			// The new text can change the cell width, so the bar is laid out again.
			label.Text = ((ResourceString)sender).Text;
			if (Parent != null)
				Parent.PerformLayout();
		}
	}
}
