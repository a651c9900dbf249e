namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System.Windows.Forms;
	using System.Drawing;

	#region Documentation
	#endregion

	#region ENGFloatLayoutOperation
	/// <summary>
	/// Class which holds all setting for one floating operation.
	/// </summary>
	/// <remarks>
	/// <b>Version:</b> 1.1.000<br></br><br></br>
	/// <b>Project:</b> Engineering Desktop<br></br>
	/// <b>Creation date:</b> 3rd Feb 2004<br></br>
	/// <b>Update date:</b> 13th May 2005<br></br>
	/// <b>Short description:</b> A instance of the class holds the data which are needed to float a tool window.<br></br><br></br>
	/// <b>Description:</b>
	/// In case of floating the arguments needed for a log from 
	/// <ul>
	/// <li>a docked state</li>
	/// </ul>
	/// </remarks>
	internal class ENGFloatLayoutOperation : ENGLayoutOperation
	{
		#region Protected fields
		protected Rectangle _rect;
		#endregion

		#region Internal methods and properties

		// Constructor
		/// <summary>Constructor.</summary>
		/// <param name="control">the tool window which should be handled during the operation</param>
		/// <param name="rect">rectangle to float </param>
		/// <remarks>
		/// <b>Description:</b>
		/// The constructor initializes a new instance of the <b>ENGFloatLayoutOperation</b> class.
		/// </remarks>
		public ENGFloatLayoutOperation(ENGToolWindowControlHost control, Rectangle rect) :
			base (control)
		{
			// Rectangle is a struct and is stored by value, so later changes to the caller's
			// rectangle do not reach the operation.
			_rect = rect;
		}

		// Public access methods



		/// <summary>Gives access to the floating rectangle of the operation.</summary>
		/// <returns>Floating rectangle </returns>
		/// <remarks>
		/// <b>Description:</b>
		/// The method gives the floating rectangle, which was assigned with the transaction of the operation.
		/// </remarks>
		internal Rectangle Rect
		{
			// There is no setter, so a different floating rectangle needs a new operation
			// instance.
			get{return _rect;}
		}

		#endregion
  }
  #endregion
}
