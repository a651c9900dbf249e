/*
 * Builds a Windows Forms context menu from an optional XML layout template and an FDT functions
 * XML document, and raises DTMContextFunctionMenuClicked when one of its function entries is
 * clicked. LoadMenuTemplate stores the template, and BuildMenu parses the functions with
 * DtmFunctionsBuilder and then calls GenerateMenu. GenerateMenu lays out the template skeleton,
 * inserts the function data into it (reusing template items whose appID matches), applies template
 * captions and help, drops empty or fully hidden submenus and trims edge separators. The menu
 * lives in m_menu, and disposing it also disposes this control.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls {
	public class DTMFunctionMenuCtrl : UserControl {
		public delegate void DTMFunctionMenuClickedEventHandler(object sender, DTMFunctionMenuClickedEventArgs e);

		/// <summary>
		/// Element names recognized in the MenuTemplate section; InsertTemplateElement ignores any
		/// other name.
		/// </summary>
		private const string m_StandardMenu = "StandardMenu";
		private const string m_Separator = "Separator";
		private const string m_SubMenu = "SubMenu";
		private const string m_DTMFunctions = "DTMFunctions";

		/// <summary>
		/// Parsed function tree, replaced on every BuildMenu call.
		/// </summary>
		private DtmFunctionsBuilder m_functionDefinition;
		/// <summary>
		/// DtmStandardFunctionTemplate entries read from StandardFunctionNames, rebuilt on each
		/// template pass; ReplaceTempAppEntries uses them to set final captions and help.
		/// </summary>
		private ArrayList m_stdNameList = new ArrayList();
		private ContextMenu m_menu;
		/// <summary>
		/// First template SubMenu that holds a DTMFunctions element. New data items that would land
		/// on the root menu go here instead; it is null when the template defines none.
		/// </summary>
		private DTMMenuItem m_additionalCommandBranch;
		/// <summary>
		/// Template XML text; null or empty means the menu is built from function data alone.
		/// </summary>
		private string m_xmlTemplate;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Static, so all instances share one manager, created on first use.
		/// </summary>
		private static ResourceManager m_resourceManager;

		public event DTMFunctionMenuClickedEventHandler DTMContextFunctionMenuClicked;

		public DTMFunctionMenuCtrl() {
			InitializeComponent();
		}

		public virtual void LoadMenuTemplate(string xmlMenuTemplate) {
			m_xmlTemplate = xmlMenuTemplate;
		}

		/// <summary>
		/// Any failure while validating, parsing or building is rethrown as a plain Exception with
		/// resource text DTMFunctionMenuCtrl001, keeping the original as inner exception. Each call
		/// builds a new ContextMenu.
		/// </summary>
		public virtual ContextMenu BuildMenu(string fdtXmlFunctions, FDTValidator validator) {
			try {
				m_functionDefinition = new DtmFunctionsBuilder(fdtXmlFunctions, validator);
				GenerateMenu();
				// Disposing the returned menu runs Menu_Disposed, which clears m_menu and disposes
				// this control.
				DTMFunctionMenu.Disposed += new EventHandler(this.Menu_Disposed);
				return DTMFunctionMenu;
			}
			catch (Exception e) {
				throw new Exception(GetResString("DTMFunctionMenuCtrl001"), e);
			}
		}

		public virtual void DisplayContext(Control parent, int xPos, int yPos) {
			// Does nothing before BuildMenu has produced a menu, or after that menu was disposed.
			if (DTMFunctionMenu == null) {
				return;
			}
			DTMFunctionMenu.Show(parent, new Point(xPos, yPos));
			return;
		}


		#region Public Properties

		public virtual ContextMenu DTMFunctionMenu {
			get { return m_menu; }
		}

		#endregion

		/// <summary>
		/// Searches by UniqueName, the appID given when an item was created. Call this only after
		/// BuildMenu, because the recursion reads MenuItems of the menu passed in.
		/// </summary>
		public virtual MenuItem FindMenuItem(string ID) {
			return FindMenuItem(ID, m_menu);
		}


		#region Private Methods

		/// <summary>
		/// Depth-first search that checks a parent before its children, so the first match wins.
		/// Data items made with an empty appID have an empty UniqueName, so a search for "" can
		/// return one of them.
		/// </summary>
		MenuItem FindMenuItem(string ID, Menu menu) {
			DTMMenuItem dtmItem = menu as DTMMenuItem;

			if ( dtmItem != null && dtmItem.UniqueName == ID ) {
				return (MenuItem)menu;
			}

			foreach (MenuItem item in menu.MenuItems) {
				MenuItem foundItem = FindMenuItem(ID, item);
				if ( foundItem != null ) {
					return foundItem;
				}
			}

			return null;
		}

		private void Menu_Disposed(object sender, EventArgs e) {
			m_menu = null;
			Dispose( true );
		}

		/// <summary>
		/// Only exact DTMMenuItem senders with a helper Tag raise the event. Template-only entries
		/// and separators carry no Tag, so they stay silent.
		/// </summary>
		private void Item_Click(object sender, EventArgs e) {
			if ( sender.GetType() != typeof( DTMMenuItem ) ) {
				return;
			}

			DTMMenuItem menuItem = (DTMMenuItem)sender;

			if ( menuItem.Tag == null ) {
				return;
			}

			// FunctionType and XmlData come from the helper, while ApplID, FunctionID and Help
			// come from the item. Handlers therefore receive any values written later by
			// InsertDocument or ReplaceTempAppEntries.
			DTMFunctionMenuClickedEventArgs arg = 
				new DTMFunctionMenuClickedEventArgs(  menuItem.Tag.FunctionType,
																							menuItem.ApplID,
																							menuItem.FunctionID,
																							menuItem.Help, 
																							menuItem.Tag.XmlData );
			if ( DTMContextFunctionMenuClicked != null ) {
					DTMContextFunctionMenuClicked( this, arg );
			}
			return;
		}

		#endregion

		#region Private Methods / Generate Menu Entries

		/// <summary>
		/// The template must exist before data is inserted, so MakeOrUseMenuItem can find its items
		/// by appID. Captions are replaced after insertion, so template names win over data labels.
		/// Submenus are pruned before separators, so a separator left at an edge by a removed
		/// submenu still gets trimmed.
		/// </summary>
		private void GenerateMenu() {

			m_menu = new ContextMenu();
			if ( m_functionDefinition == null ) {
				return;
			}

			GenerateTemplateMenu();
			
			// Passing true adds the root group's entries straight to the context menu with no
			// wrapper item; SetStatus then ignores the root.
			InsertFunctions( m_menu, m_functionDefinition.Functions, true );
			ReplaceTempAppEntries( m_menu );
			RemoveUnnecessarySubmenus( m_menu );
			RemoveUnnecessarySeparators( m_menu );
			return;
		}

		private DTMMenuItem FindStandardFunction(string applId) {
			return FindStandardFunction( m_menu.MenuItems, applId );
		}

		/// <summary>
		/// Matches on ApplID, unlike FindMenuItem. An empty id matches nothing, so items without an
		/// appID are never shared. The foreach cast relies on every item in the tree being a
		/// DTMMenuItem.
		/// </summary>
		private DTMMenuItem FindStandardFunction(Menu.MenuItemCollection collection, string applId) {
			if ( applId == string.Empty ) {
				return null;
			}

			foreach ( DTMMenuItem menu in collection ) {
				if ( menu.ApplID == applId ) {
					return menu;
				}

				DTMMenuItem stdMenu = FindStandardFunction( menu.MenuItems, applId );

				if ( stdMenu != null ) {
					return stdMenu;
				}

			}

			return null;
		}

		/// <summary>
		/// Expects a root element Main with an optional StandardFunctionNames block of Data
		/// elements (appID, caption, help) and an optional MenuTemplate. Data entries without an
		/// appID are skipped, and a missing caption or help becomes empty.
		/// </summary>
		private void GenerateTemplateMenu() {

			m_additionalCommandBranch = null;
			m_stdNameList = new ArrayList();

			if ( string.IsNullOrEmpty( m_xmlTemplate ) ) {
				return;
			}

			XmlDocument xmlContextMenu = new XmlDocument();
			// With no resolver, loading the template fetches no external DTD or entity.
			xmlContextMenu.XmlResolver = null;
			xmlContextMenu.LoadXml( m_xmlTemplate );

			XmlNode mainNode = xmlContextMenu.SelectSingleNode( "Main" );
			if ( mainNode == null ) {
				return;
			}

			XmlNode stdFuncNames = mainNode.SelectSingleNode( "StandardFunctionNames" );
			if ( stdFuncNames != null ) {
				XmlNodeList stdNames = stdFuncNames.SelectNodes( "Data" );
				if ( stdNames != null && stdNames.Count > 0 ) {
					foreach ( XmlNode node in stdNames ) {
						if ( node.GetType() == typeof(XmlElement) ) {
							XmlElement ele = (XmlElement)node;

							string appID = string.Empty;
							string caption = string.Empty;
							string help = string.Empty;

							XmlAttribute att = ele.GetAttributeNode( "appID" );
							if ( att != null ) {
								appID = att.Value;
							}

							if ( appID.Length == 0 ) {
								continue;
							}

							att = ele.GetAttributeNode( "caption" );
							if ( att != null ) {
								caption = att.Value;
							}

							att = ele.GetAttributeNode( "help" );
							if ( att != null ) {
								help = att.Value;
							}

							DtmStandardFunctionTemplate data = new DtmStandardFunctionTemplate( appID, caption, help );
							m_stdNameList.Add( data );
						}
					}
				}
			}

			XmlNode menuTemplate = mainNode.SelectSingleNode( "MenuTemplate" );
			if ( menuTemplate == null ) {
				return;
			}

			// Only element children are used, so comments and text nodes are skipped. Top-level
			// elements go onto the root context menu.
			foreach ( XmlNode node in menuTemplate.ChildNodes) {
				if ( node.GetType() == typeof( XmlElement ) ) {
					XmlElement element = (XmlElement)node;
					InsertTemplateElement(element, m_menu);
				}
			}
		}

		private DTMMenuItem GetAdditionalCommandsMenuItem() {
			return m_additionalCommandBranch;
		}

		/// <summary>
		/// Data-side lookup: an item already in the menu with the same appID, usually from the
		/// template, is reused in place. Only the first helper to claim it sets Tag, which
		/// refreshes its ApplID and FunctionID. A new item is a disabled "-" with no click handler
		/// when the status marks a separator, and a clickable item otherwise. New items aimed at
		/// the root menu go into the DTMFunctions submenu when one exists.
		/// </summary>
		private DTMMenuItem MakeOrUseMenuItem( Menu currentBranch, string appID, string caption, DtmAbstractHelper funcBase ) {

			DTMMenuItem existingItem = FindStandardFunction( appID );
			if ( existingItem == null ) {

				if ( funcBase.Status.Separator ) {
					existingItem = new DTMMenuItem( appID, "-", string.Empty );
				}
				else {
					existingItem = new DTMMenuItem( appID, caption, funcBase );
					existingItem.Click += new EventHandler( this.Item_Click );
				}

				if ( currentBranch.GetType() != typeof( DTMMenuItem ) ) {
					DTMMenuItem addComs = GetAdditionalCommandsMenuItem();
					if ( addComs != null ) {
						currentBranch = addComs;
					}
				}

				currentBranch.MenuItems.Add( existingItem );
			}
			else {
				if ( ! existingItem.AlreadySet ) {
					existingItem.Tag = funcBase;
				}
				existingItem.AlreadySet = true;
			}

			return existingItem;
		}

		/// <summary>
		/// Template-side lookup: a new item is disabled by its constructor, keeps the tooltip as
		/// Help and gets the click handler. A reused item has AlreadySet cleared, so the next data
		/// helper with that appID can attach its Tag.
		/// </summary>
		private DTMMenuItem MakeOrUseMenuItem( Menu currentBranch, string appID, string caption, string tooltip ) {

			DTMMenuItem existingItem = FindStandardFunction( appID );
			if ( existingItem == null ) {

				existingItem = new DTMMenuItem( appID, caption, tooltip );
				existingItem.Click += new EventHandler( this.Item_Click );

				currentBranch.MenuItems.Add( existingItem );
			}
			else {
				existingItem.AlreadySet = false;
			}

			return existingItem;
		}

		private void InsertTemplateElement(XmlElement xmlElm, Menu menu ) {

			switch ( xmlElm.Name ) {
				case m_StandardMenu : {
						string applID = string.Empty;
						XmlAttribute attAppID = xmlElm.GetAttributeNode( "appID" );
						if ( attAppID != null ) {
							applID = attAppID.Value;
						}

						// The appID doubles as caption and tooltip until ReplaceTempAppEntries
						// applies the caption from StandardFunctionNames.
						MakeOrUseMenuItem( menu, applID, applID, applID );
					break;
				}

				case m_Separator : {
						string applID = string.Empty;
						XmlAttribute attAppID = xmlElm.GetAttributeNode( "appID" );
						if ( attAppID != null ) {
							applID = attAppID.Value;
						}

						// Separators are always added as new items and are never looked up by
						// appID.
						menu.MenuItems.Add( new DTMMenuItem( applID, "-", string.Empty ) );
					break;
				}

				case m_SubMenu : {
						string caption = string.Empty;
						string tooltip = string.Empty;
						string applID = string.Empty;

						XmlAttribute att = xmlElm.GetAttributeNode( "appID" );
						if ( att != null ) {
							applID = att.Value;
						}

						att = xmlElm.GetAttributeNode( "caption" );
						if ( att != null ) {
							caption = att.Value;
						}

						att = xmlElm.GetAttributeNode( "tooltip" );
						if ( att != null ) {
							tooltip = att.Value;
						}

						DTMMenuItem subMenu = MakeOrUseMenuItem( menu, applID, caption, tooltip );
						// Marks the submenu so that SetStatus recomputes its Enabled state from
						// its children.
						subMenu.TemplateSubmenu = true;

						foreach (XmlNode node in xmlElm.ChildNodes ) {
							if ( node.GetType() != typeof( XmlElement ) ) {
								continue;
							}
							
							XmlElement element = (XmlElement)node;
							InsertTemplateElement( element, subMenu );
						}

					break;
				}

				case m_DTMFunctions : {
						// Only a DTMFunctions element inside a SubMenu counts, and only the first
						// one; at top level it is ignored.
						if ( menu.GetType() == typeof( DTMMenuItem ) && m_additionalCommandBranch == null) {
							m_additionalCommandBranch = (DTMMenuItem)menu;
						}
					break;
				}
			}
			return;
		}

		/// <summary>
		/// Changes nothing and returns false when there is no status or the target is the root
		/// context menu. In a template submenu, the parent becomes enabled if any sibling is
		/// enabled (a disabled child plus an enabled child gives an enabled parent), and this is
		/// redone as each child gets its status. Visibility is set afterwards, so a hidden but
		/// enabled child still counts.
		/// </summary>
		private bool SetStatus( Menu menu, DtmStatusHelper status ) {

			if ( status == null ) {
				return false;
			}

			if ( menu.GetType() != typeof( DTMMenuItem ) ) {
				return false;
			}

			DTMMenuItem menuItem = (DTMMenuItem)menu;

			menuItem.Checked = status.Checked;
			menuItem.Enabled = status.Enabled;

			Menu parent = menuItem.Parent;

			if ( parent != null && typeof( DTMMenuItem ) == parent.GetType() ) {
				DTMMenuItem parentItem = (DTMMenuItem)parent;

				if ( parentItem.TemplateSubmenu ) {
					bool parentEnabled = false;

					foreach ( MenuItem subMenu in parent.MenuItems ) {
						parentEnabled |= subMenu.Enabled;
					}

					parentItem.Enabled = parentEnabled;
				}
			}

			menuItem.Visible = status.Hidden ? false : true;

			return true;
		}

		/// <summary>
		/// Each helper is cast to the type its FunctionType names; any other type is skipped.
		/// </summary>
		private void InsertDataFunctions( Menu parent, ArrayList funcList ) {
			foreach ( DtmAbstractHelper funcBase in funcList ) {
				switch ( funcBase.FunctionType ) {
					case DTMFunctionType.StandardFunctions	:	InsertStandardFunctions( parent, (DtmStandardFunctionsHelper)funcBase );	break;
					case DTMFunctionType.Functions			:	InsertFunctions( parent, (DtmFunctionsHelper)funcBase, false );				break;
					case DTMFunctionType.StandardFunction	:	InsertStandardFunction( parent, (DtmStandardFunctionHelper)funcBase );		break;
					case DTMFunctionType.Function			:	InsertFunction( parent, (DtmFunctionHelper)funcBase );						break;
					case DTMFunctionType.Document			:	InsertDocument( parent, (DtmDocumentHelper)funcBase );						break;
				}
			}
		}

		private void InsertFunctions( Menu parent, DtmFunctionsHelper funcs, bool top ) {

			Menu current = top ? parent : MakeOrUseMenuItem( parent, funcs.ApplId, funcs.Label, funcs );

			SetStatus( current, funcs.Status );

			ArrayList dataList = funcs.DataList;
			if ( dataList != null ) {
				InsertDataFunctions( current, dataList );
			}
			return;
		}

		/// <summary>
		/// Captioned with the FDT name. Only Functions and Function children are inserted; other
		/// entries in FunctionList are ignored.
		/// </summary>
		private void InsertStandardFunctions( Menu parent, DtmStandardFunctionsHelper stdfunc ) {

			DTMMenuItem current = MakeOrUseMenuItem( parent, stdfunc.ApplId, stdfunc.FdtName, stdfunc );

			SetStatus( current, stdfunc.Status );

			foreach ( DtmAbstractHelper funcBase in stdfunc.FunctionList ) {
				switch ( funcBase.FunctionType ) {
					case DTMFunctionType.Functions	:	InsertFunctions( current, (DtmFunctionsHelper)funcBase, false );	break;
					case DTMFunctionType.Function	:	InsertFunction( current, (DtmFunctionHelper)funcBase );			break;
				}
			}
			return;
		}

		private void InsertFunction( Menu parent, DtmFunctionHelper func ) {

			// An empty appID means this item is always created new and never merged with a
			// template entry.
			DTMMenuItem current = MakeOrUseMenuItem( parent, string.Empty, func.Label, func );

			SetStatus( current, func.Status );
			return;
		}

		private void InsertStandardFunction( Menu parent, DtmStandardFunctionHelper func ) {

			// The appID serves as the caption until ReplaceTempAppEntries applies a template name.
			DTMMenuItem current = MakeOrUseMenuItem( parent, func.ApplId, func.ApplId, func );

			SetStatus( current, func.Status );
			return;
		}

		/// <summary>
		/// For a path "a.pdf", a mime type "text/plain" gives "a.pdf;text/plain". Without a mime
		/// type, one program "Viewer" gives "a.pdf;Viewer". With two programs, the item keeps
		/// "a.pdf" and gets two child items. The mime type takes precedence over the program list.
		/// </summary>
		private void InsertDocument( Menu parent, DtmDocumentHelper func ) {

			DTMMenuItem current = MakeOrUseMenuItem( parent, string.Empty, func.Label, func );

			string path = func.Path;
			System.Text.StringBuilder sb  = new System.Text.StringBuilder( path );

			//store the path as funcID to be accessible in the event handler
			current.FunctionID = sb.ToString();

			//set label
			current.Text = func.Label;

			if ( func.MimeType.Length > 0 ) {
				//if mime type is set, store the mime type with the file path in the funcID
				current.FunctionID = sb.Append( ";" ).Append( func.MimeType ).ToString();
			}
			else if ( func.OpenWith != null ) {
				//if a list of programs the file could be opened with is available
				if ( func.OpenWith.Count > 1 ) {
					//if this is an explicit list of program names, new menu items will be added

					foreach ( string programName in func.OpenWith ) {
						//for every program name a menu item is added 
						DTMMenuItem subCommandMenuItem = MakeOrUseMenuItem( current, string.Empty, programName, func );
						subCommandMenuItem.FunctionID = new System.Text.StringBuilder( path ).Append( ";" ).Append( programName ).ToString();
						//store the path + ";" + the program name in funcID, which is later needed in the event handler.
					}
				}
				else if ( func.OpenWith.Count == 1 ) {
					current.FunctionID = sb.Append( ";" ).Append( func.OpenWith[0] ).ToString();
				}
			}
			return;
		}

		/// <summary>
		/// Walks the whole tree. The first template entry whose Id equals the item's ApplID
		/// overwrites the item's Text and Help and the helper's Help. The type check skips the root
		/// context menu itself.
		/// </summary>
		private void ReplaceTempAppEntries(Menu menu) {
			if ( typeof( DTMMenuItem ) == menu.GetType() ) {
				DTMMenuItem dtmMenu = (DTMMenuItem)menu;

				foreach (DtmStandardFunctionTemplate template in m_stdNameList ) {
					if ( template.Id == dtmMenu.ApplID ) {
						if ( dtmMenu.Tag != null ) {
							dtmMenu.Tag.Help = template.Help;
						}
						dtmMenu.Help = template.Help;
						dtmMenu.Text = template.Caption;
						break;
					}
				}
			}

			foreach (DTMMenuItem submenu in menu.MenuItems ) {
				ReplaceTempAppEntries(submenu);
			}
		}

		/// <summary>
		/// Removes at most one leading and one trailing "-" on each level, then recurses; for
		/// example "-","-",A leaves "-",A.
		/// </summary>
		private void RemoveUnnecessarySeparators( Menu menu ) {
			if ( menu.MenuItems.Count == 0 ) {
				return;
			}

			if ( menu.MenuItems[0].Text == "-" ) {
				menu.MenuItems.RemoveAt( 0 );
			}

			if ( menu.MenuItems.Count == 0 ) {
				return;
			}

			int last = menu.MenuItems.Count;
			if ( last > 0 && menu.MenuItems[last - 1].Text == "-" ) {
				menu.MenuItems.RemoveAt( last - 1 );
			}

			foreach (DTMMenuItem subMenu in menu.MenuItems ) {
				RemoveUnnecessarySeparators( subMenu );
			}
		}

		/// <summary>
		/// Returns true when this menu should be dropped: it has children and all of them are
		/// hidden, or it has none and its Tag is a DtmFunctionsHelper or
		/// DtmStandardFunctionsHelper. The parent removes a flagged child only when that child's
		/// Tag is null or a DtmFunctionsHelper. A non-item menu with no children returns whether
		/// anything was removed from it.
		/// </summary>
		private bool RemoveUnnecessarySubmenus( Menu menu ) {
			bool ret = false;

			// Enumerates a copy, because items are removed inside the loop (Mono throws, and .NET
			// skipped the item after a removed one).
			foreach (DTMMenuItem item in new ArrayList( menu.MenuItems ) ) {
				if ( item.Text == "-" ) {
					continue;
				}

				bool unnecessary = RemoveUnnecessarySubmenus( item );

				if ( unnecessary ) {
					//remove items, which hold no functions or submenus with enty items IN THE DATA RELATED PART,
					//because these items should no be removed while building the submenus from the template part
					object tag = item.Tag;
					if ( tag == null || tag is DtmFunctionsHelper) {
						menu.MenuItems.Remove( item );
						ret = true;
					}
				}
			}

			Menu.MenuItemCollection children = menu.MenuItems;
			int hiddenCount = 0;
			foreach (MenuItem item in children ) {
				if ( item.Visible == false ) {
					hiddenCount++;
				}
			}
			if ( children.Count != 0 ) {
				return hiddenCount == children.Count;
			}

			DTMMenuItem dtmMenu = menu as DTMMenuItem;
			if ( dtmMenu == null ) {
				return ret;
			}

			object mnuTag = dtmMenu.Tag;
			return ( mnuTag is DtmFunctionsHelper || mnuTag is DtmStandardFunctionsHelper);
		}

		#endregion

		/// <summary>
		/// GetString returns null for a missing key. The "##" text is kept then, and when the
		/// lookup throws.
		/// </summary>
		private string GetResString(string resourceId) {
			if ( m_resourceManager == null ) {
				m_resourceManager = new ResourceManager( "OEMFDTContainer.Controls.Resources.VisualControls", Assembly.GetExecutingAssembly() );
			}

			// Fallback text when the key is absent, for example
			// "##OEMFDTContainer.Controls.Resources.VisualControls:DTMFunctionMenuCtrl001".
			string resourceString = "##" + m_resourceManager.BaseName + ":" + resourceId;

			try {
				resourceString = m_resourceManager.GetString( resourceId ) ?? resourceString;
			}
			catch {
				//resource wasn't found. no more to do
			}

			return resourceString;
		}

		private void InitializeComponent() {
			this.Name = "DTMFunctionMenuCtrl";
			this.Size = new Size( 72, 64 );
		}

		/// <summary>
		/// Disposing m_menu raises its Disposed event, which runs Menu_Disposed and clears m_menu.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if ( components != null ) {
					components.Dispose();
				}
				if ( m_menu != null ) {
					m_menu.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
