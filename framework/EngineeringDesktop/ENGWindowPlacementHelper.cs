using System.Windows.Forms;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Tells the window classes when window state changes of the desktop's forms are to be ignored.
	/// </summary>
	/// <remarks>
	/// While <see cref="IgnoreWindowStateChanges"/> is set (e.g. while the tabbed MDI manager
	/// switches the MDI state, or while the frame maximizes the active child at startup) the window
	/// state changes of document and floating tool windows are not taken over into their desktop
	/// objects.
	/// </remarks>
	internal static class ENGWindowPlacementHelper
	{
		#region Public methods

		/// <summary>
		/// Set while window state changes are caused by the desktop itself.
		/// </summary>
		internal static bool IgnoreWindowStateChanges
		{
			get{return _ignoreWindowStateChanges;}
			set{_ignoreWindowStateChanges = value;}
		}

		/// <summary>
		/// Tells whether a window state change of a form is to be taken over.
		/// </summary>
		/// <param name="form">The form whose state changed.</param>
		/// <returns>False while changes are ignored or while the form is minimized.</returns>
		internal static bool IsRelevantWindowStateChange(Form form)
		{
			return !_ignoreWindowStateChanges && form.WindowState != FormWindowState.Minimized;
		}

		#endregion

		#region Private fields
		private static bool _ignoreWindowStateChanges;
		#endregion
	}
}
