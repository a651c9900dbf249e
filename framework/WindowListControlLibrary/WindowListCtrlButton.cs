/*
 * A button that draws its own label: setting Text stores the string and repaints, and OnPaint
 * draws it centered on one line over the base painting.
 */
using System.Windows.Forms;

namespace Callalor.DDP.WindowListControlLibrary
{
	internal class WindowListCtrlButton : Button
	{

   
		public WindowListCtrlButton() :
			base()
		{
		}

		internal string Text
		{
			set
			{
				text=value;
				Refresh();
			}
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint (pevent);

			// NoPrefix shows an ampersand in a title as itself instead of as a mnemonic underline.
			TextRenderer.DrawText(
				pevent.Graphics, 
				text, 
				this.Font,
				this.ClientRectangle, 
				this.ForeColor,
				this.BackColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
		}

		private string text=string.Empty;
   }
}
