using System;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects.Exceptions;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Ties a bar entry to its action: the entry shows the action's text, tooltip, icon, key,
	/// enabled and visible state (and the state of a toggle action) and follows their changes; a
	/// click on the entry runs the action.
	/// </summary>
	internal class ActionItemBinding : IItemBinding
	{
		#region Members
		private readonly BarGUIManager _manager;
		private readonly Action _action;
		private readonly ButtonItem _item;
		#endregion

		#region Constructors
		public ActionItemBinding(BarGUIManager manager, Action action, ButtonItem item)
		{
			_manager = manager;
			_action = action;
			_item = item;

			UpdateText();
			UpdateImage();
			UpdateKey();
			_item.Enabled = _action.Enabled;
			_item.Visible = _action.Visible;

			_action.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			_action.ToolTipText.ResourceItemChanged += new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			_action.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
			_action.Key.KeyChanged += new EventHandler(Key_KeyChanged);
			_action.EnabledChanged += new EventHandler(Action_EnabledChanged);
			_action.VisibleChanged += new EventHandler(Action_VisibleChanged);

			ToggleStateAction toggleStateAction = _action as ToggleStateAction;
			if (toggleStateAction != null)
			{
				_item.Checked = toggleStateAction.CurrentState;
				toggleStateAction.CurrentStateChanged += new EventHandler(Action_CurrentStateChanged);
			}
			if (!(_action is ActionGroup))
				_item.Click += new EventHandler(Item_Click);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Stops following the action.
		/// </summary>
		public void Release()
		{
			_action.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			_action.ToolTipText.ResourceItemChanged -= new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			_action.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
			_action.Key.KeyChanged -= new EventHandler(Key_KeyChanged);
			_action.EnabledChanged -= new EventHandler(Action_EnabledChanged);
			_action.VisibleChanged -= new EventHandler(Action_VisibleChanged);
			ToggleStateAction toggleStateAction = _action as ToggleStateAction;
			if (toggleStateAction != null)
				toggleStateAction.CurrentStateChanged -= new EventHandler(Action_CurrentStateChanged);
			_item.Click -= new EventHandler(Item_Click);
		}

		/// <summary>
		/// Runs the action as a click on its entry does: a command action runs its command and
		/// raises Click, a toggle action flips its state. Disabled actions do nothing; a failure is
		/// reported.
		/// </summary>
		public static void Run(Action action)
		{
			if (!action.Enabled)
				return;
			try
			{
				CommandActionImpl commandAction = action as CommandActionImpl;
				if (commandAction != null)
				{
					commandAction.ExecuteCommand();
					commandAction.FireClickEvent();
				}
				ToggleStateAction toggleStateAction = action as ToggleStateAction;
				if (toggleStateAction != null)
				{
					toggleStateAction.SetCurrentState(!toggleStateAction.CurrentState);
				}
			}
			catch (Exception exception)
			{
				ExceptionReport.DoReport(exception);
			}
		}
		#endregion

		#region Helpers
		internal void UpdateText()
		{
			_item.Text = _manager.GetText(_action);
			_item.Tooltip = _manager.GetToolTip(_action);
		}

		private void UpdateImage()
		{
			Icon icon = null;
			try
			{
				icon = _action.Icon.Icon;
			}
			catch (Exception)
			{
				// An icon that cannot be loaded leaves the entry without image.
			}
			_item.Image = (icon != null) ? new Icon(icon, 16, 16).ToBitmap() : null;
		}

		private void UpdateKey()
		{
			Keys keys = _action.Key.Key;
			_item.AlternateShortCutText = (keys == Keys.None) ? string.Empty :
				new KeysConverter().ConvertToString(keys);
		}
		#endregion

		#region Event handlers
		private void Text_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			UpdateText();
		}

		private void Icon_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			UpdateImage();
		}

		private void Key_KeyChanged(object sender, EventArgs args)
		{
			UpdateKey();
			// The tooltip may show the key.
			UpdateText();
		}

		private void Action_EnabledChanged(object sender, EventArgs args)
		{
			_item.Enabled = _action.Enabled;
		}

		private void Action_VisibleChanged(object sender, EventArgs args)
		{
			_item.Visible = _action.Visible;
		}

		private void Action_CurrentStateChanged(object sender, EventArgs args)
		{
			_item.Checked = ((ToggleStateAction)_action).CurrentState;
		}

		private void Item_Click(object sender, EventArgs args)
		{
			Run(_action);
		}
		#endregion
	}
}
