using System.Windows.Forms;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// This class will be passed to the action method that should handle the mouse event.
	/// </summary>
	public class ActionMouseEventArgs: MouseEventArgs
	{
		/// <summary>
		/// Implicit constructor for the mouse events that have no dedicated derived class.
		/// </summary>
		/// <param name="button">A <see cref="T:System.Windows.Forms.MouseButtons"/> that 
		/// indicates which mouse button was pressed. </param>
		/// <param name="clicks">The number of times a mouse button was pressed. </param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels. </param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels. </param>
		/// <param name="delta">A signed count of the number of detents the mouse wheel has rotated. 
		/// A detent is one notch of the mouse wheel. </param>
		public ActionMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta) 
			: base(button, clicks, x, y, delta){}			
	}
}
