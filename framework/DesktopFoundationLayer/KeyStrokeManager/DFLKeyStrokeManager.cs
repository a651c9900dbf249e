using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.XmlDoc;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopFoundationLayer.KeyboardHook;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{
	/// <summary>
	/// Manages the key strokes of the actions and windows of a desktop: listens to the keyboard
	/// hook and fires the DFLKeyStrokeInfo whose keys were pressed, and keeps the user's own keys
	/// of the actions in the persistence.
	/// </summary>
	public class DFLKeyStrokeManager : IKeyStrokeManager
	{
		#region private members
		/// <summary>
		/// Persistence key of the user's key strokes: &lt;KeyStrokes&gt; with one
		/// &lt;Action id key default/&gt; per changed action key.
		/// </summary>
		private const string PersistenceKey = "{5B0C34A7-0B2F-4C8E-A1E3-6C2D9F4B7A10}";

		private readonly DFLKeyboardHook _keyboardHook;
		private readonly DFLFrameWindow _frameWindow;
		private readonly List<DFLKeyStrokeInfo> _keyStrokeInfos = new List<DFLKeyStrokeInfo>();
		private readonly object _lock = new object();
		#endregion

		#region construction
		/// <summary>
		/// Creates the manager for the keyboard hook of the frame and registers the key stroke
		/// manager service.
		/// </summary>
		public DFLKeyStrokeManager(DFLKeyboardHook keyboardHook, DFLFrameWindow frameWindow)
		{
			_keyboardHook = keyboardHook;
			_frameWindow = frameWindow;
			ServiceManager.GetInstance().RegisterService(KeyStrokeManagerService.GUID, this);
		}
		#endregion

		#region public methods
		/// <summary>
		/// Starts listening to the keyboard of the frame's thread.
		/// </summary>
		public void Initialize()
		{
			if (_keyboardHook != null)
			{
				_keyboardHook.NotifyKeyDown += new Callalor.DDP.BaseUtils.NativeImplementation.NativeAPI.HookProc(this.KeyboardHook_NotifyKeyDown);
				_keyboardHook.SetHook();
			}
		}

		/// <summary>
		/// Loads the user's key strokes from the persistence. They are applied when their actions
		/// register.
		/// </summary>
		public void LoadKeyInfo()
		{
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager == null)
			{
				return;
			}
			string xml = persistenceManager.RestoreXMLInfo(PersistenceKey);
			if (string.IsNullOrEmpty(xml))
			{
				return;
			}
			XmlDocument keyStrokes = new XmlDocument();
			keyStrokes.LoadXml(xml);
			lock (_lock)
			{
				foreach (XmlNode node in keyStrokes.DocumentElement.SelectNodes("Action"))
				{
					Xml actionNode = new Xml();
					actionNode.LoadXml(node.OuterXml);
					DFLKeyStrokeInfoAction info = new DFLKeyStrokeInfoAction(this);
					info.SetXml(actionNode);
					if (info.Id != string.Empty && FindById(info.Id) == null)
					{
						_keyStrokeInfos.Add(info);
					}
				}
			}
		}

		/// <summary>
		/// Writes the user's key strokes of the actions to the persistence.
		/// </summary>
		public void SaveKeyInfo()
		{
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager == null)
			{
				return;
			}
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(stringWriter);
			writer.WriteStartElement("KeyStrokes");
			lock (_lock)
			{
				foreach (DFLKeyStrokeInfo info in _keyStrokeInfos)
				{
					info.GetXml(writer);
				}
			}
			writer.WriteEndElement();
			writer.Flush();
			persistenceManager.SaveXMLInfo(PersistenceKey, stringWriter.ToString());
		}

		/// <summary>
		/// Returns the info other than <paramref name="exclude"/> whose active keys are the given
		/// keys; null when there is none (or the keys are no key stroke).
		/// </summary>
		public DFLKeyStrokeInfo FindKeyStrokeInfo(Keys keys, DFLKeyStrokeInfo exclude)
		{
			if (keys == Keys.None || keys == Keys.NoName)
			{
				return null;
			}
			lock (_lock)
			{
				foreach (DFLKeyStrokeInfo info in _keyStrokeInfos)
				{
					if (info != exclude && info.DesktopObject != null && info.ActiveKeys == keys)
					{
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the info other than <paramref name="exclude"/> whose default keys are the given
		/// keys; null when there is none.
		/// </summary>
		public DFLKeyStrokeInfo FindKeyStrokeInfoDefaultKeys(Keys keys, DFLKeyStrokeInfo exclude)
		{
			lock (_lock)
			{
				foreach (DFLKeyStrokeInfo info in _keyStrokeInfos)
				{
					if (info != exclude && info.DesktopObject != null && info.DefaultKeys == keys)
					{
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The key stroke id of an action: "Action:" and its GUID, or its access path when it has
		/// no GUID.
		/// </summary>
		public string GetID(Action action)
		{
			return "Action:" + GetObjectId(action);
		}

		/// <summary>
		/// The key stroke id of a window: "Window:" and its GUID, or its access path.
		/// </summary>
		public string GetID(Window window)
		{
			return "Window:" + GetObjectId(window);
		}

		/// <summary>
		/// Traces a warning that two desktop objects have the same default keys.
		/// </summary>
		public void LogDuplicateDefaultWarning(DesktopObject first, DesktopObject second, Keys keys)
		{
			System.Diagnostics.Trace.TraceWarning("The key stroke {0} is the default of both '{1}' and '{2}'.",
				keys, (first != null) ? first.Name : string.Empty, (second != null) ? second.Name : string.Empty);
		}

		/// <summary>
		/// Removes an info from the manager.
		/// </summary>
		public void RemoveKeyStrokeInfo(DFLKeyStrokeInfo info)
		{
			lock (_lock)
			{
				_keyStrokeInfos.Remove(info);
			}
		}
		#endregion

		#region IKeyStrokeManager
		/// <summary>
		/// Registers the key stroke of a command or toggle action, a document window or a tool
		/// window. A user key loaded for the action is applied to it.
		/// </summary>
		public void RegisterKeyStroke(DesktopObject desktopObject)
		{
			Action action = desktopObject as Action;
			if (action != null)
			{
				if (!(action is CommandAction) && !(action is ToggleStateAction))
				{
					return;
				}
				DFLKeyStrokeInfo info;
				lock (_lock)
				{
					info = FindById(GetID(action));
					if (info != null && info.DesktopObject != null)
					{
						return;
					}
					if (info == null)
					{
						info = new DFLKeyStrokeInfoAction(this);
						_keyStrokeInfos.Add(info);
					}
				}
				info.SetDesktopObject(action);
				return;
			}
			Window window = desktopObject as Window;
			if (window != null && window.Key != null && FindByDesktopObject(window) == null)
			{
				DFLKeyStrokeInfoWindow info = new DFLKeyStrokeInfoWindow(this);
				// Added after binding, so the window's own info is no conflict with itself.
				info.SetDesktopObject(window);
				lock (_lock)
				{
					_keyStrokeInfos.Add(info);
				}
			}
		}

		/// <summary>
		/// Releases the key stroke of the desktop object.
		/// </summary>
		public void UnRegisterKeyStroke(DesktopObject desktopObject)
		{
			DFLKeyStrokeInfo info = FindByDesktopObject(desktopObject);
			if (info != null)
			{
				info.ReleaseDesktopObject();
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Called by the keyboard hook for each key pressed on the frame's thread. Fires the info
		/// of the keys (with the modifier keys held) while the frame holds the focus; returns 1 when
		/// the key is filtered.
		/// </summary>
		private int KeyboardHook_NotifyKeyDown(int nCode, int wParam, int lParam)
		{
			try
			{
				Keys keyCode = (Keys)wParam & Keys.KeyCode;
				if (keyCode == Keys.ControlKey || keyCode == Keys.ShiftKey || keyCode == Keys.Menu
					|| keyCode == Keys.LControlKey || keyCode == Keys.RControlKey
					|| keyCode == Keys.LShiftKey || keyCode == Keys.RShiftKey
					|| keyCode == Keys.LMenu || keyCode == Keys.RMenu)
				{
					return 0;
				}
				if (_frameWindow != null && (_frameWindow.IsFrameClosing() || !_frameWindow.FrameHoldsFocus))
				{
					return 0;
				}
				DFLKeyStrokeInfo info = FindKeyStrokeInfo(keyCode | Control.ModifierKeys, null);
				if (info != null)
				{
					return info.Fire();
				}
			}
			catch (Exception e)
			{
				Callalor.DDP.FoundationObjects.Exceptions.ExceptionReport.DoReport(e);
			}
			return 0;
		}

		private DFLKeyStrokeInfo FindById(string id)
		{
			lock (_lock)
			{
				foreach (DFLKeyStrokeInfo info in _keyStrokeInfos)
				{
					if (info.Id == id)
					{
						return info;
					}
				}
			}
			return null;
		}

		private DFLKeyStrokeInfo FindByDesktopObject(DesktopObject desktopObject)
		{
			lock (_lock)
			{
				foreach (DFLKeyStrokeInfo info in _keyStrokeInfos)
				{
					if (info.DesktopObject == desktopObject)
					{
						return info;
					}
				}
			}
			return null;
		}

		private static string GetObjectId(DesktopObject desktopObject)
		{
			if (!string.IsNullOrEmpty(desktopObject.GUID))
			{
				return desktopObject.GUID;
			}
			try
			{
				return desktopObject.AccessPath;
			}
			catch (Exception)
			{
				return desktopObject.Name;
			}
		}
		#endregion
	}
}
