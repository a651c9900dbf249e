/*
 * Opens a document window or shows a tool window from a worker callback by marshalling the work
 * onto the thread that owns ExecutionControl. Each ExecuteCommand attaches the child thread id
 * from its state for the call's duration and reports any failure instead of letting it escape.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{
	#region DocumentWindowExecution class
	public partial class DocumentWindowExecution
	{
		/// <summary>
		/// Opens the document window on the thread of the frame (a window already open is made
		/// the active document).
		/// </summary>
		private void ExecuteCommand(object stateInfo)
		{
			// State that is not a string yields a null id, which is still attached and detached.
			string childThreadId = stateInfo as string;
			try
			{
				MultiDesktopServiceInstancesManager.AttachChildThreadId(childThreadId);
				if (_documentWindow != null)
				{
					// Invoke blocks until OpenDocumentWindow has run on the control's thread, so
					// the detach in finally happens only after the window work ends.
					ExecutionControl.Invoke(new MethodInvoker(this.OpenDocumentWindow));
				}
			}
			catch (Exception ex)
			{
				// Control.Invoke rethrows exceptions from the invoked method here, so those are
				// reported too.
				ExceptionReport.DoReport(ex);
			}
			finally
			{
				// Runs on success or failure, so every attach is paired with a detach.
				MultiDesktopServiceInstancesManager.DetachChildThreadId(childThreadId);
			}
		}

		private void OpenDocumentWindow()
		{
			if (!_documentWindow.Opened)
			{
				_documentWindow.Opened = true;
			}
			IDocumentWindowManager documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			// Without the document window manager service, the window is opened but not made
			// active.
			if (documentWindowManager != null && _documentWindow.Opened)
			{
				documentWindowManager.ActiveDocument = _documentWindow;
			}
		}
	}
	#endregion

	#region ToolWindowExecution class
	public partial class ToolWindowExecution
	{
		/// <summary>
		/// Shows the tool window on the thread of the frame.
		/// </summary>
		private void ExecuteCommand(object stateInfo)
		{
			string childThreadId = stateInfo as string;
			try
			{
				MultiDesktopServiceInstancesManager.AttachChildThreadId(childThreadId);
				if (_toolWindow != null)
				{
					ExecutionControl.Invoke(new MethodInvoker(this.ShowToolWindow));
				}
			}
			catch (Exception ex)
			{
				ExceptionReport.DoReport(ex);
			}
			finally
			{
				MultiDesktopServiceInstancesManager.DetachChildThreadId(childThreadId);
			}
		}

		private void ShowToolWindow()
		{
			_toolWindow.Visible = true;
		}
	}
	#endregion
}
