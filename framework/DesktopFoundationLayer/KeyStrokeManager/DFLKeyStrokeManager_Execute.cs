using System;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Persist;
using Callalor.DDP.FoundationObjects.Services;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{
	#region KeyStrokeExecutionBase class
	/// <summary>
	/// Basisklasse fuer die Ausfuehrung eines Tastenkuerzels im Thread des Hauptfensters.
	/// </summary>	
	public abstract class KeyStrokeExecutionBase
	{
		#region private variables
		private IDesktopFrameManager _desktopFrameManager = null;
		private System.Windows.Forms.Control _executionControl = null;
		#endregion

		#region Properties
		/// <summary>
		/// the control of the desktop frame, on whose thread the execution is invoked
		/// </summary>
		protected System.Windows.Forms.Control ExecutionControl
		{
			// Resolved lazily from the frame manager service's window handle. While that is
			// unavailable the property stays null and is retried on each access; StartCommand then
			// queues nothing.
			get
			{
				if (_executionControl == null)
				{
					if (_desktopFrameManager == null)
					{
						_desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
						
						if (_desktopFrameManager != null)
						{
							_executionControl = Control.FromHandle(_desktopFrameManager.Hwnd);
						}
					}
					else
					{
						_executionControl = Control.FromHandle(_desktopFrameManager.Hwnd);
					}
				}
				return _executionControl;
			}
		}
		#endregion
	}
	#endregion

	#region DFLKeyStrokeInfoAction class
	/// <summary>
	/// keystrokeinfo for actions
	/// </summary>
	public class DFLKeyStrokeInfoAction : DFLKeyStrokeInfo   
	{	
		//the object this keystroke refers to
		protected Action action;
		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager"></param>
		public DFLKeyStrokeInfoAction(DFLKeyStrokeManager manager) : base(manager)
		{
		}
		#endregion	
		#region Properties
		/// <summary>
		/// Returns the Action, this keystroke refers to.
		/// </summary>
		public Action Action
		{
			get {return action;}
		}
		#endregion
		#region public methods
		/// <summary>
		/// fire the keystrokeinfo and return if it was filtered
		/// </summary>
		/// <returns></returns>
		public override int Fire()
		{
			// The model's own action types are live types too (e.g. ToggleStateAction), so the
			// type test includes them (IsSubclassOf left them out). Anything not handled,
			// including disabled actions, ends in the base and returns 0.
			if (action is CommandAction)
			{
				CommandActionImpl localCommandAction = action as CommandActionImpl;
				if (localCommandAction != null && localCommandAction.Enabled)
				{
					CommandActionExecution execObj = new CommandActionExecution();
					execObj.CommandAction = localCommandAction;
					// This only queues the work, so Fire returns before the command runs. A return
					// of 1 tells the caller to swallow the key message, 0 to pass it on.
					execObj.StartCommand();
					if (_keyStroke.FilterKeyStroke)
						return 1;
					return 0;
				}
			}

			if (action is ToggleStateAction)
			{
				ToggleStateAction localToggleStateAction = action as ToggleStateAction;
				if (localToggleStateAction != null && localToggleStateAction.Enabled)
				{
					ToggleStateActionExecution execObj = new ToggleStateActionExecution();
					execObj.ToggleStateAction = localToggleStateAction;
					execObj.StartCommand();
					if (_keyStroke.FilterKeyStroke)
						return 1;
					return 0;
				}
			}			

			return base.Fire();
		}		
		/// <summary>
		/// Hilfsmethode.
		/// </summary>
		/// <param name="node"></param>
		public override void SetXml(Callalor.DDP.XmlDoc.Xml node)
		{
			// Absent or empty attributes keep the current values; "key" holds the user override
			// written by GetXml.
			if (node.GetAttrValue("id") != String.Empty)
				id = node.GetAttrValue("id");
			if (node.GetAttrValue("default") != String.Empty)
				defaultKeys = ConvertStringToKeys(node.GetAttrValue("default"));
			if (node.GetAttrValue("key") != String.Empty)
				userDefinedKeys = ConvertStringToKeys(node.GetAttrValue("key"));
			base.SetXml (node);
		}
        
		/// <summary>
		/// Stellt die Verbindung zwischen dem Tastenkuerzel und dem Window/Action-Objekt her.
		/// </summary>
		/// <param name="mydesktopObject">Bezeichnet das Window/Action-Objekt, mit der andere Methoden der Tastenkuerzel-Information hantieren sollen.</param>
		public override void SetDesktopObject(DesktopObject mydesktopObject)
		{
			_desktopObject = mydesktopObject;
			action = mydesktopObject as Action;
			System.Diagnostics.Trace.Assert(action != null);
			if (action == null)
				return;
			// An id read from configuration must equal the manager's id for this action.
			if (id == String.Empty)
				id = manager.GetID(action);
			else
				System.Diagnostics.Trace.Assert(id.Equals(manager.GetID(action)));
			// The action must be a command or toggle action; for any other type _keyStroke is null
			// after this call.
			GetActionKeyStroke(action);
			// The action's key at binding time becomes the default, and a loaded override is
			// applied on top. Example: action Ctrl+S with saved key F5 gives default Ctrl+S and
			// active F5.
			defaultKeys = _keyStroke.Key;
			if (userDefinedKeys != System.Windows.Forms.Keys.NoName)
				_keyStroke.Key = userDefinedKeys;
			else
				userDefinedKeys = _keyStroke.Key;
			// Subscribing only after the override is set keeps this assignment out of
			// keyStroke_KeyChanged. The flag lets ResetKeyStroke detach and reattach only when
			// subscribed.
			eventHandlerActive = true;
			_keyStroke.KeyChanged += new EventHandler(keyStroke_KeyChanged);
			base.SetDesktopObject(mydesktopObject);
		}
        		
		/// <summary>
		/// write changed keystrokes to xml format
		/// </summary>
		/// <param name="writer"></param>
		public override void GetXml(System.Xml.XmlTextWriter writer)
		{
			//only if it differs from the default keystroke, the keystroke should be saved
			if (userDefinedKeys == defaultKeys ||
				(userDefinedKeys == System.Windows.Forms.Keys.NoName &&
				 defaultKeys == System.Windows.Forms.Keys.None))
				return;
			// Reached only when the user key differs from the default and is not the NoName/None
			// pair, which both mean no shortcut.
			writer.WriteStartElement("Action");
			writer.WriteAttributeString("id", id);
			// NoName is written as "Null", which ConvertStringToKeys reads back as NoName.
			if (userDefinedKeys == System.Windows.Forms.Keys.NoName)
				writer.WriteAttributeString("key", "Null");
			else
				writer.WriteAttributeString("key", userDefinedKeys.ToString());
			writer.WriteAttributeString("default", defaultKeys.ToString());
			writer.WriteEndElement();
		}
		/// <summary>
		/// Loescht die Verbindung des Tastenkuerzels zum Window/Action-Objekt.
		/// </summary>
		/// <remarks>List of actions:
		/// <list type="bullet">
		/// <item>
		/// Falls das Tastenkuerzel wieder auf den Default gesetzt wurde, muss das DFLKeyStroke-Object wieder aus der Liste der DFLKeyStrokeInfo-Objekten des DFLKeyStrokeManagers entfernt werden.
		/// </item>
		/// <item>Aufruf der Methode des Base-Objektes.</item>
		/// </list>
		/// </remarks>
		public override void ReleaseDesktopObject()
		{
			// An info holding a real user override stays in the manager's list; one at NoName or
			// equal to the default is removed.
			bool remove = true;
			if (userDefinedKeys != System.Windows.Forms.Keys.NoName && userDefinedKeys != defaultKeys)
				remove = false;
			_desktopObject = null;
			_keyStroke.KeyChanged -= new EventHandler(keyStroke_KeyChanged);
			_keyStroke = null;
			action = null;
			if (remove)
				manager.RemoveKeyStrokeInfo(this);
			base.ReleaseDesktopObject();
		}
		/// <summary>
		/// Setzt das Tastenkuerzel auf 0 zurueck, behandelt dabei allerdings das KeyChanged Event gesondert !
		/// </summary>
		public override void ResetKeyStroke()
		{
			if (_keyStroke == null)
				return;

			if (eventHandlerActive)
				_keyStroke.KeyChanged -= new System.EventHandler(keyStroke_KeyChanged);
			// The handler is detached so that setting None does not overwrite userDefinedKeys.
			// Example: default Ctrl+S and current Ctrl+S gives NoName; current F5 gives None.
			userDefinedKeys = (_keyStroke.Key == defaultKeys) ? System.Windows.Forms.Keys.NoName : System.Windows.Forms.Keys.None;
			_keyStroke.Key = System.Windows.Forms.Keys.None;
			if (eventHandlerActive)
				_keyStroke.KeyChanged += new EventHandler(keyStroke_KeyChanged);
		}
		#endregion
		#region private methods
		private bool eventHandlerActive = false;
		/// <summary>
		/// Ermittelt das zur Action zugehoerige KeyStroke-Object.
		/// </summary>
		/// <remarks>List of actions:
		/// <list type="bullet">
		/// <item>Handelt es sich um eine CommandAction oder ToggleStateAction, holen wir das KeyStroke-Objekt mit action.Key.</item>
		/// </list>
		/// </remarks>
		private void GetActionKeyStroke(Action action)
		{
			if (action is CommandAction)
			{
				CommandAction commandAction = (CommandAction)action;
				_keyStroke = commandAction.Key;
			}
			else if (action is ToggleStateAction)
			{
				ToggleStateAction switchAction = (ToggleStateAction)action;
				_keyStroke = switchAction.Key;
			}
			else
			{
				_keyStroke = null;
			}
		}
		#endregion
		#region event handler
		/// <summary>
		/// Wird von <see cref="KeyStroke.KeyChanged">KeyChanged</see> Event vom Window-/Action-Objekt aufgerufen, um das userdefinedKeys Feld zu aktualisieren.
		/// </summary>
		/// <remarks>List of actions:
		/// <list type="bullet">
		/// <item>userDefinedKeys Feld aktualisieren.</item>
		/// </list>
		/// </remarks>
		private void keyStroke_KeyChanged(object sender, EventArgs e)
		{
			// Keeps userDefinedKeys in step with changes made to the keystroke elsewhere, e.g. in
			// the shortcut dialog.
			userDefinedKeys = _keyStroke.Key;
		}
		#endregion

	}
	#endregion

	#region CommandActionExecution class
	/// <summary>
	/// Represents a key stroke execution to be fired
	/// </summary>
	public class CommandActionExecution : KeyStrokeExecutionBase
	{
		/// <summary>
		/// the command action
		/// </summary>
		private CommandActionImpl _commandAction;

		/// <summary>
		/// the command action this execution thread points to
		/// </summary>
		public CommandActionImpl CommandAction
		{
			set {_commandAction = value;}
		}


		/// <summary>
		/// starts the enclosed action
		/// </summary>
		public void StartCommand()
		{
			if (ExecutionControl != null)
			{
				// The id is generated on the firing thread and attached to the pool thread for the
				// duration of the call.
				System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteCommand), MultiDesktopServiceInstancesManager.GenerateIdForChildThread());
			}
		}
		/// <summary>
		/// executes the command action
		/// </summary>
		/// <param name="stateInfo"></param>
		private void ExecuteCommand(object stateInfo)
		{
			string childThreadId = stateInfo as string;
			try
			{
				MultiDesktopServiceInstancesManager.AttachChildThreadId(childThreadId);
				if (_commandAction != null)
				{
					// Invoke blocks until each delegate finishes on the UI thread, so the command
					// completes before its click event fires.
					ExecutionControl.Invoke(new MethodInvoker(_commandAction.ExecuteCommand));
					ExecutionControl.Invoke(new MethodInvoker(_commandAction.FireClickEvent));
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
	}
	#endregion

	#region ToggelStateActionExecution class
	/// <summary>
	/// Represents a key stroke execution to be fired
	/// </summary>
	public class ToggleStateActionExecution : KeyStrokeExecutionBase
	{
		/// <summary>
		/// the toggle state action
		/// </summary>
		private ToggleStateAction _toggleStateAction;

		/// <summary>
		/// the toggle state action this execution thread points to
		/// </summary>
		public ToggleStateAction ToggleStateAction
		{
			set {_toggleStateAction = value;}
		}

		/// <summary>
		/// starts the enclosed action
		/// </summary>
		public void StartCommand()
		{
			if (ExecutionControl != null)
			{
				System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteCommand), MultiDesktopServiceInstancesManager.GenerateIdForChildThread());
			}
		}
		/// <summary>
		/// toggles the state of the toggle state action
		/// </summary>
		private void ExecuteCommand(object stateInfo)
		{
			string childThreadId = stateInfo as string;
			try
			{
				MultiDesktopServiceInstancesManager.AttachChildThreadId(childThreadId);
				if (_toggleStateAction != null)
				{
					// CurrentState is read on the UI thread too, so two quick presses toggle twice.
					ExecutionControl.Invoke(new MethodInvoker(this.ToggleCurrentState));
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

		private void ToggleCurrentState()
		{
			_toggleStateAction.SetCurrentState(!_toggleStateAction.CurrentState);
		}

		#region delegates
		public delegate void SetCurrentStateDelegate(bool state);
		#endregion
	}
	#endregion
}
