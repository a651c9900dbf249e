namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System.Drawing;
	using Syncfusion.Windows.Forms.Tools;

	#region LayoutOperationContext
	/// <summary>
	/// The state of a tool window before a docking or floating operation.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// A layout operation changes only its own data. The context keeps the state the tool window had
	/// before the operation, so that a failed operation can return to it.
	/// </remarks>
	internal class LayoutOperationContext
	{
		#region Internal methods and properties

		/// <summary>Constructor.</summary>
		/// <param name="floating">True if the tool window was floating.</param>
		/// <param name="dockStyle">The dock style the tool window had.</param>
		/// <param name="floatingBounds">The bounds of the floating window (empty when docked).</param>
		/// <param name="visible">True if the tool window was shown.</param>
		internal LayoutOperationContext(bool floating, DockingStyle dockStyle, Rectangle floatingBounds, bool visible)
		{
			_floating = floating;
			_dockStyle = dockStyle;
			_floatingBounds = floatingBounds;
			_visible = visible;
		}

		/// <summary>True if the tool window was floating.</summary>
		internal bool Floating
		{
			get{return _floating;}
		}

		/// <summary>The dock style the tool window had.</summary>
		internal DockingStyle DockStyle
		{
			get{return _dockStyle;}
		}

		/// <summary>The bounds of the floating window.</summary>
		internal Rectangle FloatingBounds
		{
			get{return _floatingBounds;}
		}

		/// <summary>True if the tool window was shown.</summary>
		internal bool Visible
		{
			get{return _visible;}
		}

		#endregion

		#region Private fields
		private readonly bool _floating;
		private readonly DockingStyle _dockStyle;
		private readonly Rectangle _floatingBounds;
		private readonly bool _visible;
		#endregion
	}
	#endregion
}
