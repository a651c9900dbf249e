/*
 * Handles exceptions raised on a Windows Forms thread by passing them to the desktop frame manager
 * service when one is registered, or to ExceptionReport otherwise.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.Descriptions;

namespace Callalor.DDP.DesktopFoundationLayer.FrameWindow
{
	/// <summary>
	/// This class implements the thread's excpetion handler of the DPP thread.
	/// </summary>
	public class DDPThreadExceptionHandler
	{
		public void DPPThreadExceptionEventHandler(object sender, ThreadExceptionEventArgs args)
		{
			// The cast throws if the service is not an IDesktopFrameManager; a null result passes
			// the cast.
			IDesktopFrameManager dfm = (IDesktopFrameManager)ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID);
			if (dfm != null)
				dfm.HandleUnhandledException(args.Exception, false);
			else
				ExceptionReport.DoReport(args.Exception);
		}
	}
}
