namespace Callalor.DDP.EngineeringDesktop
{
	using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
	using Callalor.DDP.EngineeringDesktop.FrameWindow;
	using Callalor.DDP.FoundationObjects;

	/// <summary>
	/// The desktop frame manager of an Engineering Desktop frame window. Each desktop (the
	/// default one and each new desktop window) has its own, which knows the id of its desktop.
	/// </summary>
	public class ENGDesktopFrameManager : DFLDesktopFrameManager
	{
		#region attributes

		private string _desktopId = MultiDesktopConstants.DefaultDesktopId;

		#endregion attributes

		#region Instantiating

		/// <summary>
		/// Creates the frame manager of a frame window and registers it as the desktop frame
		/// manager service of the calling thread's desktop.
		/// </summary>
		/// <param name="frameWindow">The frame window.</param>
		public ENGDesktopFrameManager(ENGFrameWindow frameWindow)
			: base(frameWindow)
		{
		}

		#endregion Instantiating

		#region properties

		/// <summary>
		/// The id of the desktop of this frame manager (MultiDesktopConstants.DefaultDesktopId for
		/// the first desktop).
		/// </summary>
		public string DesktopId
		{
			get { return _desktopId; }
			set { _desktopId = value; }
		}

		#endregion properties
	}
}
