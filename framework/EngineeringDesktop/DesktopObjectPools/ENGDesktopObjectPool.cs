namespace Callalor.DDP.EngineeringDesktop.DesktopObjectPools
{
	using System;

	using Callalor.DDP.FoundationObjects.Exceptions;
	using Callalor.DDP.FoundationObjects;

	using Callalor.DDP.SharedMemory;
	using Callalor.DDP.BaseUtils;

	using Callalor.DDP.InternalInterfaces.DesktopObjectPools;

	using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPools;
	using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;



	#region Documentation
	#endregion


	#region STSDesktopObjectPool
	/// <summary>
	/// Pool for desktop objects of the engineering desktop.
	/// </summary>
	/// <remarks>
	/// <b>Version:</b> 1.0.000<br></br><br></br>
	/// <b>Creation date:</b> 25th September 2004<br></br>
	/// <b>Update date:</b> 12th July 2005<br></br>
	/// <b>Short description:</b> A instance of the class manages the desktop objects of the engineering desktop.<br></br><br></br>
	/// <b>Description:</b>
	/// This class inherits directly from <see cref="DFLDesktopObjectPool"/>. Its purpose is to provide a desktop object pool
	/// for the engineering desktop, just in case there should be special functionalities added to the engineering desktop
	/// which have not to be available for the generic desktop. Currently there are none (end july 2005).
	/// </remarks>

	public class ENGDesktopObjectPool : DFLDesktopObjectPool
	{
		#region Internal methods and properties

		/// <summary>
		/// Default Constructor.
		/// </summary>
		/// <remarks>
		/// <b>Description:</b>
		/// The constructor initializes a new instance of the <b>ENGDesktopObjectPool</b> class.
		/// </remarks>
		internal protected ENGDesktopObjectPool()
		{
		}

		#endregion
	}
	#endregion
}
