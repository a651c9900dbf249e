namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using Syncfusion.Windows.Forms.Tools;
  
	#region Documentation
	#endregion


	#region ENGDockLayoutOperation
	/// <summary>
	/// Class which holds all settings for one docking operation.
	/// </summary>
	/// <remarks>
	/// <b>Version:</b> 1.1.000<br></br><br></br>
	/// <b>Project:</b> Engineering Desktop<br></br>
	/// <b>Creation date:</b> 3rd Feb 2004<br></br>
	/// <b>Update date:</b> 10th May 2005<br></br>
	/// <b>Short description:</b> A instance of the class holds the data which are needed to dock a tool window.<br></br><br></br>
	/// <b>Description:</b>
	/// In case of docking the arguments needed for a log from 
	/// <ul>
	/// <li>a floating state</li>
	/// <li>a tabbed state</li>
	/// <li>a docked state</li>
	/// </ul>
	/// </remarks>
	internal class ENGDockLayoutOperation : ENGLayoutOperation
	{
		#region Protected members
		protected ENGToolWindowControlHost _parent;
		protected DockingStyle _dockStyle;
		/// <summary>
		/// Size is taken as given, with no range check, so zero or negative values are stored
		/// unchanged.
		/// </summary>
		protected int _size;

		#endregion

		#region Public methods

		// Constructor
		/// <summary>Constructor.</summary>
		/// <param name="control">the tool window which should be handled during the operation</param>
		/// <param name="parent">the parent control in the dokc tree, the control should be docked to </param>
		/// <param name="dockStyle">definition of the dock target</param>
		/// <param name="size">the initial size, the control should get</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The constructor initializes a new instance of the <b>ENGDockLayoutOperation</b> class.
		/// </remarks>
		public ENGDockLayoutOperation(ENGToolWindowControlHost control, ENGToolWindowControlHost parent, DockingStyle dockStyle, int size) :
			base (control)
		{
			// Parent and dock style are fixed once constructed. Only Size can be changed
			// afterwards.
			_parent = parent;
			_dockStyle = dockStyle;
			_size = size;
		}


		// Public access methods
		/// <summary>
		/// Gives access to the parent of an operation.
		/// </summary>
		/// <returns>the parent control in the dock tree of the assigned control</returns>
		/// <remarks>
		/// <b>Description:</b>
		/// The method gives the parent control, which was assigned with the transaction of the operation.
		/// </remarks>
		internal ENGToolWindowControlHost Parent
		{
			get{return _parent;}
		}

		/// <summary>Gives access to the dock target.</summary>
		/// <returns>Dock target</returns>
		/// <remarks>
		/// <b>Description:</b>
		/// The method gives the dock target, which was assigned with the transaction of the operation.
		/// </remarks>
		internal DockingStyle DockStyle
		{
			get{return _dockStyle;}
		}

		/// <summary>Gives the size.</summary>
		/// <remarks>
		/// <b>Description:</b>
		/// The method gives the size, which was assigned with the transaction of the operation.
		/// </remarks>
		internal int Size
		{
			get{return _size;}
			// This is the only settable value of the operation, so the requested size can be
			// adjusted without rebuilding the operation.
			set{_size = value;}
		}
		#endregion
  }
  #endregion
}
