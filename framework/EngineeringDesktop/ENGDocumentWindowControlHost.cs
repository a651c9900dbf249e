using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// The MDI child form that shows a document window of the Engineering Desktop.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The form hosts the control that the document window's hosted control description creates.
	/// In simple MDI it is an MDI child of the frame window; in tabbed MDI the tabbed MDI manager
	/// shows it in a tab. Activation, resizing and closing by the user are handed to the window
	/// manager, which asks the document window before the form closes.
	/// </remarks>
	public class ENGDocumentWindowControlHost : Form
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="documentWindow">The document window shown by the form.</param>
		/// <param name="windowManager">The window manager of the desktop.</param>
		public ENGDocumentWindowControlHost(ENGDocumentWindow documentWindow, ENGWindowManager windowManager)
		{
			_documentWindow = documentWindow;
			_windowManager = windowManager;

			SuspendLayout();
			// The name is stable over restarts, so the tabbed MDI manager can store tab groups by it.
			Name = string.IsNullOrEmpty(documentWindow.GUID) ? documentWindow.Name : documentWindow.GUID;
			Text = GetTitle(documentWindow);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.WindowsDefaultLocation;
			if (!documentWindow.Size.IsEmpty)
			{
				Size = documentWindow.Size;
			}
			_hostedControl = CreateHostedControl(documentWindow);
			if (_hostedControl != null)
			{
				_hostedControl.Dock = DockStyle.Fill;
				Controls.Add(_hostedControl);
			}
			ResumeLayout(false);
		}

		/// <summary>
		/// The document window shown by the form.
		/// </summary>
		public ENGDocumentWindow DocumentWindow
		{
			get{return _documentWindow;}
		}

		/// <summary>
		/// The hosted control; null when the description created none.
		/// </summary>
		public Control HostedControl
		{
			get{return _hostedControl;}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Creates the control described by the hosted control description of a window. A failing
		/// description is reported and no control is created, so the window still opens.
		/// </summary>
		/// <param name="window">The window whose hosted control is created.</param>
		/// <returns>The created control, or null.</returns>
		internal static Control CreateHostedControl(Window window)
		{
			HostedControlDescription description = window.WindowHostedControl.Reference as HostedControlDescription;
			if (description == null)
			{
				return null;
			}
			try
			{
				Control control = description.CreateControl();
				// A web page navigates to its URI once its browser exists (as in DFLControlHost).
				DFLHostedURIDescription uriDescription = description as DFLHostedURIDescription;
				if (uriDescription != null)
				{
					uriDescription.Refresh();
				}
				return control;
			}
			catch (Exception exception)
			{
				ExceptionReport.DoReport(exception);
				return null;
			}
		}

		/// <summary>
		/// Gives the title text of a window; the window name when it has no title.
		/// </summary>
		internal static string GetTitle(Window window)
		{
			string title = window.Title.Text;
			return string.IsNullOrEmpty(title) ? window.Name : title;
		}

		/// <summary>
		/// Closes the form without asking the document window (the window manager already did).
		/// </summary>
		internal void CloseByManager()
		{
			_closingByManager = true;
			Close();
			// A form that has no handle yet is not disposed by Close.
			if (!IsDisposed)
			{
				Dispose();
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// A close by the user is asked through the window manager; a veto keeps the form open.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// When the frame closes, it asks all documents itself (CanDocumentsClose).
			if (e.Cancel || _closingByManager || _windowManager == null || e.CloseReason == CloseReason.MdiFormClosing)
			{
				return;
			}
			if (!_windowManager.QueryCloseDocumentWindow(_documentWindow, e.CloseReason == CloseReason.ApplicationExitCall))
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The form is gone: the window manager closes the document window.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (!_closingByManager && _windowManager != null)
			{
				_closingByManager = true;
				_windowManager.OnDocumentHostClosed(this);
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (_windowManager != null)
			{
				_windowManager.OnDocumentHostActivated(this);
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (_windowManager != null)
			{
				_windowManager.OnDocumentHostActivated(this);
			}
		}

		/// <summary>
		/// In simple MDI, Ctrl+Tab and Ctrl+Shift+Tab go through the documents as in tabbed MDI
		/// (the window manager activates the next or previous one), not through Mono's own MDI
		/// switching.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (_windowManager != null && keyData == (Keys.Control | Keys.Tab))
			{
				_windowManager.ActivateNextWindow();
				return true;
			}
			if (_windowManager != null && keyData == (Keys.Control | Keys.Shift | Keys.Tab))
			{
				_windowManager.ActivatePreviousWindow();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (_documentWindow != null && _windowManager != null && ENGWindowPlacementHelper.IsRelevantWindowStateChange(this))
			{
				_documentWindow.OnHostResized();
			}
		}

		#endregion

		#region Private fields
		private readonly ENGDocumentWindow _documentWindow;
		private readonly ENGWindowManager _windowManager;
		private readonly Control _hostedControl;
		private bool _closingByManager;
		#endregion
	}
}
