using System;
using System.Resources;
using System.Reflection;

using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.XmlDoc;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.XmlHelper;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary> Manages the integration of the WindowListControl into the DDP desktop</summary>
	internal class DesktopIntegrator : IDisposable
	{
		/// <summary>
		/// Each list item's Tag holds the DocumentWindow it stands for. FindItem matches windows to
		/// items through that reference.
		/// </summary>
		private WindowListControl _windowListControl=null;
		private IDocumentWindowManager _windowManager=null;
		private IDesktopFrameManager _frameManager=null;

		private GlobalResourceManager _globalManager=null;

		private Font _defaultFont = null;

		private readonly ResourceManager _rm;

		public DesktopIntegrator(WindowListControl windowListControl)
		{
			// setup
			_windowListControl=windowListControl;
			// The base name must match the embedded resource. It is used here only for the
			// ConfigLoadFailure message.
			_rm = new ResourceManager("Callalor.DDP.WindowListControlLibrary.strings", Assembly.GetExecutingAssembly());


			// add event listener
			windowListControl.ActiveItemChangedEvent+=new WindowListControl.ActiveItemChangedHandler(OnActiveItemChanged);

			// acquire services
			_windowManager=ServiceManager.GetInstance().QueryService(
				DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			_frameManager=ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			// setup an event handler for the startup of the desktop
			_frameManager.Events.DesktopStarted+=new EventHandler(Events_DesktopStarted);

			// setup all needed event handlers
			_windowManager.Events.DocumentWindowActivated+=new DocumentWindowManagerEventHandler(OnDocumentWindowActivated);
			_windowManager.Events.DocumentWindowOpened+=new DocumentWindowManagerEventHandler(OnDocumentWindowOpened);
			_windowManager.Events.DocumentWindowClosed+=new DocumentWindowManagerEventHandler(OnDocumentWindowClosed);
			_windowManager.Events.WindowActivated+=new DocumentWindowManagerActiveWindowChangedEventHandler(OnWindowActivated);
			// Positioning of the list is suspended while the window manager is frozen.
			_windowManager.Events.FreezeChanged += new DocumentWindowManagerFreezeEventHandler(OnFreezeChanged);

			_globalManager = GlobalResourceManager.GetInstance();
			_globalManager.UICultureChanged+=new UICultureChangedHandler(OnUICultureChanged);

			// load the configuration file
			LoadConfiguration();
		}
		#region IDisposable Members

		/// <summary> Implementaion of the IDisposable.Dispose function</summary>
		public void Dispose()
		{
			// release as much as possible
			Dispose(true);
        // take this object off the finalization queue and prevent finalization code for this object from executing a second time.
        GC.SuppressFinalize(this);
		}

		/// <summary> Releases unmanaged and - optionally - managed resources</summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				// dispose a managed resources
				if (_globalManager!=null) 
					_globalManager.UICultureChanged-=new UICultureChangedHandler(OnUICultureChanged);
				_globalManager=null;

				// remove listener
				if(_windowManager!=null)
				{
					// A new delegate with the same target and method compares equal, so this
					// removes the handler added in the constructor.
					_windowManager.Events.DocumentWindowActivated-=new DocumentWindowManagerEventHandler(OnDocumentWindowActivated);
					_windowManager.Events.DocumentWindowOpened-=new DocumentWindowManagerEventHandler(OnDocumentWindowOpened);
					_windowManager.Events.DocumentWindowClosed-=new DocumentWindowManagerEventHandler(OnDocumentWindowClosed);
					_windowManager.Events.WindowActivated-=new DocumentWindowManagerActiveWindowChangedEventHandler(OnWindowActivated);
					_windowManager.Events.FreezeChanged-=new DocumentWindowManagerFreezeEventHandler(OnFreezeChanged);
				}
				_windowManager=null;

				if(_frameManager!=null)
				{
					_frameManager.Events.DesktopStarted-=new EventHandler(Events_DesktopStarted);
				}
				_frameManager=null;

				// remove the property changed listeners
				if (_windowListControl!=null)
				{
					// Title listeners must be detached before RemoveAll, because the Tag is the
					// only way back to each DocumentWindow.
					for (int n=0;n<_windowListControl.Count;n++)
					{
						WindowItemProperty wip=_windowListControl[n];
						DocumentWindow docWindow=wip.Tag as DocumentWindow;
						if(docWindow!=null)
						{
							docWindow.Title.ResourceItemChanged-=new ResourceItemChangedEventHandler(OnPropertyChanged);
						}
						wip.Tag=null;
					}
					_windowListControl.ActiveItemChangedEvent-=new WindowListControl.ActiveItemChangedHandler(OnActiveItemChanged);
				   // and remove all items
					_windowListControl.RemoveAll();
				}
				_windowListControl=null;
			}
		}
		
		/// <summary> destructor</summary>
		~DesktopIntegrator()
		{
			// release as much as possible
			Dispose(false);
		}
		#endregion

		/// <summary>
		/// Runs when the desktop starts. FindOrCreateItem avoids duplicating items already added by
		/// earlier Opened or Activated events.
		/// </summary>
		private void BuildList()
		{
			// some abbreviations
			IDocumentWindowList docWindows=_windowManager.Documents;
			for(int n=0;n<docWindows.Count;n++)
			{
				DocumentWindow docWindow=docWindows.GetAt(n);
				int winIndex=FindOrCreateItem(docWindow);
				if(docWindow.IsActiveDocumentWindow)
				{
					_windowListControl.ActiveItem=winIndex; // NOTE: no event is fired, because after this call RefreshItems is called ! 
				}
			}
			_windowListControl.RefreshItems();
		}

		/// <summary> Searches for a specific document in its private list</summary>
		private int FindItem(DocumentWindow docWindow)
		{
			for(int n=0;n<_windowListControl.Count;n++)
			{
				WindowItemProperty wip=_windowListControl[n];
				// This is a reference comparison on object. The method returns -1 when no item is
				// tagged with the window.
				if(wip.Tag==docWindow) return n;
			}
			return -1;
		}

		/// <summary> Searches for a specific document and creates it if it not exist</summary>
		private int FindOrCreateItem(DocumentWindow docWindow)
		{
			int winIndex=FindItem(docWindow);
			if(winIndex>=0) return winIndex;

			// _defaultFont is still null only if LoadConfiguration returned on an empty root or
			// threw before reading the Font element.
			if(_defaultFont != null)
				winIndex = _windowListControl.AddItem(docWindow.Title.Text,_defaultFont);
			else
				winIndex = _windowListControl.AddItem(docWindow.Title.Text);
			
			WindowItemProperty wip=_windowListControl[winIndex];
			// The Tag must be set before anything calls FindItem for this window, or a second item
			// would be created.
			wip.Tag=docWindow;
			// add a listener 
			docWindow.Title.ResourceItemChanged+=new ResourceItemChangedEventHandler(OnPropertyChanged);
			return winIndex;
		}

		/// <summary> Iterates through all items and finds the one that should be active</summary>
		private void FindAndSetActive()
		{
			// Becomes true once an active item is found. If none is found, ActiveItem becomes -1.
			bool itemFound=false;
			for(int n=0;n<_windowListControl.Count;n++)
			{
				WindowItemProperty wip=_windowListControl[n];
				DocumentWindow docWindow=wip.Tag as DocumentWindow;
				if((docWindow!=null) && (docWindow.IsActiveDocumentWindow))
				{
					_windowListControl.ActiveItem=n;
					itemFound=true;
					break;
				}
			}
			if(!itemFound) _windowListControl.ActiveItem=-1;
		}

		/// <summary> Extracts a color from an xml node</summary>
		private static Color XmlExtractColor(string node)
		{
           return XmlDocumentElementHelperSingleton.Instance.StringToColor(node);
		}
		/// <summary> Extracts a Font from a given xml node</summary>
		private static Font XmlExtractFont(Xml fontNode,Font defaultFont)
		{
			if (fontNode==null) 
				return defaultFont;

			// Rounded up to whole points. For example, 8.0 stays 8 and 8.25 becomes 9.
			int size=(int)Math.Ceiling(defaultFont.SizeInPoints);
			// Missing attributes keep the default. Convert.ToInt32 and Convert.ToBoolean throw on
			// malformed values, and the caller catches that.
			if (fontNode.GetAttrValue("Size")!=String.Empty) 
				size=Convert.ToInt32(fontNode.GetAttrValue("Size"));					

			FontStyle style=FontStyle.Regular;

			bool bold=false;
			if (fontNode.GetAttrValue("FontStyleBold")!=String.Empty) 
				bold=Convert.ToBoolean(fontNode.GetAttrValue("FontStyleBold"));	
			if (bold) 
				style|=FontStyle.Bold;

			bool italics=false;
			if (fontNode.GetAttrValue("FontStyleItalic")!=String.Empty) 
				italics=Convert.ToBoolean(fontNode.GetAttrValue("FontStyleItalic"));	
			if (italics) 
				style|=FontStyle.Italic;

			bool underline=false;
			if (fontNode.GetAttrValue("FontStyleUnderline")!=String.Empty) 
				underline=Convert.ToBoolean(fontNode.GetAttrValue("FontStyleUnderline"));	
			if (underline) 
				style|=FontStyle.Underline;

			bool strikeout=false;
			if (fontNode.GetAttrValue("FontStyleStrikeout")!=String.Empty) 
				strikeout=Convert.ToBoolean(fontNode.GetAttrValue("FontStyleStrikeout"));	
			if (strikeout) 
				style|=FontStyle.Strikeout;

			// font family
			FontFamily family=defaultFont.FontFamily;
			string name=family.Name;
			if (fontNode.GetAttrValue("FontFamily")!=String.Empty) 
				name=fontNode.GetAttrValue("FontFamily");
			
			// No unit is given, so the size is in points.
			return new Font(name,size,style);
		}
		/// <summary> Extracts EllipseEnd or EllipseMiddle from the config file</summary>
		private static WindowListControl.EllipseStyle XmlExtractEllipseStyle(string node)
		{
			WindowListControl.EllipseStyle answer=WindowListControl.EllipseStyle.EllipseMiddle;
			// Only the exact string "EllipseEnd" matches. Any other value, including an empty one
			// or one in different case, gives EllipseMiddle.
			if (node=="EllipseEnd") answer=WindowListControl.EllipseStyle.EllipseEnd;
			return answer;
		}
		/// <summary> loads the configuration from the config file</summary>
		private void LoadConfiguration()
		{
			// get the path for the file manager
			IConfigurationFileManager configFileManager=
				ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (configFileManager==null) throw new DDPApplicationException("IConfigurationFileManager not available !");

		
			// get the frame manager to identifiy the solution being used
			IDesktopFrameManager frameManager=
				ServiceManager.GetInstance().QueryService(
				DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if (frameManager==null) throw new DDPApplicationException("IDesktopFrameManager not available !");

			// get the configuration file
			string configFile=	"DDP.WindowListControlLibrary.xml";
			if(frameManager.DesktopImplementation.IsDefaultConfigurationActive==false)
			{
				// ShortName is inserted with no separator. For example, "Abc" gives
				// "DDP.AbcWindowListControlLibrary.xml".
				configFile=	"DDP." + frameManager.DesktopImplementation.ShortName + "WindowListControlLibrary.xml";
			}
			string path=configFileManager.GetConfigurationFile(configFile);

			// Without a file, only the font is set. Every other setting keeps the control's own
			// value.
			if (path==null) 
			{
				// no file has been found, so the defaults will be used
				_defaultFont=new Font("Arial",8.0f);
				return;
			}
		
			// load the file
			try
			{
				Xml xml=new Xml();
				
				//load document 
				xml.LoadXmlFile(path);
				
				// find root node
				Xml xmlRoot=xml.GetRoot();
				// Returns before _defaultFont is set, so items are added through the AddItem
				// overload without a font.
				if (xmlRoot==null) return;

				// Each setting is applied only when its element exists. Values applied before an
				// exception remain in effect.
				if (xmlRoot.FindChild("MaximumWindowsShown")!=null)
					_windowListControl.MaxWindowList=Convert.ToInt32(xmlRoot.GetChildContent("MaximumWindowsShown"));

				if (xmlRoot.FindChild("ItemsWidthPercentage")!=null)
					_windowListControl.ItemsWidthPercentage=Convert.ToInt32(xmlRoot.GetChildContent("ItemsWidthPercentage"));

				if (xmlRoot.FindChild("ItemsHeightPercentage")!=null)
					_windowListControl.ItemHeightPercentage=Convert.ToInt32(xmlRoot.GetChildContent("ItemsHeightPercentage"));

				if (xmlRoot.FindChild("ActiveColor")!=null)
					_windowListControl.ActiveColor=XmlExtractColor(xmlRoot.GetChildContent("ActiveColor"));

				if (xmlRoot.FindChild("InActiveColor")!=null)
					_windowListControl.InactiveColor=XmlExtractColor(xmlRoot.GetChildContent("InActiveColor"));

				if (xmlRoot.FindChild("DisplayStyle")!=null)
					_windowListControl.DisplayStyle=XmlExtractEllipseStyle(xmlRoot.GetChildContent("DisplayStyle"));

				// When the Font element is absent, this gives 8 pt Times New Roman. That differs
				// from the Arial used when no file exists.
				_defaultFont=XmlExtractFont(xmlRoot.FindChild("Font"),new Font("Times New Roman",(float)8.0));

				// Margins and item distance are read only inside AbsolutePosition.
				Xml xmlAbs=xmlRoot.FindChild("AbsolutePosition");
				if (xmlAbs!=null) 
				{
				
					if(xmlAbs.FindChild("TopMargin")!=null)
						_windowListControl.TopMargin=Convert.ToInt32(xmlAbs.GetChildContent("TopMargin"));

					if(xmlAbs.FindChild("BottomMargin")!=null)
						_windowListControl.BottomMargin=Convert.ToInt32(xmlAbs.GetChildContent("BottomMargin"));

					if(xmlAbs.FindChild("LeftMargin")!=null)
						_windowListControl.LeftMargin=Convert.ToInt32(xmlAbs.GetChildContent("LeftMargin"));
					
					if(xmlAbs.FindChild("RightMargin")!=null)
						_windowListControl.RightMargin=Convert.ToInt32(xmlAbs.GetChildContent("RightMargin"));

					if(xmlAbs.FindChild("ItemDistance")!=null)
						_windowListControl.ItemDistance=Convert.ToInt32(xmlAbs.GetChildContent("ItemDistance"));
				}

			}
			catch(Exception e)
			{ 
				// The error is reported but not rethrown, so construction still completes.
				string msg=_rm.GetString("ConfigLoadFailure");
				ExceptionReport.DoReport(new Exception(msg, e));
			}
		}
		/// <summary> the desktop started</summary>
		private void Events_DesktopStarted(object sender, EventArgs e)
		{
			BuildList();
		}

		
		/// <summary> A document window was activated, test for an implicite activation. Look
		/// through all items and find the activated one</summary>
		private void OnDocumentWindowActivated(object sender, DocumentWindowManagerEventArgs eArgs)
		{
			if(eArgs==null) return;
			DocumentWindow docWindow=eArgs.Source;
			if (docWindow==null) return;

			// If the window is not listed yet, activating it adds it.
			int winIndex=FindOrCreateItem(docWindow);
			_windowListControl.ActiveItem=winIndex;

		}
		/// <summary>Handles the WindowActivated event of the window manager</summary>
		private void OnWindowActivated(object sender, DocumentWindowManagerActiveWindowChangedEventArgs eArgs)
		{
			// The event carries no document, so all items are rescanned. If no document window is
			// active, the highlight is cleared.
			FindAndSetActive();
		}
		/// <summary> A new documentwindow was opened</summary>
		private void OnDocumentWindowOpened(object sender, DocumentWindowManagerEventArgs eArgs)
		{
			if(eArgs==null) return;
			DocumentWindow docWindow=eArgs.Source;
			if (docWindow==null) return;

			FindOrCreateItem(docWindow);

		}
		/// <summary> A new documentwindow was closed. Remove from the private list</summary>
		private void OnDocumentWindowClosed(object sender, DocumentWindowManagerEventArgs eArgs)
		{
			if(eArgs!=null)
			{
				DocumentWindow docWindow=eArgs.Source;
				if (docWindow!=null)
				{
					// remove a listener
					docWindow.Title.ResourceItemChanged-=new ResourceItemChangedEventHandler(OnPropertyChanged);

					int n=FindItem(docWindow);
					if (n>=0) 
						_windowListControl.RemoveItem(n);
				}
			}
		
			// Runs even when the event carried no window, so the highlight always follows the
			// current active document.
			FindAndSetActive();

		}

		/// <summary> A user has clicked a label and therefor an item has become new active. Call the DWM</summary>
		private void OnActiveItemChanged(object sender, ActiveItemChangedEventArgs eArgs)
		{
			WindowItemProperty itemProp=_windowListControl[eArgs.ActiveItem];

			// If the Tag holds no DocumentWindow, null is passed as the active document.
			DocumentWindow selectedDocWindow=itemProp.Tag as DocumentWindow;
			_windowManager.ActiveDocument=selectedDocWindow;
		}

		/// <summary> Response to a property change of the document Window</summary>
		private void OnPropertyChanged(ResourceItem sender, EventArgs eArgs)
		{
			if(sender==null) return;

			// acquire the document window that sits on top of the title
			DocumentWindow sendingDocWindow=sender.Parent as DocumentWindow;
			if(sendingDocWindow!=null) 
			{
				// manage the transition
				int index=FindItem(sendingDocWindow);
				if (index>=0)
				{
					WindowItemProperty itemProp=_windowListControl[index];
					// Assigning Text raises ContentChangedEvent with the item's wrapper.
					itemProp.Text=sendingDocWindow.Title.Text;
				}
			}
		}
		/// <summary> Response to an UICultureChanged-event</summary>
		private void OnUICultureChanged(object sender, UICultureChangedEventArgs eArgs)
		{
			_windowListControl.UICultureChanged();
		}

		private void OnFreezeChanged(object sender, DocumentWindowManagerFreezeEventArgs args)
		{
			// Returns once Dispose has cleared the control reference.
			if (_windowListControl == null) return;
			if (args.Frozen)
				_windowListControl.SuspendPositioning();
			else
				_windowListControl.ResumePositioning();
		}
	}
}
