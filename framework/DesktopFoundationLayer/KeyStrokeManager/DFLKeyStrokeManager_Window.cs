using System;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Threading;
using System.Resources;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.Logging.EventSchema;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{	
	#region DFLKeyStrokeInfoWindow class
	/// <summary>
	/// Tastenkuerzel-Information fuer Window-Objekte.
	/// </summary>	
	public class DFLKeyStrokeInfoWindow : DFLKeyStrokeInfo
	{		
		//object the keystroke refers to
		private Window window;
		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager"></param>
		public DFLKeyStrokeInfoWindow(DFLKeyStrokeManager manager) : base(manager)
		{
		}
		#endregion
		#region Properties
		/// <summary>
		/// Returns the Window, this keystroke refers to.
		/// </summary>
		public Window Window
		{
			get {return window;}
		}
		#endregion
		#region public methods
		/// <summary>
		/// aufruf eines windows
		/// </summary>
		/// <returns></returns>
		public override int Fire()
		{
			// Only document and tool windows are opened. A null window or any other type returns
			// 0, and the key passes on.
			if (window != null)
			{
				if(window is DocumentWindow)
				{
					DocumentWindow localWindow = window as DocumentWindow;
					DocumentWindowExecution execObj = new DocumentWindowExecution();
					execObj.DocumentWindow = localWindow;
					execObj.StartCommand();
					if (_keyStroke.FilterKeyStroke)
						return 1;
					return 0;
				}
				if(window is ToolWindow)
				{
					ToolWindow localWindow = window as ToolWindow;
					ToolWindowExecution execObj = new ToolWindowExecution();
					execObj.ToolWindow = localWindow;
					execObj.StartCommand();
					if (_keyStroke.FilterKeyStroke)
						return 1;
					return 0;
				}
			}
			return base.Fire();
		}
		/// <summary>
		/// Stellt die Verbindung zwischen dem Tastenkuerzel und dem Window/Action-Objekt her.
		/// </summary>
		/// <param name="mydesktopObject">Bezeichnet das Window/Action-Objekt, mit der andere Methoden der Tastenkuerzel-Information hantieren sollen.</param>
		public override void SetDesktopObject(DesktopObject mydesktopObject)
		{
			_desktopObject = mydesktopObject;
			window = mydesktopObject as Window;
			// mydesktopObject must be a Window; otherwise the as-cast leaves null.
			id = manager.GetID(window);
			// The window's key at binding time becomes the default.
			defaultKeys = window.Key.Key;
			_keyStroke = window.Key;

			// If another registered info already uses the key, this window's key is cleared to
			// None and the other keeps it. This runs before subscribing, so the reset does not
			// reach keyStroke_KeyChanged.
			DFLKeyStrokeInfo fksInfo = manager.FindKeyStrokeInfo(ActiveKeys, this);
			if (fksInfo != null)
				HandleConflict();
			base.SetDesktopObject(mydesktopObject);
			_keyStroke.KeyChanged += new EventHandler(keyStroke_KeyChanged);
		}
		#endregion
		#region event handler
		/// <summary>
		/// Behandelt das KeyStroke-Objekt <seealso cref="KeyStroke.KeyChanged">KeyChanged</seealso> Event.
		/// </summary>
		private void keyStroke_KeyChanged(object sender, EventArgs e)
		{
			DFLKeyStrokeInfo fksInfo = manager.FindKeyStrokeInfo(ActiveKeys, this);
			if (fksInfo != null)
			{
				// Detached during the reset so that setting None does not re-enter this handler.
				_keyStroke.KeyChanged -= new EventHandler(keyStroke_KeyChanged);
				HandleConflict();
				_keyStroke.KeyChanged += new EventHandler(keyStroke_KeyChanged);
			}
		}
		#endregion

		/// <summary>
		/// Loescht die Verbindung des Tastenkuerzels zum Window-Objekt.
		/// </summary>
		public override void ReleaseDesktopObject()
		{
			if (_keyStroke != null)
				_keyStroke.KeyChanged -= new System.EventHandler(this.keyStroke_KeyChanged);
			_desktopObject = null;
			window = null;
			_keyStroke = null;
			// Unlike action infos, window infos are always removed from the manager on release.
			manager.RemoveKeyStrokeInfo(this);
			base.ReleaseDesktopObject();
		}

		/// <summary>
		/// Setzt das Tastenkuerzel auf 0 zurueck.
		/// </summary>
		public override void ResetKeyStroke()
		{
			if (_keyStroke == null)
				return;
			// Window infos keep no user key, so only the keystroke itself is cleared.
			_keyStroke.Key = System.Windows.Forms.Keys.None;
		}

		#region private methods
		/// <summary>
		/// Behandelt ein gefundenes Tastaturkuerzel-Konflikt zwischen gleichen Window-/Action-Objekt. 
		/// </summary>
		private void HandleConflict()
		{
			//Das aktuelle Tastenkombination loeschen.
			ResetKeyStroke();
		}
		#endregion
	}
	#endregion
	#region DocumentWindowExecution class
	/// <summary>
	/// Represents a KeyStroke execution to be fired
	/// </summary>
	public partial class DocumentWindowExecution : KeyStrokeExecutionBase
	{
		//the document window
		private DocumentWindow _documentWindow;

		/// <summary>
		/// the document window this execution thread points to
		/// </summary>
		public DocumentWindow DocumentWindow
		{
			set {_documentWindow = value;}
		}

		/// <summary>
		/// starts the enclosed document window execution
		/// </summary>
		public void StartCommand()
		{
			// With no frame control available, nothing is queued and the window is not opened.
			if (ExecutionControl != null)
			{
				System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteCommand), MultiDesktopServiceInstancesManager.GenerateIdForChildThread());
			}
		}
	}
	#endregion

	#region ToolWindowExecution class
	/// <summary>
	/// Represents a KeyStroke execution Thread to be fired
	/// </summary>
	public partial class ToolWindowExecution : KeyStrokeExecutionBase
	{
		//the tool window
		private ToolWindow _toolWindow;

		/// <summary>
		/// the tool window this execution thread points to
		/// </summary>
		public ToolWindow ToolWindow
		{
			set {_toolWindow = value;}
		}
		
		/// <summary>
		/// starts the enclosed tool window execution
		/// </summary>
		public void StartCommand()
		{
			if (ExecutionControl != null)
			{
				System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteCommand), MultiDesktopServiceInstancesManager.GenerateIdForChildThread());
			}
		}
	}
	#endregion
}
