using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Shows the sub-item list of a dynamic sub-list action as entries of the menu that holds the
	/// action, in its place (e.g. the list of open documents in the Window menu). The list is
	/// filled again each time that menu opens and the entries follow every change of the list; a
	/// click on an entry passes its index to the action.
	/// </summary>
	internal class DynamicListBinding : IItemBinding
	{
		#region Members
		private readonly DynamicSubListAction _action;
		/// <summary>
		/// Invisible entry marking the place of the list in its container.
		/// </summary>
		private readonly ButtonItem _placeholder;
		private readonly SubItemsCollection _container;
		private readonly BaseItem _popupItem;
		private readonly List<ButtonItem> _entries = new List<ButtonItem>();
		/// <summary>
		/// While an entry's click runs, the entries are not rebuilt (the clicked one would be
		/// removed inside its own click); a change is applied when the application is idle again.
		/// </summary>
		private bool _inClick;
		private bool _updatePending;
		#endregion

		#region Constructors
		/// <summary>
		/// Shows the list after the placeholder (already in the container); popupItem is the item
		/// whose menu holds the list (null on a bar).
		/// </summary>
		public DynamicListBinding(DynamicSubListAction action, ButtonItem placeholder, SubItemsCollection container, BaseItem popupItem)
		{
			_action = action;
			_placeholder = placeholder;
			_container = container;
			_popupItem = popupItem;
			_placeholder.Visible = false;

			_action.SubItemsList.ResourceItemChanged += new ResourceItemChangedEventHandler(SubItemsList_ResourceItemChanged);
			_action.VisibleChanged += new EventHandler(Action_Changed);
			_action.EnabledChanged += new EventHandler(Action_Changed);
			if (_popupItem != null)
				_popupItem.PopupOpen += new EventHandler(PopupItem_PopupOpen);
			UpdateEntries();
		}
		#endregion

		#region IItemBinding
		public void Release()
		{
			_action.SubItemsList.ResourceItemChanged -= new ResourceItemChangedEventHandler(SubItemsList_ResourceItemChanged);
			_action.VisibleChanged -= new EventHandler(Action_Changed);
			_action.EnabledChanged -= new EventHandler(Action_Changed);
			if (_popupItem != null)
				_popupItem.PopupOpen -= new EventHandler(PopupItem_PopupOpen);
			if (_updatePending)
			{
				_updatePending = false;
				Application.Idle -= new EventHandler(Application_Idle);
			}
			RemoveEntries();
		}
		#endregion

		#region Helpers
		/// <summary>
		/// One entry per string of the list, right after the placeholder; the first one begins a
		/// group when the action does.
		/// </summary>
		private void UpdateEntries()
		{
			if (_inClick)
			{
				if (!_updatePending)
				{
					_updatePending = true;
					Application.Idle += new EventHandler(Application_Idle);
				}
				return;
			}
			RemoveEntries();
			int index = _container.IndexOf(_placeholder) + 1;
			ResourceStringList list = _action.SubItemsList;
			for (int i = 0; i < list.Count; i++)
			{
				ButtonItem entry = new ButtonItem(_action.Name + "[" + i + "]", list[i]);
				entry.BeginGroup = (i == 0) && _action.BeginGroup;
				entry.Enabled = _action.Enabled;
				entry.Visible = _action.Visible;
				entry.Tag = i;
				entry.Click += new EventHandler(Entry_Click);
				_entries.Add(entry);
				_container.Insert(index + i, entry);
			}
		}

		private void RemoveEntries()
		{
			foreach (ButtonItem entry in _entries)
			{
				entry.Click -= new EventHandler(Entry_Click);
				_container.Remove(entry);
				entry.Dispose();
			}
			_entries.Clear();
		}
		#endregion

		#region Event handlers
		private void PopupItem_PopupOpen(object sender, EventArgs args)
		{
			DynamicSubListActionImpl actionImpl = _action as DynamicSubListActionImpl;
			if (actionImpl == null)
				return;
			try
			{
				// The listeners fill the list again; its changes rebuild the entries.
				actionImpl.FireBeforeExpand();
			}
			catch (Exception exception)
			{
				ExceptionReport.DoReport(exception);
			}
		}

		private void SubItemsList_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			UpdateEntries();
		}

		private void Action_Changed(object sender, EventArgs args)
		{
			UpdateEntries();
		}

		private void Entry_Click(object sender, EventArgs args)
		{
			DynamicSubListActionImpl actionImpl = _action as DynamicSubListActionImpl;
			if (actionImpl == null)
				return;
			_inClick = true;
			try
			{
				actionImpl.FireSubItemClicked((int)((ButtonItem)sender).Tag);
			}
			catch (Exception exception)
			{
				ExceptionReport.DoReport(exception);
			}
			finally
			{
				_inClick = false;
			}
		}

		private void Application_Idle(object sender, EventArgs args)
		{
			Application.Idle -= new EventHandler(Application_Idle);
			_updatePending = false;
			UpdateEntries();
		}
		#endregion
	}
}
