using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Resources;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.Logging.EventSchema;
using Callalor.DDP.XmlDoc;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{
	/// <summary>
	/// Basisklasse fuer die Information zu einem Tastenkuerzel, das einem Window- oder Action-Objekt zugeordnet ist.
	/// </summary>	
	public class DFLKeyStrokeInfo
	{
		//object this keystroke refers to	
		protected Callalor.DDP.DesktopObjects.DesktopObject _desktopObject;
		//reference to the current keystroke used in this object
		protected KeyStroke _keyStroke;
	
		/// <summary>
		/// Das Tastenkuerzel, das im Setup fuer dieses Objekt eingerichtet wird.
		/// </summary>
		protected System.Windows.Forms.Keys defaultKeys = System.Windows.Forms.Keys.NoName;
		/// <summary>
		/// Das Tastenkuerzel, wenn der Anwender es im Dialog Tastenkuerzel aendert.
		/// </summary>
		protected System.Windows.Forms.Keys userDefinedKeys = System.Windows.Forms.Keys.NoName;
		/// <summary>
		/// Repraesentiert die Id des Tastenkuerzels. Gueltige Typen sind "Window" und "Action"
		/// </summary>
		protected string id = String.Empty;
		
		//reference to the DFLKeyStrokeManager
		protected DFLKeyStrokeManager manager;
		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager"></param>
		public DFLKeyStrokeInfo(DFLKeyStrokeManager manager)
		{
			// LogDefaultConflict searches through the manager, so it must be set before
			// SetDesktopObject is called.
			this.manager = manager;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets the object this keystroke refers to
		/// </summary>
		public Callalor.DDP.DesktopObjects.DesktopObject DesktopObject
		{
			get {return _desktopObject;}
		}
		/// <summary>
		/// Liefert die Id des Tastenkuerzels. Gueltige Typen sind "Window" und "Action".
		/// </summary>
		public string Id
		{
			get {return id;}
		}
		/// <summary>
		/// Das aktuell aktive Tastenkuerzel fuer dieses Objekt.
		/// </summary>
		public System.Windows.Forms.Keys ActiveKeys
		{
			// No bound keystroke yields None, not the NoName marker used for "no user override".
			get {return (_keyStroke != null) ? _keyStroke.Key : System.Windows.Forms.Keys.None;}
		}
		/// <summary>
		/// Die Default Tastenkuerzel aus der Konfiguration.
		/// </summary>
		public System.Windows.Forms.Keys DefaultKeys
		{
			get {return defaultKeys;}
		}
		/// <summary>
		/// Tastenkuerzel
		/// </summary>
		public KeyStroke KeyStroke
		{
			get {return _keyStroke;}
		}
		#endregion
		#region public methods
		/// <summary>
		/// Diese Methode wird aufgerufen, wenn das Tastenkuerzel dieser FKSInfo erkannt wurde. Die Methode muss von den abgeleiteten Klassen ueberschrieben werden.
		/// </summary>
		/// <returns>
		/// <list type="bullet">
		/// <item>0: Das Tastenkuerzel ist nicht herausgefiltert. Die Nachricht wird also auch an alt-down, etc. weitergereicht.</item>
		/// <item> 1: Das Tastenkuerzel ist herausgefiltert. Die Nachricht wird nicht mehr weitergereicht.</item>
		/// </list>
		/// </returns>
		public virtual int Fire()
		{
			// The base returns 0, so a keystroke that no subclass handles is passed on unfiltered.
			return 0;
		}

		/// <summary>
		/// Default-Handling for SetXml from Configuration. Für abgeleitete Klassen zu überschreiben.
		/// </summary>
		public virtual void SetXml(Xml node)
		{		
		}
		/// <summary>
		/// Default-Handling for GetXml for persisting user defined shortcuts. For derived classes to be overridden.
		/// </summary>
		public virtual void GetXml(XmlTextWriter writer)
		{
		}

		/// <summary>
		/// Stellt die Verbindung zwischen dem Tastenkuerzel und dem Window/Action Objekt her. 
		/// </summary>
		/// <remarks>List of actions:
		/// <list type="bullet">
		/// <item>Setzen des Objektes und rufen der LogDefaultConflict-Methode.</item>
		/// </list>
		/// </remarks>
		public virtual void SetDesktopObject(Callalor.DDP.DesktopObjects.DesktopObject desktopObject)
		{
			// The object is set before the check so the duplicate warning can name it.
			_desktopObject = desktopObject;	
			LogDefaultConflict();
		}

		/// <summary>
		/// Loescht die Verbindung zum Window/Action-Objekt.
		/// </summary>
		public virtual void ReleaseDesktopObject()
		{	
		}
		
		/// <summary>
		/// Reset all keystroke changes
		/// </summary>
		public virtual void ResetKeyStroke()
		{
		}

		/// <summary>
		/// Setzt die Shortcuts zurueck, d.h. setzt die Tastenkuerzel auf die Default-Shortcuts 
		/// aus der Konfigurationsdatei.
		/// </summary>
		public virtual void ResetKeyStrokeToDefaultState()
		{
			// NoName marks that no user override exists; the bound keystroke, if any, goes back to
			// the configured default.
			userDefinedKeys = System.Windows.Forms.Keys.NoName;
			if(_keyStroke != null)
			{
				_keyStroke.Key = defaultKeys;	
			}
		}
		#endregion
		#region protected methods
		/// <summary>
		/// Prueft, ob uebereinstimmende Tastenkuerzel in der Konfigurationsdatei gefunden wurden. Wenn ja, dann wird die Methode LogDuplicateDefaultWarning-der DFLKeyStrokeManager Klasse aufgerufen, um eine Warnung in die Events-Ereignisdatei zu schreiben.
		/// </summary>
		/// <remarks>List of actions:
		/// <list type="bullet">
		/// <item>Keinen Check durchfuehren, wenn defaultKeys kein gueltiges Keystroke hat.</item> 
		/// <item>Suche alle DFLKeyStrokeInfos mit denselben defaultKeys.</item>
		/// <item>Falls gefunden, rufe LogDuplCateDefaultWarning im DFLKeyStrokeManager auf.</item>
		/// </list>
		/// </remarks>
		protected void LogDefaultConflict()
		{
			// None and NoName both mean no shortcut, so objects without a default shortcut are
			// never reported as duplicates.
			if(defaultKeys == System.Windows.Forms.Keys.None || defaultKeys == System.Windows.Forms.Keys.NoName)
				return;
			// This info is passed along with its keys; one warning names this object and the match
			// returned.
			DFLKeyStrokeInfo fksInfo = manager.FindKeyStrokeInfoDefaultKeys(defaultKeys, this);
			if (fksInfo != null)
				manager.LogDuplicateDefaultWarning(this.DesktopObject, fksInfo.DesktopObject, defaultKeys);
		}
		#endregion
		#region static protected methods
		/// <summary>
		/// Created on first use and then shared by all instances.
		/// </summary>
		static private TypeConverter keyTypeConverter;
		/// <summary>
		/// Konvertiert einen String in einen Typ von Keys.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		protected static System.Windows.Forms.Keys ConvertStringToKeys(string key)
		{
			try
			{
				// The literal "null" in any letter case maps to NoName, which is how GetXml writes
				// a user key of NoName.
				if (key.ToLower() == "null")
					return System.Windows.Forms.Keys.NoName;
				else
				{
					if( keyTypeConverter == null )
						keyTypeConverter = TypeDescriptor.GetConverter(typeof(System.Windows.Forms.Keys));
					return (System.Windows.Forms.Keys) keyTypeConverter.ConvertFromString(key);
				}
			}
			catch (Exception)
			{
				// A string the converter rejects yields None, meaning no shortcut, rather than the
				// NoName marker. (The converter rejects unknown key names with ArgumentException or
				// FormatException, not only NotSupportedException.)
				return System.Windows.Forms.Keys.None;
			}
		}
		#endregion
	}
}
