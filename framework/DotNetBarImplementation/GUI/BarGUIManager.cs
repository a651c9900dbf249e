using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// The bar manager of a frame window. It builds the menu bar and the toolbars from the action
	/// groups of the desktop objects: a group of style MainMenu becomes the menu bar, a group of
	/// style Toolbar a toolbar, nested groups become (sub)menus, command and toggle actions become
	/// entries that run them. The entries follow the actions: text, tooltip, icon, key, enabled,
	/// visible and the toggle state.
	/// </summary>
	public class BarGUIManager : DotNetBarManager, IBarGUIManager
	{
		#region Members
		private readonly string _resourceBaseName;
		private readonly AssemblyName _assemblyName;
		private bool _showToolTips;
		private bool _showShortcutKeysInToolTips;
		private ResourceManager _resourceManager;
		private bool _resourceManagerLoaded;

		/// <summary>
		/// The bar of each action group and the bindings of its entries.
		/// </summary>
		private readonly Dictionary<ActionGroup, Bar> _bars = new Dictionary<ActionGroup, Bar>();
		private readonly Dictionary<ActionGroup, List<IItemBinding>> _bindings = new Dictionary<ActionGroup, List<IItemBinding>>();
		/// <summary>
		/// Toolbars hidden by HideAllToolbars, shown again by ShowAllToolbars.
		/// </summary>
		private readonly List<Bar> _hiddenToolbars = new List<Bar>();
		#endregion

		#region Constructors
		/// <summary>
		/// Creates the bar manager.
		/// </summary>
		/// <param name="container">The components container of the frame.</param>
		/// <param name="resourceBaseName">Base name of the resources holding the bar captions and
		/// the texts of actions that have none of their own (key: the group's or action's name).</param>
		/// <param name="assemblyName">The assembly holding these resources.</param>
		/// <param name="showToolTips">Whether the entries show the tooltips of their actions.</param>
		public BarGUIManager(IContainer container, string resourceBaseName, AssemblyName assemblyName, bool showToolTips)
			: base(container)
		{
			_resourceBaseName = resourceBaseName;
			_assemblyName = assemblyName;
			_showToolTips = showToolTips;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Whether the entries show the tooltips of their actions; a change updates the entries.
		/// </summary>
		public bool ShowToolTips
		{
			get { return _showToolTips; }
			set
			{
				_showToolTips = value;
				UpdateToolTips();
			}
		}

		/// <summary>
		/// Whether the tooltips show the shortcut keys of their actions; a change updates the
		/// entries.
		/// </summary>
		public bool ShowShortcutKeysInToolTips
		{
			get { return _showShortcutKeysInToolTips; }
			set
			{
				_showShortcutKeysInToolTips = value;
				UpdateToolTips();
			}
		}
		#endregion

		#region IBarGUIManager
		/// <summary>
		/// The bars of this implementation have no customise dialog, so no form is one.
		/// </summary>
		public bool IsCustomizedForm(Form form)
		{
			return false;
		}

		/// <summary>
		/// True while a menu of one of the bars is open.
		/// </summary>
		public bool IsPopupMenuActive
		{
			get
			{
				foreach (Bar bar in _bars.Values)
				{
					foreach (BaseItem item in bar.Items)
					{
						if (item.Expanded)
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Builds the menu bar (style MainMenu) or a toolbar (any other style) of an action group
		/// and docks it at the top. A group that has its bar already is built again.
		/// </summary>
		public void CreateBar(ActionGroup actionGroup)
		{
			if (_bars.ContainsKey(actionGroup))
				RemoveBar(actionGroup);

			Bar bar = new Bar();
			bar.Name = actionGroup.Name;
			bar.MenuBar = actionGroup.Style == ActionGroupStyle.MainMenu;
			bar.DockSide = eDockSide.Top;
			bar.Text = GetText(actionGroup);
			bar.Visible = actionGroup.Visible;

			List<IItemBinding> bindings = new List<IItemBinding>();
			CreateItems(actionGroup, bindings, bar.Items, null);
			_bars.Add(actionGroup, bar);
			_bindings.Add(actionGroup, bindings);
			actionGroup.VisibleChanged += new EventHandler(ActionGroup_VisibleChanged);

			// The menu bar is the topmost bar: bars are stacked in the order of the site's controls.
			Bars.Add(bar);
			if (bar.MenuBar && bar.Parent != null)
				bar.Parent.Controls.SetChildIndex(bar, 0);
			if (bar.Parent != null)
				((DockSite)bar.Parent).RecalcLayout();
		}

		/// <summary>
		/// Removes the bar of an action group and stops following its actions.
		/// </summary>
		public void RemoveBar(ActionGroup actionGroup)
		{
			Bar bar;
			if (!_bars.TryGetValue(actionGroup, out bar))
				return;
			actionGroup.VisibleChanged -= new EventHandler(ActionGroup_VisibleChanged);
			ReleaseBindings(actionGroup);
			_bars.Remove(actionGroup);
			_hiddenToolbars.Remove(bar);
			Bars.Remove(bar);
			bar.Dispose();
		}

		/// <summary>
		/// Lays the bars out again in all dock sites.
		/// </summary>
		public void RefreshDockSites()
		{
			DockSite[] sites = new DockSite[] { TopDockSite, BottomDockSite, LeftDockSite, RightDockSite };
			foreach (DockSite site in sites)
			{
				if (site != null)
					site.RecalcLayout();
			}
		}

		/// <summary>
		/// Hides every visible toolbar; the menu bar stays.
		/// </summary>
		public void HideAllToolbars()
		{
			// The groups say which bars are shown: a hidden frame reports its bars invisible.
			foreach (KeyValuePair<ActionGroup, Bar> pair in _bars)
			{
				Bar bar = pair.Value;
				if (!bar.MenuBar && pair.Key.Visible && !_hiddenToolbars.Contains(bar))
				{
					bar.Visible = false;
					_hiddenToolbars.Add(bar);
				}
			}
			RefreshDockSites();
		}

		/// <summary>
		/// Shows the toolbars again that HideAllToolbars hid.
		/// </summary>
		public void ShowAllToolbars()
		{
			foreach (Bar bar in _hiddenToolbars)
			{
				bar.Visible = true;
			}
			_hiddenToolbars.Clear();
			RefreshDockSites();
		}
		#endregion

		#region Building the entries
		/// <summary>
		/// Adds one entry per item of the group to the container: nested groups become menus,
		/// command and toggle actions entries, action references the entry of their action, a
		/// dynamic sub-list action the entries of its list. Other action kinds are not shown.
		/// </summary>
		/// <param name="popupItem">The item whose menu the container is (null for a bar).</param>
		private void CreateItems(ActionGroup actionGroup, List<IItemBinding> bindings, SubItemsCollection container, BaseItem popupItem)
		{
			foreach (DesktopObject entry in actionGroup)
			{
				bool beginGroup = false;
				Action action = entry as Action;
				ActionReference actionReference = entry as ActionReference;
				if (actionReference != null)
				{
					action = actionReference.Reference;
					beginGroup = actionReference.BeginGroup;
				}
				ActionGroup subGroup = action as ActionGroup;
				DynamicSubListAction dynamicSubListAction = action as DynamicSubListAction;
				if (subGroup == null && dynamicSubListAction == null && !(action is CommandAction) && !(action is ToggleStateAction))
					continue;

				ButtonItem item = new ButtonItem(action.Name, GetText(action));
				item.BeginGroup = beginGroup || action.BeginGroup;
				if (dynamicSubListAction != null)
				{
					container.Add(item);
					bindings.Add(new DynamicListBinding(dynamicSubListAction, item, container, popupItem));
					continue;
				}
				if (subGroup != null)
				{
					CreateItems(subGroup, bindings, item.SubItems, item);
				}
				bindings.Add(new ActionItemBinding(this, action, item));
				container.Add(item);
			}
		}

		/// <summary>
		/// The text of an action: its own text; when it has none, the resource string named like
		/// the action; else its name.
		/// </summary>
		internal string GetText(Action action)
		{
			string text = action.Text.Text;
			if (!string.IsNullOrEmpty(text))
				return text;
			string resourceText = GetResourceString(action.Name);
			return string.IsNullOrEmpty(resourceText) ? action.Name : resourceText;
		}

		/// <summary>
		/// The tooltip of an entry: the action's tooltip, else its text, followed by the action's
		/// key when shortcut keys are shown; none when tooltips are off.
		/// </summary>
		internal string GetToolTip(Action action)
		{
			if (!_showToolTips)
				return string.Empty;
			string toolTip = action.ToolTipText.Text;
			toolTip = string.IsNullOrEmpty(toolTip) ? GetText(action).Replace("&", string.Empty) : toolTip;
			Keys keys = action.Key.Key;
			if (_showShortcutKeysInToolTips && keys != Keys.None)
				toolTip += " (" + new KeysConverter().ConvertToString(keys) + ")";
			return toolTip;
		}

		private string GetResourceString(string key)
		{
			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(_resourceBaseName))
				return null;
			if (!_resourceManagerLoaded)
			{
				_resourceManagerLoaded = true;
				try
				{
					Assembly assembly = (_assemblyName != null) ? Assembly.Load(_assemblyName) : Assembly.GetEntryAssembly();
					_resourceManager = new ResourceManager(_resourceBaseName, assembly);
				}
				catch (Exception)
				{
					_resourceManager = null;
				}
			}
			if (_resourceManager == null)
				return null;
			try
			{
				return _resourceManager.GetString(key);
			}
			catch (MissingManifestResourceException)
			{
				// Without the resources the names stay as they are.
				_resourceManager = null;
				return null;
			}
		}

		private void UpdateToolTips()
		{
			foreach (List<IItemBinding> bindings in _bindings.Values)
			{
				foreach (IItemBinding binding in bindings)
				{
					ActionItemBinding actionItemBinding = binding as ActionItemBinding;
					if (actionItemBinding != null)
						actionItemBinding.UpdateText();
				}
			}
		}

		private void ReleaseBindings(ActionGroup owner)
		{
			List<IItemBinding> bindings;
			if (_bindings.TryGetValue(owner, out bindings))
			{
				foreach (IItemBinding binding in bindings)
					binding.Release();
				_bindings.Remove(owner);
			}
		}
		#endregion

		#region Event handlers
		private void ActionGroup_VisibleChanged(object sender, EventArgs args)
		{
			ActionGroup actionGroup = (ActionGroup)sender;
			Bar bar;
			if (_bars.TryGetValue(actionGroup, out bar))
			{
				_hiddenToolbars.Remove(bar);
				bar.Visible = actionGroup.Visible;
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (ActionGroup actionGroup in new List<ActionGroup>(_bars.Keys))
					RemoveBar(actionGroup);
			}
			base.Dispose(disposing);
		}
	}
}
