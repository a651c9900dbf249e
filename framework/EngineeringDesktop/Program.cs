namespace Callalor.DDP.EngineeringDesktop
{
	using System;

	using Callalor.DDP.EngineeringDesktop.FrameWindow;

	/// <summary>
	/// Start of the Engineering Desktop executable.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			ENGFrameWindow.MainImplementation();
		}
	}
}
