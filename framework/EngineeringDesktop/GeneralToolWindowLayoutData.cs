using System.Drawing;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Stores general layout data of a tool window.
	/// </summary>
	/// <remarks>
	/// This class is just a data holder class. Therefore the elements are public.
	/// The direct access is only used by the corresponding tool window classses.
	/// </remarks>
	internal class GeneralToolWindowLayoutData
	{
		public Rectangle WorkingArea
		{
			get{return _workingArea;}
			set{_workingArea = value;}
		}

		/// <summary>
		/// Starts as Rectangle.Empty until a working area is assigned; the property and direct
		/// access share this one field.
		/// </summary>
		public Rectangle _workingArea = Rectangle.Empty;

	}

}
