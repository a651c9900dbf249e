using System;
using System.Text;
using System.Windows.Forms;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// Reports an exception caught at an entry point of the controls to the user: its message and
	/// those of its inner exceptions.
	/// </summary>
	public sealed class ExceptionDialog
	{
		private ExceptionDialog()
		{
		}

		/// <summary>
		/// Shows the exception without an owner window.
		/// </summary>
		public static void Show(Exception exception)
		{
			Show(exception, null);
		}

		/// <summary>
		/// Shows the exception in a message box owned by the given window (none when null).
		/// </summary>
		public static void Show(Exception exception, IWin32Window owner)
		{
			StringBuilder text = new StringBuilder(exception.Message);
			for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
				text.Append("\n\n").Append(inner.Message);

			if (owner != null)
				MessageBox.Show(owner, text.ToString(), exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else
				MessageBox.Show(text.ToString(), exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
