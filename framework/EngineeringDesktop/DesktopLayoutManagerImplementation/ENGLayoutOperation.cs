namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System.Windows.Forms;

	#region Documentation
	#endregion

	#region ENGLayoutOperation
	/// <summary>
	/// Base class for all layout operation classes.
	/// </summary>
	/// <remarks>
	/// <b>Version:</b> 1.1.000<br></br><br></br>
	/// <b>Project:</b> Engineering Desktop<br></br>
	/// <b>Creation date:</b> 3rd Feb 2004<br></br>
	/// <b>Update date:</b> 13th May 2005<br></br>
	/// <b>Short description:</b> A layout operation stores data, which are needed for a docking or floating operation.<br></br><br></br>
	/// <b>Description:</b><br></br>
	/// During a layout operation, only data which are relevant for the transaction can be changed.
	/// Layout description data of the participating DesktopOjects (for example bounding rectangle)
	/// will only be updated if the corresponding transaction succeeds.
	/// </remarks>
	internal class ENGLayoutOperation
	{
		#region Protected fields

		#endregion

		#region Internal methods and properties
		// Constructor
		/// <summary>Constructor.</summary>
		/// <param name="control">the tool window which should be handled during the operation</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The constructor initializes a new instance of the <b>ENGLayoutOperation</b> class.
		/// </remarks>
		internal ENGLayoutOperation(ENGToolWindowControlHost control)
		{
			// The control is fixed for the lifetime of the operation. Only the context can be
			// replaced after construction, so a different control needs a new operation.
			_control = control;
		}

		// Public access methods
		/// <summary>Gives access to the control of the operation.</summary>
		/// <returns> the control, which should be docked or floated</returns>
		/// <remarks>
		/// <b>Description:</b>
		/// The method gives the control, which was assigned with the transaction of the operation.
		/// </remarks>
		internal ENGToolWindowControlHost Control
		{
			get{return _control;}
		}

		/// <summary>Provide the context of the current docking or floating operation.</summary>
		/// <remarks>
		/// <b>Description:</b>
		/// This property provides the context of the current docking or floating operation.
		/// The context includes the older state temporary settings, which will be after a successfull transaction
		/// become the newer state.
		/// In this state the layout of(from that DesktopObject) can be accessed. After a failed transaction
		/// the last (test)setting state ia rejected and the last valid state of the DesktopObject becomes the
		/// context.
		/// </remarks>
		internal LayoutOperationContext Context
		{
			// Null until a context is assigned. The setter replaces the whole context, so a caller
			// switches state by assigning a new context rather than editing this one.
			get{return _context;}
			set{_context = value;}
		}

		#endregion

		#region Private fields
		/// <summary>
		/// These are protected so derived operations can read them directly. No null check is made,
		/// so a null control is stored as given.
		/// </summary>
		protected ENGToolWindowControlHost _control;
		protected LayoutOperationContext _context;
		#endregion
	}
	#endregion
}
